using System.Windows.Forms;

namespace Dallatix
{
	/// <summary>
	/// The application-wide message filter AppDelegate installs. Nothing in the program says which
	/// messages it is meant to hold back, so every message goes on to its window.
	/// </summary>
	public class MyMessageFilter : IMessageFilter
	{
		public bool PreFilterMessage(ref Message m)
		{
			return false;
		}
	}
}
