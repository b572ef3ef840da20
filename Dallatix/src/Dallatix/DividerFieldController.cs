using System;
using System.Linq;
using MonoMac.Foundation;
using MonoMac.AppKit;

namespace Dallatix
{
	/// <summary>
	/// The registered name must match the class name used in the interface file.
	/// </summary>
	[Register("DividerFieldController")]
	public class DividerFieldController : NSView
	{
		#region Constructors

		// Called when created from unmanaged code
		public DividerFieldController (IntPtr handle) : base(handle)
		{
			// Both constructors run the same shared setup, whichever way the view is created.
			Initialize ();
		}
		
		// Called when created directly from a XIB file
		[Export("initWithCoder:")]
		public DividerFieldController (NSCoder coder) : base(coder)
		{
			Initialize ();
		}
		
		// Shared initialization code
		void Initialize ()
		{
		}
		
		#endregion
	}
}
