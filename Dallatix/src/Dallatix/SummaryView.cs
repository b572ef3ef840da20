/*
 * A view class registered with the Objective-C runtime as SummaryView for nib loading; its
 * constructors run an empty Initialize and add no behavior.
 */
using System;
using MonoMac.AppKit;
using MonoMac.Foundation;
using MonoMac.ObjCRuntime;
using MonoMac.WebKit;

namespace Dallatix
{
	[Register ("SummaryView")]
	public class SummaryView : NSView
	{	
		public SummaryView (IntPtr handle) : base (handle)
		{
			Initialize ();
		}
		
		[Export ("initWithCoder:")]
		public SummaryView (NSCoder coder) : base (coder)
		{
			Initialize ();
		}

		void Initialize ()
		{			
		}
	}
}
