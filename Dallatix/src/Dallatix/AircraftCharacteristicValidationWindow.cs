/*
 * Window class registered with the Objective-C runtime under its own name so a nib can create it.
 * Both constructors, for a native handle and for decoding from a nib, run the same Initialize
 * hook.
 */
using System;
using MonoMac.Foundation;
using MonoMac.AppKit;
using MonoMac.ObjCRuntime;

namespace Dallatix {
    [Register ("AircraftCharacteristicValidationWindow")]
    public class AircraftCharacteristicValidationWindow : NSWindow {

        #region Constructors

        // Called when created from unmanaged code
        public AircraftCharacteristicValidationWindow(IntPtr handle) : base (handle)
        {
            this.Initialize ();
        }
        
        // Called when created directly from a XIB file
        [Export ("initWithCoder:")]
        public AircraftCharacteristicValidationWindow(NSCoder coder) : base (coder)
        {
            this.Initialize ();
        }

        /// <summary>
        /// Shared setup run by both constructors; window initialization placed here applies to
        /// either way of creating the window.
        /// </summary>
        void Initialize ()
        {
        }

        #endregion

        void ReleaseDesignerOutlets ()
        {
        }

    }
}
