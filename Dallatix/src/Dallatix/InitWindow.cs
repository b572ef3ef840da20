using System;
using System.Linq;
using MonoMac.Foundation;
using MonoMac.AppKit;

namespace Dallatix
{
	/// <summary>
	/// Window class for the start-up screen; both constructors share one empty initialization hook.
	/// </summary>
	[Register ("InitWindow")]
	public class InitWindow : NSWindow
	{
		#region Constructors

		// Called when created from unmanaged code
		public InitWindow (IntPtr handle) : base (handle)
		{
			Initialize ();
		}
		
		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public InitWindow (NSCoder coder) : base (coder)
		{
			Initialize ();
		}
		
		// Shared initialization code
		void Initialize ()
		{
		}

		#endregion
		
		private void ReleaseDesignerOutlets ()
		{
		}
	}
}
