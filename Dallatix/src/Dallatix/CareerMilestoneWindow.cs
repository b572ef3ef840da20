/*
 * Defines the native-registered window class for career milestone editing; both native
 * construction paths call an empty Initialize hook.
 */
using System;
using MonoMac.Foundation;
using MonoMac.AppKit;

namespace Dallatix
{
	[Register ("CareerMilestoneWindow")]
	public class CareerMilestoneWindow : NSWindow
	{
		public CareerMilestoneWindow (IntPtr handle) : base (handle)
		{
			Initialize ();
		}

		[Export ("initWithCoder:")]
		public CareerMilestoneWindow (NSCoder coder) : base (coder)
		{
			Initialize ();
		}

		void Initialize ()
		{
		}

		private void ReleaseDesignerOutlets ()
		{
		}
	}
}
