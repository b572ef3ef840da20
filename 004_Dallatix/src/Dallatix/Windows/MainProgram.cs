using System;
using System.Windows.Forms;

namespace Dallatix
{
	/// <summary>
	/// Start of the Windows program: logging, services and databases first
	/// (ApplicationHelper.StartUp), then the main window. The start view opens once the window's
	/// browser reports itself initialised (BaseWebForm).
	/// </summary>
	public static class Program
	{
		[STAThread]
		public static void Main()
		{
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);
			// Logging to file, so the debug reporting tool finds <data root>/Log/dallatix_system.log.
			ApplicationHelper.StartUp(true);
			Application.Run(AppDelegate.Instance.MainForm);
		}
	}
}
