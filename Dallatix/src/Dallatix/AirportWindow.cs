using System;
using MonoMac.Foundation;
using MonoMac.AppKit;

namespace Dallatix
{
	/// <summary>
	/// The register name must match the class name used in the interface file so the nib can
	/// instantiate this window.
	/// </summary>
	[Register ("AirportWindow")]
	public class AirportWindow : NSWindow
    {
		#region Constructors

        // Called when created from unmanaged code
        public AirportWindow (IntPtr handle) : base (handle)
		{
			Initialize ();
		}
		
		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public AirportWindow (NSCoder coder) : base (coder)
		{
			Initialize ();
		}
		
		// Shared initialization code
		void Initialize ()
        {
		}
		
		#endregion

        /// <summary>
        /// Has no outlets to release.
        /// </summary>
        private void ReleaseDesignerOutlets ()
		{
        }
    }
}
