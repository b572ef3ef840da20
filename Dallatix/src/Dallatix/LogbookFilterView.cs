using System;
using MonoMac.Foundation;
using MonoMac.AppKit;

namespace Dallatix
{
	/// <summary>
	/// Registered under this name so a XIB can instantiate it; it carries no state or drawing of
	/// its own.
	/// </summary>
	[Register ("LogbookFilterView")]
	public class LogbookFilterView : NSView
	{
		#region Constructors
		
		// Called when created from unmanaged code
		public LogbookFilterView (IntPtr handle) : base (handle)
		{
			Initialize ();
		}
		
		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public LogbookFilterView (NSCoder coder) : base (coder)
		{
			Initialize ();
		}
		
		// Shared initialization code
		void Initialize ()
		{
		}
		
		#endregion

		/// <summary>
		/// Kept empty because the view declares no outlets to release.
		/// </summary>
		void ReleaseDesignerOutlets ()
		{
		}
	}
}
