/*
 * Registered NSWindow subclass for the airport summary; its constructors cover creation from a
 * native handle and from a nib, and all content is filled in by AirportSummaryWindowController.
 */
using System;
using MonoMac.AppKit;
using MonoMac.Foundation;
using Dallatix.Core;
using Dallatix.Core.DataModels;
using Vici.CoolStorage;
using Dallatix.Core.Earth;

namespace Dallatix
{
	/// <summary>
	/// Airport summary window
	/// </summary>
	[Register ("AirportSummaryWindow")]
	public partial class AirportSummaryWindow : NSWindow
	{
		#region Constructors
		public AirportSummaryWindow (IntPtr handle) : base (handle)
		{
			Initialize ();
		}

		[Export ("initWithCoder:")]
		public AirportSummaryWindow (NSCoder coder) : base (coder)
		{
			Initialize ();
		}
		#endregion
		
		
		#region Methods
		void Initialize ()
		{
		}
		#endregion
	}
}
