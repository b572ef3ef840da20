using System;
using MonoMac.Foundation;
using MonoMac.AppKit;
using Dallatix;

namespace Dallatix
{
	/// <summary>
	/// The registered name must match the class named in the XIB.
	/// </summary>
	[Register ("PersonWindow")]
    public class PersonWindow : NSWindow
    {
        #region Constructors

        // Called when created from unmanaged code
        public PersonWindow (IntPtr handle) : base(handle)
        {
            // Both construction paths must run Initialize, since which one runs depends on how the
            // window is created.
            Initialize ();
        }
        
        // Called when created directly from a XIB file
        [Export ("initWithCoder:")]
        public PersonWindow (NSCoder coder) : base(coder)
        {
            Initialize ();
        }
        
        // Shared initialization code
        void Initialize ()
        {
        }

        #endregion

        void ReleaseDesignerOutlets ()
        {
        }
	}
}
