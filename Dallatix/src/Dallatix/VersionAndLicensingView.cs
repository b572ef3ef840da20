/*
 * Registers a plain NSView under the name VersionAndLicensingView so the nib can create it; it
 * adds no behaviour and is the root view type that VersionAndLicensingViewController.View casts
 * to.
 */
using System;
using MonoMac.Foundation;
using MonoMac.AppKit;
using MonoMac.ObjCRuntime;

namespace Dallatix
{
    [global::MonoMac.Foundation.Register("VersionAndLicensingView")]
    public class VersionAndLicensingView : NSView
    {
        public VersionAndLicensingView (IntPtr handle) : base (handle)
        {
            Initialize ();
        }
        
        [Export ("initWithCoder:")]
        public VersionAndLicensingView (NSCoder coder) : base (coder)
        {
            Initialize ();
        }
        
        void Initialize ()
        {
        }

        void ReleaseDesignerOutlets ()
        {
        }
    }
}
