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
		public static void Main(string[] args)
		{
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);
			// "debug" (the debug reporting tool's start) logs to <data root>/Log/dallatix_system.log, which the tool collects.
			ApplicationHelper.StartUp(Array.IndexOf(args, "debug") >= 0);
			Application.Run(AppDelegate.Instance.MainForm);
		}
	}
}
