/*
 * Window class registered with the Objective-C runtime as PhotosCollectionWindow, built from a
 * native handle or a nib coder, with empty setup and release methods.
 */
using System;
using MonoMac.Foundation;
using MonoMac.AppKit;
using MonoMac.ObjCRuntime;


namespace Dallatix
{
    [Register("PhotosCollectionWindow")]
	public class PhotosCollectionWindow : MonoMac.AppKit.NSWindow
	{
		public PhotosCollectionWindow (IntPtr handle) : base (handle)
		{
			Initialize ();
		}
		
		[Export ("initWithCoder:")]
		public PhotosCollectionWindow (NSCoder coder) : base (coder)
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
