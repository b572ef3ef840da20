/*
 * A view class registered with the Objective-C runtime as SettingsView so the nib can create it;
 * both constructors run an empty Initialize, and it adds no behavior.
 */
using System;
using MonoMac.Foundation;
using MonoMac.AppKit;
using MonoMac.ObjCRuntime;
using MonoMac.WebKit;

using Dallatix.Core.DataModels;

using Dallatix.Core;
using Dallatix.MacUI;

namespace Dallatix
{
	[Register ("SettingsView")]
	public class SettingsView : NSView
	{		
		public SettingsView (IntPtr handle) : base (handle)
		{
			Initialize ();
		}
		
		[Export ("initWithCoder:")]
		public SettingsView (NSCoder coder) : base (coder)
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
