using System;
using System.Linq;
using MonoMac.Foundation;
using MonoMac.AppKit;

namespace Dallatix
{
	/// <summary>
	/// Exposed to Objective-C under this name so a XIB can create the window.
	/// </summary>
	[Register ("ApproachWindow")]
	public class ApproachWindow : NSWindow
	{
		#region Constructors
		
		// Called when created from unmanaged code
		public ApproachWindow (IntPtr handle) : base (handle)
		{
			// Both constructors share the same setup, whichever way the window is created.
			Initialize ();
		}
		
		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public ApproachWindow (NSCoder coder) : base (coder)
		{
			Initialize ();
		}
		
		// Shared initialization code
		void Initialize ()
		{
        }
		
		#endregion

		private void ReleaseDesignerOutlets() 
		{
        }

	}
}
