/*
 * Controller for the SummaryView nib: the parameterless constructor loads it from the main bundle,
 * and View returns the base view cast to SummaryView.
 */
using System;

using MonoMac.Foundation;
using MonoMac.AppKit;
using Dallatix.Core;

namespace Dallatix
{
	[Register ("SummaryViewController")]
	public class SummaryViewController : NSViewController
	{
		public SummaryViewController (IntPtr handle) : base (handle)
		{
			Initialize ();
		}
		
		[Export ("initWithCoder:")]
		public SummaryViewController (NSCoder coder) : base (coder)
		{
			Initialize ();
		}
		
		public SummaryViewController () : base ("SummaryView", NSBundle.MainBundle)
		{
			Initialize ();
		}

		void Initialize ()
		{
		}
		
		/// <summary>
		/// The cast throws InvalidCastException if the nib's view is not a SummaryView.
		/// </summary>
		new public SummaryView View {
			get {
				return (SummaryView)base.View;
			}
		}
	}
}
