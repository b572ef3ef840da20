/*
 * Shows one airport's logbook summary in a window loaded from a nib. The AirportId setter reads
 * the airport record, and AwakeFromNib then titles the window, installs a delegate and fills every
 * control from that record, so a nonzero id must be set before the window loads. The OK button
 * closes the window, and the delegate's close handler ends the application's modal session.
 */
using System;
using System.IO;
using MonoMac.AppKit;
using MonoMac.Foundation;
using Dallatix.Core;
using Dallatix.Core.DataModels;
using Vici.CoolStorage;
using Dallatix.Core.Earth;

namespace Dallatix
{
	/// <summary>
	/// Airport summary window controller
	/// </summary>
	public partial class AirportSummaryWindowController : NSWindowController
	{
		#region Attributes
		/// <summary>
		/// Airport
		/// </summary>
		Airport mAirport;

		/// <summary>
		/// Window delegate
		/// </summary>
		WindowDelegate mWindowDelegate;
		#endregion

		
		#region Constructors
		// Called when created from unmanaged code
		public AirportSummaryWindowController (IntPtr handle) : base (handle)
		{
			Initialize ();
		}
		
		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public AirportSummaryWindowController (NSCoder coder) : base (coder)
		{
			Initialize ();
		}
		
		// Call to load from the XIB/NIB file
		public AirportSummaryWindowController () : base ("AirportSummaryWindow")
		{
			Initialize ();
		}
		#endregion


		#region Properties
		/// <summary>
		/// Set airport id
		/// </summary>
		public int AirportId
		{
			set
			{
				// An id of 0 leaves mAirport as it was, null if it was never set.
				if (value != 0)
				{
					mAirport = Airport.ReadSafe(value);
				}
			}
		}
		#endregion
		
		
		#region Methods
		void Initialize ()
		{
		}
		
		/// <summary>
		/// Gets strongly typed window
		/// </summary>
		public new AirportSummaryWindow Window
		{
			get { return (AirportSummaryWindow) base.Window; }
		}
		
		/// <summary>
		/// Called when loaded from xib
		/// </summary>
		public override void AwakeFromNib()
		{
			this.InitWindow();
			this.InitWindowControls();
		}
		
		/// <summary>
		/// Init window
		/// </summary>
		void InitWindow()
		{
			this.Window.Title = "Airport Summary";
			this.mWindowDelegate = new WindowDelegate(this);
			this.Window.Delegate = this.mWindowDelegate;
		}
		
		/// <summary>
		/// Init window controls
		/// </summary>
		void InitWindowControls()
		{
			// Country flags are 32x32 images in the bundle's Assets/Content/Flags/32x32 folder,
			// found by a file name looked up from the airport's country id.
			string flagFolderPath = Path.Combine(new string[] { NSBundle.MainBundle.ResourceUrl.Path, "Assets", "Content", "Flags", "32x32" });
			this.mCountryText.StringValue = Country.GetNameForId(this.mAirport.Country);
			this.mNameText.StringValue = this.mAirport.Name;
			this.mCountryFlag.Image = new NSImage(flagFolderPath + "/" + Country.GetFlagFileNameForCountryIdFast(this.mAirport.Country));
			// Latitude and longitude are each formatted by GeoAngle with the given hemisphere
			// letters and joined by four spaces.
			this.mLatitudeLongtitude.StringValue = GeoAngle.FromDouble(this.mAirport.Latitude).ToString("NS") + "    " + GeoAngle.FromDouble(this.mAirport.Longitude).ToString("WE");
			// The path variable is reused here for the Assets/Content folder, which holds the logo
			// image.
			flagFolderPath = Path.Combine(NSBundle.MainBundle.ResourceUrl.Path, "Assets", "Content");
			this.mPilotNavImage.Image = new NSImage(flagFolderPath + "/gh_pilotnav.png");
			// Opens an external web page for the airport, keyed by its short display name.
			this.mSeeFullInfoButton.Activated += delegate(object sender, EventArgs e)
			{
				ApplicationHelper.OpenUrl("http://www.pilotnav.com/airports/" + this.mAirport.DisplayNameShort);
			};
			
			// With no recorded visit, both last-visit fields keep their nib text.
			if (mAirport.LastVisit.HasValue)
			{
				this.mLastVisitText.StringValue = this.mAirport.LastVisit.Value.ToShortDateString();
				// The cast truncates, so a visit 2.9 days ago shows "2".
				this.mDaysSinceLastVisitText.StringValue = ((int)(DateTime.Now - this.mAirport.LastVisit.Value).TotalDays).ToString();
			}
			
			if (mAirport.FirstVisit.HasValue)
			{
				this.mFirstVisitText.StringValue = this.mAirport.FirstVisit.Value.ToShortDateString();
			}
			
			this.mNumberOfVisitsText.StringValue = this.mAirport.NumberOfVisits.ToString();
			this.mNumberOfDeparturesText.StringValue = this.mAirport.NumberOfDepartures.ToString();
			this.mNumberOfArrivalsText.StringValue = this.mAirport.NumberOfArrivals.ToString();
			this.mFromText.StringValue = this.mAirport.FromInLogbook.ToString();
			this.mToText.StringValue = this.mAirport.ToInLogbook.ToString();
			this.mViaText.StringValue = this.mAirport.ViaInLogbook.ToString();
			// Closing the window triggers WindowDelegate.WillClose, which stops the modal session.
			this.mOKButton.Activated += delegate(object sender, EventArgs e)
			{
				this.Window.Close();
			};
		}
		#endregion


		#region Window Delegate
		public class WindowDelegate : NSWindowDelegate
		{
			AirportSummaryWindowController mAirportSummaryWindowController;
			
			public WindowDelegate (AirportSummaryWindowController pAirportSummaryWindowController) : base()
			{
				this.mAirportSummaryWindowController = pAirportSummaryWindowController;
			}
			
			/// <summary>
			/// Called when window will close
			/// </summary>
			public override void WillClose (NSNotification notification)
			{
				// Ends the modal session so that the window's caller resumes once it closes.
				NSApplication.SharedApplication.StopModal();
			}
		}
		#endregion
	}
}
