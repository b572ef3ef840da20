/*
 * Hosts the settings screen as a web page. On awake the view is sized to the main view's bounds,
 * and the HTML from SettingsPageGenerator is written to settingsPage.html in the temporary root
 * folder and loaded into the web view. The controller is exposed to page script as
 * SettingsWindowController, and only the Clicked:, Changed: and alert: selectors can be called
 * from script. Clicked: and Changed: write the chosen values straight into static Setting
 * properties. Every navigation is allowed to proceed, and the helpdesk and website actions also
 * open external pages.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Text;

using MonoMac.Foundation;
using MonoMac.AppKit;
using MonoMac.ObjCRuntime;
using MonoMac.WebKit;

using Dallatix.Core.DataModels;
using Dallatix.MacUI;

using Dallatix.Core;

namespace Dallatix {
	[Register ("SettingsViewController")]
	public class SettingsViewController : NSViewController {
		/// <summary>
		/// Stored and returned by MainView only; nothing else in this class reads it.
		/// </summary>
		NSView mMainView;

		string mSettingsFileName;

		ApplicationData mApplicationData;

		SettingsPolicyDelegate mSettingsPolicyDelegate;

		[Outlet]
		WebView mSettingsWebView { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (mSettingsWebView != null) {
				mSettingsWebView.Dispose ();
				mSettingsWebView = null;
			}
		}

		public NSView MainView
		{
			get {
				return mMainView;
			}
			set {
				mMainView = value;
			}
		}
		
		public SettingsViewController (IntPtr handle) : base (handle)
		{
			Initialize ();
		}
		
		[Export ("initWithCoder:")]
		public SettingsViewController (NSCoder coder) : base (coder)
		{
			Initialize ();
		}
		
		public SettingsViewController () : base ("SettingsView", NSBundle.MainBundle)
		{
			Initialize ();
		}

		/// <summary>
		/// Runs from every constructor, so the file name and ApplicationData are set before
		/// AwakeFromNib uses them.
		/// </summary>
		void Initialize ()
		{
			mSettingsFileName = "settingsPage.html";;
			mApplicationData = TinyIoC.TinyIoCContainer.Current.Resolve<ApplicationData>();
		}
		
		new public SettingsView View {
			get {
				return (SettingsView)base.View;
			}
		}
		
		public override void AwakeFromNib ()
		{
			SetFrameBounds ();
			InitControls ();
		}

		/// <summary>
		/// Makes the view fill the bounds of the app delegate's main view.
		/// </summary>
		void SetFrameBounds () {
			View.Frame = AppDelegate.SharedDelegate.MainView.Bounds;
		}

		void InitControls () {
			InitSettingsWebView ();
		}

		void InitSettingsWebView () {
			mSettingsPolicyDelegate = new SettingsPolicyDelegate (this);
			mSettingsWebView.PolicyDelegate = mSettingsPolicyDelegate;
			// The file is rewritten on every load, so the page is built from the current setting
			// values.
			WriteHtmlContent (SettingsPageGenerator.GetSettings ());

			NSUrlRequest urlRequest = null;

			try {
				urlRequest = NSUrlRequest.FromUrl (NSUrl.FromFilename (mApplicationData.TemporaryRootFolder + "/" + mSettingsFileName));

			} catch (Exception) {
				// If building the file URL throws, a null request is loaded.
				urlRequest = null;
			}

			// Registered before the request is loaded, so the object is already on the window
			// object when the page's script runs.
			mSettingsWebView.WindowScriptObject.SetValueForKey (this, new NSString ("SettingsWindowController"));

			mSettingsWebView.MainFrame.LoadRequest (urlRequest);
		}

		void WriteHtmlContent (string pContent)
		{ 
			System.IO.File.WriteAllText (mApplicationData.TemporaryRootFolder + "/" + mSettingsFileName, pContent, System.Text.Encoding.UTF8);
		}

		/// <summary>
		/// WebKit asks this class method whether a selector is hidden from script. It returns
		/// false, meaning callable, for exactly three names and true for all others.
		/// </summary>
		[Export ("isSelectorExcludedFromWebScript:")]
		public static bool IsSelectorExcludedFromWebScript(Selector aSelector) {
			if (aSelector.Name ==  "Clicked:") {
				return false;
			}

			if (aSelector.Name ==  "Changed:") {
				return false;
			}

			if (aSelector.Name ==  "alert:") {
				return false;
			}
			return true;
		}
				
		[Export ("Clicked:")]
		public void ClickedCheckbox (string pElementName, string pIndex) {
			switch (pElementName) {
				case "WEB_SYNCHSTARTUP": {
					// Toggle settings flip their stored value on each click, so they stay correct
					// only while each click matches one change in the page.
					Dallatix.Core.DataModels.Setting.WEB_SYNCHSTARTUP = !Dallatix.Core.DataModels.Setting.WEB_SYNCHSTARTUP;
				}
					
					break;					
					
				case "WEB_SYNCHSHUTDOWN": {					
					Dallatix.Core.DataModels.Setting.WEB_SYNCHSHUTDOWN = !Dallatix.Core.DataModels.Setting.WEB_SYNCHSHUTDOWN;
				}
					break;					
					
				case "STARTSAMEAIRCRAFT": {
					Dallatix.Core.DataModels.Setting.STARTSAMEAIRCRAFT = !Dallatix.Core.DataModels.Setting.STARTSAMEAIRCRAFT;
				}
					break;				
					
				case "DEFAULT_TAKEOFF_AND_LANDING_TO_1": {
					Dallatix.Core.DataModels.Setting.DEFAULT_TAKEOFF_AND_LANDING_TO_1 = !Dallatix.Core.DataModels.Setting.DEFAULT_TAKEOFF_AND_LANDING_TO_1;
				}
					break;				
					
				case "TS_AIRPLANEORAEROPLANE": {
					// Two-value text settings read the stored value with a default and store the
					// other value. Here the default depends on CountryCompileMode: with "FAA" and
					// nothing stored, the value read is "Airplane", so "Aeroplane" is stored.
					string currentValue = Dallatix.Core.DataModels.Setting.GetSettingValue ("TS_AIRPLANEORAEROPLANE", Dallatix.Core.DataModels.Setting.CountryCompileMode == "FAA" ? "Airplane" : "Aeroplane");						
					Dallatix.Core.DataModels.Setting.TS_AIRPLANEORAEROPLANE = currentValue.Equals ("Airplane") ? "Aeroplane" : "Airplane";
				}
					break;
					
				case "TS_CARBURATORORCARBURETTOR": {
					string currentValue = Dallatix.Core.DataModels.Setting.GetSettingValue ("TS_CARBURATORORCARBURETTOR", Dallatix.Core.DataModels.Setting.CountryCompileMode == "FAA" ? "Carburator" : "Carburettor");						
					Dallatix.Core.DataModels.Setting.TS_CARBURATORORCARBURETTOR = currentValue.Equals ("Carburator") ? "Carburettor" : "Carburator";
				}
					break;					
					
				case "TS_CONSTANTSPEEDPROPELLERORVARIABLEPITCHPROPELLER": {						
					// The remaining two-value settings use fixed defaults. Any stored value other
					// than the first option switches back to that first option.
					string currentValue = Dallatix.Core.DataModels.Setting.GetSettingValue ("TS_CONSTANTSPEEDPROPELLERORVARIABLEPITCHPROPELLER", "Constant Speed Propeller");						
					Dallatix.Core.DataModels.Setting.TS_CONSTANTSPEEDPROPELLERORVARIABLEPITCHPROPELLER = currentValue.Equals ("Constant Speed Propeller") ? "Variable Pitch Propeller" : "Constant Speed Propeller";
				}
					break;		
					
				case "TS_RECIPROCATINGENGINEORPISTONEGNGINE": {						
					string currentValue = Dallatix.Core.DataModels.Setting.GetSettingValue ("TS_RECIPROCATINGENGINEORPISTONEGNGINE", "Reciprocating Engine");						
					Dallatix.Core.DataModels.Setting.TS_RECIPROCATINGENGINEORPISTONEGNGINE = currentValue.Equals ("Reciprocating Engine") ? "Piston engine" : "Reciprocating Engine";
				}
					break;		
					
				case "TS_INTEGRALPARACHUTEORBALLISTICPARACHUTE": {						
					string currentValue = Dallatix.Core.DataModels.Setting.GetSettingValue ("TS_INTEGRALPARACHUTEORBALLISTICPARACHUTE", "Ballistic Parachute");						
					Dallatix.Core.DataModels.Setting.TS_INTEGRALPARACHUTEORBALLISTICPARACHUTE = currentValue.Equals ("Ballistic Parachute") ? "Integral Parachute" : "Ballistic Parachute";
				}
					break;		
					
				case "TS_GLIDERORSAILPLANE": {						
					string currentValue = Dallatix.Core.DataModels.Setting.GetSettingValue ("TS_GLIDERORSAILPLANE", "Glider");						
					Dallatix.Core.DataModels.Setting.TS_GLIDERORSAILPLANE = currentValue.Equals ("Glider") ? "Sailplane" : "Glider";
				}
					break;		
					
				case "TS_CORPORATEORBUSINESS": {						
					string currentValue = Dallatix.Core.DataModels.Setting.GetSettingValue ("TS_CORPORATEORBUSINESS", "Corporate");						
					Dallatix.Core.DataModels.Setting.TS_CORPORATEORBUSINESS = currentValue.Equals ("Corporate") ? "Business" : "Corporate";
				}
					break;										
					
				case "TS_AIRSHIPORDIRIGIBLE": {						
					string currentValue = Dallatix.Core.DataModels.Setting.GetSettingValue ("TS_AIRSHIPORDIRIGIBLE", "Airship");						
					Dallatix.Core.DataModels.Setting.TS_AIRSHIPORDIRIGIBLE = currentValue.Equals ("Airship") ? "Dirigible" : "Airship";
				}
					break;		
					
				case "TS_AIRSHIPORDIRIGIBLEORZEPPELIN": {
					// Choice groups map the index to a fixed string; "2" stores "Dirigible". An
					// index outside the listed cases stores nothing.
					switch (pIndex) {
						case "1": {
							Dallatix.Core.DataModels.Setting.TS_AIRSHIPORDIRIGIBLEORZEPPELIN = "Airship";
						}
							break;
						case "2": {
							Dallatix.Core.DataModels.Setting.TS_AIRSHIPORDIRIGIBLEORZEPPELIN = "Dirigible";
						}
							break;
						case "3": {
							Dallatix.Core.DataModels.Setting.TS_AIRSHIPORDIRIGIBLEORZEPPELIN = "Zeppelin";
						}
							break;
					}
				}
					break;		
					
				case "TS_BLIMPORDIRIGIBLE": {						
					string currentValue = Dallatix.Core.DataModels.Setting.GetSettingValue ("TS_BLIMPORDIRIGIBLE", "Blimp");						
					Dallatix.Core.DataModels.Setting.TS_BLIMPORDIRIGIBLE = currentValue.Equals ("Blimp") ? "Dirigible" : "Blimp";
				}
					break;										
					
				case "TS_EMSORAMBULANCEORAIRAMBULANCE": {
					switch (pIndex) {
						case "1": {
							Dallatix.Core.DataModels.Setting.TS_EMSORAMBULANCEORAIRAMBULANCE = "EMS";
						}
							break;
						case "2": {
							Dallatix.Core.DataModels.Setting.TS_EMSORAMBULANCEORAIRAMBULANCE = "Ambulance";
						}
							break;
						case "3": {
							Dallatix.Core.DataModels.Setting.TS_EMSORAMBULANCEORAIRAMBULANCE = "Air Ambulance";
						}
							break;
					}
				}
					break;		
					
				case "TS_CARGOORFREIGHT": {
					switch (pIndex) {
						case "1": {
							Dallatix.Core.DataModels.Setting.TS_CARGOORFREIGHT = "Cargo";
						}
							break;
						case "2": {
							Dallatix.Core.DataModels.Setting.TS_CARGOORFREIGHT = "Air Freight";
						}
							break;
						case "3": {
							Dallatix.Core.DataModels.Setting.TS_CARGOORFREIGHT = "Air Cargo";
						}
							break;
						case "4": {
							Dallatix.Core.DataModels.Setting.TS_CARGOORFREIGHT = "Freight";
						}
							break;
						case "5": {
							Dallatix.Core.DataModels.Setting.TS_CARGOORFREIGHT = "Freighter";
						}
							break;
					}
				}
					break;		
					
				case "FLIGHTTIME_FORMAT": {							
					// Stores pIndex as a number directly. A non-numeric string makes int.Parse
					// throw FormatException.
					Dallatix.Core.DataModels.Setting.FLIGHTTIME_FORMAT = int.Parse(pIndex);
				}
					break;				
					
				case "UTCFORMAT": {
					switch (pIndex) {
						case "1": {
							Dallatix.Core.DataModels.Setting.UTCFORMAT = "UTC";
						}
							break;
						case "2": {
							Dallatix.Core.DataModels.Setting.UTCFORMAT = "Z";
						}
							break;
						case "3": {
							Dallatix.Core.DataModels.Setting.UTCFORMAT = "GMT";
						}
							break;
					}
				}
					break;		
					
				case "MINUTEGRANULARITY": {
					// Options 1 to 4 store 1, 5, 10 and 15.
					switch (pIndex) {						
						case "1": {
							Dallatix.Core.DataModels.Setting.MINUTEGRANULARITY = 1;
						}
							break;
							
						case "2": {							
							Dallatix.Core.DataModels.Setting.MINUTEGRANULARITY = 5;
						}
							break;
							
						case "3": {							
							Dallatix.Core.DataModels.Setting.MINUTEGRANULARITY = 10;
						}
							break;
							
						case "4": {
							Dallatix.Core.DataModels.Setting.MINUTEGRANULARITY = 15;
						}
							break;
					}
				}
					break;		
					
				case "ALLOWMINUTEENTRY": {
					Dallatix.Core.DataModels.Setting.ALLOWMINUTEENTRY = !Dallatix.Core.DataModels.Setting.ALLOWMINUTEENTRY;
				}
					break;		
					
				case "TIMETYPEASSUME": {
					switch (pIndex) {
						case "1": {
							// Option 1 stores an empty string rather than a value.
							Dallatix.Core.DataModels.Setting.TIMETYPEASSUME = "";
						}
							break;							
						case "2": {
							Dallatix.Core.DataModels.Setting.TIMETYPEASSUME = "UTC";
						}
							break;
						case "3": {
							Dallatix.Core.DataModels.Setting.TIMETYPEASSUME = "LOCAL";
						}
							break;
					}
				}
					break;		
					
				case "RECORDAIRLINEFLIGHTNUMBER": {
					Dallatix.Core.DataModels.Setting.RECORDAIRLINEFLIGHTNUMBER = !Dallatix.Core.DataModels.Setting.RECORDAIRLINEFLIGHTNUMBER;
				}
					break;										
					
				case "REMEMBERAIRLINEFLIGHTROUTE": {
					switch (pIndex) {
						case "1": {
							Dallatix.Core.DataModels.Setting.REMEMBERAIRLINEFLIGHTROUTE = "YES";
						}
							break;
						case "2": {
							Dallatix.Core.DataModels.Setting.REMEMBERAIRLINEFLIGHTROUTE = "NOTFORRETURNORCOPYFLIGHT";
						}
							break;
						case "3": {
							Dallatix.Core.DataModels.Setting.REMEMBERAIRLINEFLIGHTROUTE = "NO";
						}
							break;							
					}
				}
					break;		
					
				case "RECORDDUTYTIME": {							
					switch (pIndex) {
						case "1": {
							Dallatix.Core.DataModels.Setting.RECORDDUTYTIME = "YES";
						}
							break;
						case "2": {
							Dallatix.Core.DataModels.Setting.RECORDDUTYTIME = "TIMEONLY";
						}
							break;
						case "3": {
							Dallatix.Core.DataModels.Setting.RECORDDUTYTIME = "NO";
						}
							break;							
					}

					// Runs after any RECORDDUTYTIME click, including one whose index matched none
					// of the cases.
					Dallatix.Core.DataModels.Setting.RecreateLogConfiguration ();
				}
					break;		
					
				case "SFDPREFERENCEORDER": {
					// The six options store the six possible orderings of the letters T, B and D.
					switch (pIndex) {
						case "1": {
							Dallatix.Core.DataModels.Setting.SFDPREFERENCEORDER = "TBD";
						}
							break;
							
						case "2": {							
							Dallatix.Core.DataModels.Setting.SFDPREFERENCEORDER = "TDB";
						}
							break;
							
						case "3": {							
							Dallatix.Core.DataModels.Setting.SFDPREFERENCEORDER = "BTD";
						}
							break;
							
						case "4": {
							Dallatix.Core.DataModels.Setting.SFDPREFERENCEORDER = "BDT";
						}
							break;
							
						case "5": {
							Dallatix.Core.DataModels.Setting.SFDPREFERENCEORDER = "DTB";
						}
							break;							
						case "6": {
							Dallatix.Core.DataModels.Setting.SFDPREFERENCEORDER = "DBT";
						}
							break;
					}
				}
					break;									
					
				case "AIRLINEFIELDNAME": {							
					switch (pIndex) {
						case "1": {
							// Option 1 clears the setting to an empty string.
							Dallatix.Core.DataModels.Setting.AIRLINEFIELDNAME = "";
						}
							break;
							
						case "2": {							
							Dallatix.Core.DataModels.Setting.AIRLINEFIELDNAME = "Airline";
						}
							break;
							
						case "3": {							
							Dallatix.Core.DataModels.Setting.AIRLINEFIELDNAME = "Operator";
						}
							break;
							
						case "4": {
							Dallatix.Core.DataModels.Setting.AIRLINEFIELDNAME = "Company";
						}
							break;
					}
				}
					break;									
			}
		}

		[Export ("Changed:")]
		public void Changed (string pElementName, int pValue) {
			switch (pElementName) {
				case "NUMBEROFENTRIESPERPAGE": {					
					Dallatix.Core.DataModels.Setting.NUMBEROFENTRIESPERPAGE = pValue;
				}
					break;				
			}
		}

		public class SettingsPolicyDelegate : WebPolicyDelegate {
			SettingsViewController mSettingsViewController;

			public SettingsPolicyDelegate (SettingsViewController pSettingsViewController)
			{
				mSettingsViewController = pSettingsViewController;
			}
	
			/// <summary>
			/// A non-empty query must contain ACTION, otherwise the dictionary indexer throws
			/// KeyNotFoundException. The two recognised actions open external pages, and the
			/// navigation is always allowed afterwards.
			/// </summary>
			public override void DecidePolicyForNavigation (WebView webView, NSDictionary actionInformation, NSUrlRequest request, WebFrame frame, NSObject decisionToken)
			{

				Dictionary<string, string> parametersDictionary = HtmlUtilities.GetDictionaryForUrlQuery (request.Url.Query);

				if (parametersDictionary.Count != 0) {
					if (parametersDictionary ["ACTION"].Equals ("HELPDESK")) {
						ApplicationHelper.OpenUrl ("http://www.support-desk.example/helpdesk");
					}
					if (parametersDictionary ["ACTION"].Equals ("VISITDALLATIXWEB")) {
						ApplicationHelper.OpenUrl_DallatixWeb ();
					}
				}

				DecisionUse (decisionToken);
			}

			/// <summary>
			/// Sends the Objective-C "use" message to the decision token so WebKit continues. A
			/// null token throws.
			/// </summary>
			public void DecisionUse (NSObject decisionToken)
			{
				if (decisionToken == null)
					throw new ArgumentNullException ("token");

				Messaging.void_objc_msgSend (decisionToken.Handle, Selector.GetHandle ("use"));
			}
		}
	}
}
