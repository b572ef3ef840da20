using System;
using MonoMac.Foundation;
using MonoMac.AppKit;

namespace Dallatix
{
	/// <summary>
	/// View registered under this name so the XIB can create it; renaming the string breaks
	/// loading.
	/// </summary>
	[Register ("CareerMilestonesView")]
	public class CareerMilestonesView : MonoMac.AppKit.NSView
	{
		#region Constructors

		// Called when created from unmanaged code
		public CareerMilestonesView (IntPtr handle) : base (handle)
		{
			Initialize ();
		}
		
		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public CareerMilestonesView (NSCoder coder) : base (coder)
		{
			Initialize ();
		}
		
		// Shared initialization code
		void Initialize ()
		{
		}
		
		#endregion

		/// <summary>
		/// Holds no outlets, so there is nothing to release here.
		/// </summary>
		private void ReleaseDesignerOutlets ()
		{
		}
	}
}
