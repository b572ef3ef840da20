/*
 * Saves a PDF document to a path, creating or overwriting the file.
 */
using System.IO;
using Xfinium.Pdf;

namespace ReportEngine
{
	internal static class DocumentExtensions
	{
		public static void Save(this PdfDocument document, string path)
		{
			using (var stream = File.Create(path))
			{
				document.Save(stream);
			}
		}
	}
}
