/*
 * Base report data holding the contact text. ContactName is its first non-blank line, trimmed, or
 * null when there is none; a null ContactInfo is treated as empty.
 */
using System.Linq;
using UnitsNet;

namespace ReportEngine
{
	public abstract class ReportData
	{
		public string ContactInfo { get; set; }

		public string ContactName
		{
			get
			{
				var result = (ContactInfo ?? string.Empty).Trim()
					.Split(new [] { "\r\n", "\r", "\n" }, System.StringSplitOptions.None)
					.Select(x => x.Trim())
					.Where(x => !string.IsNullOrWhiteSpace(x)).FirstOrDefault();

				return result;
			}
		}

		public ReportData()
		{
			ContactInfo = string.Empty;
		}
	}
}
