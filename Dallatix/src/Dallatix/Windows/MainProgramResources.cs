using System.Drawing;

namespace Dallatix.Properties
{
	/// <summary>
	/// The main program's resources. Its window icon is not in the repository, so the system's
	/// application icon stands in for it.
	/// </summary>
	internal static class Resources
	{
		internal static Icon icon => SystemIcons.Application;
	}
}
