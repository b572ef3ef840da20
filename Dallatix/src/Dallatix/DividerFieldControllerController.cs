using System;
using System.Linq;
using MonoMac.Foundation;
using MonoMac.AppKit;

namespace Dallatix
{
	/// <summary>
	/// The registered name lets the interface file bind to this controller.
	/// </summary>
	[Register("DividerFieldControllerController")]
	public class DividerFieldControllerController : NSViewController
	{
		#region Constructors
		
		// Called when created from unmanaged code
		public DividerFieldControllerController (IntPtr handle) : base(handle)
		{
			Initialize ();
		}
		
		// Called when created directly from a XIB file
		[Export("initWithCoder:")]
		public DividerFieldControllerController (NSCoder coder) : base(coder)
		{
			Initialize ();
		}
		
		// Call to load from the XIB/NIB file
		public DividerFieldControllerController () : base("DividerFieldController", NSBundle.MainBundle)
		{
			Initialize ();
		}
		
		// Shared initialization code
		void Initialize ()
		{
		}
		
		#endregion
		
		//strongly typed view accessor
		public new DividerFieldController View {
			get {
				// The cast fails if the loaded interface file's view is not a
				// DividerFieldController.
				return (DividerFieldController)base.View;
			}
		}
	}
}
