/*
 * Shows the validation problems found for an aircraft's characteristics and lets the user choose
 * which fixable ones to fix. The caller must set ArrayOfFieldNames before the nib awakes, because
 * AwakeFromNib validates those names at once and stores the matched rule indexes with a parallel
 * array of fix flags. The list is rendered as HTML, written to a file in the temporary root folder
 * and loaded into a web view. Clicks in the page come back as navigations that the policy delegate
 * uses to toggle a flag and redraw the list. Fix sends the flagged rules to the validator, gives
 * the result to the receiver and closes the window, and closing also ends the modal run.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using MonoMac.AppKit;
using MonoMac.Foundation;
using MonoMac.ObjCRuntime;
using MonoMac.WebKit;
using Dallatix;
using Dallatix.Core;
using Dallatix.MacUI;

namespace Dallatix {
	[Register ("AircraftCharacteristicValidationWindowController")]
	public class AircraftCharacteristicValidationWindowController : NSWindowController {
		public AircraftCharacteristicValidationWindowController (IntPtr handle) : base (handle)
		{
			Initialize ();
		}
		
		[Export ("initWithCoder:")]
		public AircraftCharacteristicValidationWindowController (NSCoder coder) : base (coder)
		{
			Initialize ();
		}
		
		/// <summary>
		/// Loads the window from the nib named AircraftCharacteristicValidationWindow.
		/// </summary>
		public AircraftCharacteristicValidationWindowController () : base ("AircraftCharacteristicValidationWindow")
		{
			Initialize ();
		}

		string mCharacteristicsValidationProblemsListFileName = "";

		ApplicationData mApplicationData;

		AircraftCharacteristicValidator mAircraftCharacteristicValidator;

		/// <summary>
		/// Rule indexes returned by the validator for the current field names. Each position
		/// matches the same position in mRulesShouldBeFixed.
		/// </summary>
		int[] mMatchedRules;

		/// <summary>
		/// One flag per matched rule. It starts as whether that rule is fixable and is flipped each
		/// time the user clicks that row in the page.
		/// </summary>
		bool[] mRulesShouldBeFixed;

		/// <summary>
		/// Computed once during setup from the starting flags. It decides whether the Fix button
		/// and the extra message sentence are shown, and toggling rows later does not change it.
		/// </summary>
		bool mAreThereAnyFixableRulesMatched;

		/// <summary>
		/// The main thread sets this when the window closes, and the pool loop in StartGCWorkaraund
		/// reads it. Volatile keeps the loop from working from a stale cached value.
		/// </summary>
		volatile bool mGCWorkaroundStopped;

		IAircraftCharacteristicValidationUpdatedReceiver mAircraftCharacteristicValidationUpdatedReceiver;

		List<string> mListOfFieldNames;

		[Outlet]
		NSTextField mValidationProblemMessage { get; set; }

		[Outlet]
		WebView wvValidationProblemsList { get; set; }

		[Outlet]
		NSButton mFixButton { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (mValidationProblemMessage != null) {
				mValidationProblemMessage.Dispose ();
				mValidationProblemMessage = null;
			}

			if (wvValidationProblemsList != null) {
				wvValidationProblemsList.Dispose ();
				wvValidationProblemsList = null;
			}

			if (mFixButton != null) {
				mFixButton.Dispose ();
				mFixButton = null;
			}
		}

		public IAircraftCharacteristicValidationUpdatedReceiver AircraftCharacteristicValidationUpdatedReceiver {
			set {
				mAircraftCharacteristicValidationUpdatedReceiver = value;
			}
		}

		/// <summary>
		/// Copies the array into a new list. Assign it before the nib awakes, because
		/// InitCharacteristicValidator reads the list during AwakeFromNib.
		/// </summary>
		public string[] ArrayOfFieldNames {
			set {
				mListOfFieldNames = new List<string> (value);
			}
		}

		/// <summary>
		/// Kept in a field as well as assigned to the web view, so the managed delegate stays
		/// referenced for as long as the controller lives.
		/// </summary>
		CharacteristicValidationProblemsListPolicyDelegate mCharacteristicValidationProblemsListPolicyDelegate;

		WindowDelegate mWindowDelegate;

		void Initialize ()
		{
		}

		public new AircraftCharacteristicValidationWindow Window {
			get {
				return (AircraftCharacteristicValidationWindow)base.Window;
			}
		}
		
		/// <summary>
		/// Order matters here. InitCharacteristicValidator must run before the message and the page
		/// are built, since both read the arrays and flag it fills, and every step needs the
		/// outlets already connected.
		/// </summary>
		public override void AwakeFromNib ()
		{
			StartGCWorkaraund ();
			InitWindow ();
			InitValidationPage ();
			InitCharacteristicValidator ();
			InitPolicyDelegate ();
			InitValidationProblemMessage ();
			LoadCharacteristicsValidationProblemsList ();
		}

		/// <summary>
		/// Touches each outlet once a second from a pool thread until the window closes.
		/// While the loop runs, the controller and its outlets stay referenced and are
		/// not collected.
		/// </summary>
		void StartGCWorkaraund ()
		{
			ThreadPool.QueueUserWorkItem (v => {
				while (!mGCWorkaroundStopped) {
					Thread.Sleep (1000);
					mValidationProblemMessage.ToString ();
					wvValidationProblemsList.ToString ();
					mFixButton.ToString ();
				}
			});
		}

		void InitWindow ()
		{
			this.Window.Title = "Characteristic validation problem";
			this.Window.BackgroundColor = NSColor.White;
			mWindowDelegate = new WindowDelegate (this);
			this.Window.Delegate = mWindowDelegate;
		}

		void InitValidationPage ()
		{
			mCharacteristicsValidationProblemsListFileName = "characteristicProblemsListPage.html";
			mApplicationData = TinyIoC.TinyIoCContainer.Current.Resolve<ApplicationData> ();
		}

		void InitCharacteristicValidator ()
		{
			mAircraftCharacteristicValidator = AircraftCharacteristicValidator.Instance;
			mMatchedRules = mAircraftCharacteristicValidator.Validate (mListOfFieldNames.ToArray ());
			// Example: if Validate returns [3, 7] and only rule 7 is fixable, the flags are
			// [false, true], so the flag below is true and the Fix button is shown.
			mRulesShouldBeFixed = mMatchedRules.Select (ruleIndex => mAircraftCharacteristicValidator.RuleIsFixableForIndex (ruleIndex)).ToArray ();
			mAreThereAnyFixableRulesMatched = mRulesShouldBeFixed.Any (p => p);
			mFixButton.Hidden = (mAreThereAnyFixableRulesMatched ? false : true);
		}

		void InitPolicyDelegate ()
		{
			mCharacteristicValidationProblemsListPolicyDelegate = new CharacteristicValidationProblemsListPolicyDelegate (this);
			wvValidationProblemsList.PolicyDelegate = mCharacteristicValidationProblemsListPolicyDelegate;
		}

		void InitValidationProblemMessage ()
		{
			string text = "It seems that this aircraft possibly has inconsistent or incomplete characteristics. Fixing these will help your logbook run more smoothly.";
			if (mAreThereAnyFixableRulesMatched) {
				text = text + " Some of the issues can be fixed automatically. Please select theissues to fix and then click 'Fix' at the bottom.";
			}
			mValidationProblemMessage.StringValue = text;
		}

		void LoadCharacteristicsValidationProblemsList ()
		{
			// Regenerates the whole page from the current arrays and overwrites the same temp file
			// before reloading it. Each toggle runs through this method again.
			string strHtml = CharacteristicValidationProblemsListGenerator.GetCharacteristicsValidationProblemsList (mMatchedRules, mRulesShouldBeFixed);
			WriteHtmlContent (HtmlGenerator.WrapBaseHtmlContent (strHtml));

			NSUrlRequest urlRequest = null;

			try {
				urlRequest = NSUrlRequest.FromUrl (NSUrl.FromFilename (mApplicationData.TemporaryRootFolder + "/" + mCharacteristicsValidationProblemsListFileName));

			} catch (Exception) {
				// If building the file URL throws, a null request is passed to LoadRequest.
				urlRequest = null;
			}
			wvValidationProblemsList.MainFrame.LoadRequest (urlRequest);
		}

		void WriteHtmlContent (string pContent)
		{ 
			System.IO.File.WriteAllText (mApplicationData.TemporaryRootFolder + "/" + mCharacteristicsValidationProblemsListFileName, pContent, System.Text.Encoding.UTF8);
		}

		/// <summary>
		/// Returns the rule indexes, not the positions. Example: matched [3, 7, 9] with flags
		/// [true, false, true] gives [3, 9].
		/// </summary>
		public int[] GetRuleIndexesToBeFixed ()
		{
			List<int> listOfRuleIndexesToBeFixed = new List<int> ();

			for (int i = 0; i < mMatchedRules.Length; i++) {
				if (mRulesShouldBeFixed [i]) {
					listOfRuleIndexesToBeFixed.Add (mMatchedRules [i]);
				}
			}

			return listOfRuleIndexesToBeFixed.ToArray ();
		}

		public void DoFix ()
		{
			int[] ruleIndexesToBeFixed = GetRuleIndexesToBeFixed ();

			// When nothing is selected, a warning sheet is shown and the window stays open.
			if (ruleIndexesToBeFixed.Length == 0) {
				NSAlert alert = new NSAlert ();
				alert.MessageText = "No problem to fix has been chosen";
				alert.AddButton ("Close");
				alert.AlertStyle = NSAlertStyle.Warning;
				alert.BeginSheet (this.Window);
			} else {
				// The receiver is optional. In both cases the window then closes, which runs
				// WindowDelegate.WillClose.
				var updatedAircraftCharacteristics = AircraftCharacteristicValidator.Instance.Fix (mListOfFieldNames, ruleIndexesToBeFixed);

				if (mAircraftCharacteristicValidationUpdatedReceiver != null) {
					mAircraftCharacteristicValidationUpdatedReceiver.AircraftCharacteristicValidationUpdated (updatedAircraftCharacteristics);
				}

				this.Close ();
			}
		}

		[Action ("FixButtonClicked:")]
		void FixButtonClicked (NSObject sender)
		{
			this.DoFix ();
		}

		public class CharacteristicValidationProblemsListPolicyDelegate : WebPolicyDelegate {
			AircraftCharacteristicValidationWindowController mAircraftCharacteristicValidationWindowController;

			public CharacteristicValidationProblemsListPolicyDelegate (AircraftCharacteristicValidationWindowController pAircraftCharacteristicValidationWindowController)
			{
				mAircraftCharacteristicValidationWindowController = pAircraftCharacteristicValidationWindowController;
			}

			/// <summary>
			/// Any navigation whose query is non-empty counts as a row click. POSITION is a
			/// position in mRulesShouldBeFixed, not a rule index, so POSITION=1 flips the second
			/// flag and rebuilds the page. The navigation is then always allowed.
			/// </summary>
			public override void DecidePolicyForNavigation (WebView webView, NSDictionary actionInformation, NSUrlRequest request, WebFrame frame, NSObject decisionToken)
			{

				Dictionary<string, string> parametersDictionary = HtmlUtilities.GetDictionaryForUrlQuery (request.Url.Query);

				if (parametersDictionary.Count != 0) {
					if (mAircraftCharacteristicValidationWindowController.mRulesShouldBeFixed [int.Parse (parametersDictionary ["POSITION"])]) {
						mAircraftCharacteristicValidationWindowController.mRulesShouldBeFixed [int.Parse (parametersDictionary ["POSITION"])] = false;
					} else {
						mAircraftCharacteristicValidationWindowController.mRulesShouldBeFixed [int.Parse (parametersDictionary ["POSITION"])] = true;
					}

					mAircraftCharacteristicValidationWindowController.LoadCharacteristicsValidationProblemsList ();
				}

				DecisionUse (decisionToken);
			}

			/// <summary>
			/// Sends the Objective-C "use" message to WebKit's decision token so the navigation
			/// goes ahead. A null token throws.
			/// </summary>
			public void DecisionUse (NSObject decisionToken)
			{
				if (decisionToken == null)
					throw new ArgumentNullException ("token");

				Messaging.void_objc_msgSend (decisionToken.Handle, Selector.GetHandle ("use"));
			}
		}

		public class WindowDelegate : NSWindowDelegate {
			AircraftCharacteristicValidationWindowController mAircraftCharacteristicValidationWindowController;

			public WindowDelegate (AircraftCharacteristicValidationWindowController pAircraftCharacteristicValidationWindowController)
			{
				mAircraftCharacteristicValidationWindowController = pAircraftCharacteristicValidationWindowController;
			}

			/// <summary>
			/// Sets the stop flag so the keep-alive loop ends within about a second, then stops the
			/// modal run. If AppDelegate holds stacked modal windows, it pops the top one, hides
			/// this window and starts a modal session for the popped one.
			/// </summary>
			public override void WillClose (NSNotification notification)
			{
				mAircraftCharacteristicValidationWindowController.mGCWorkaroundStopped = true;
				NSApplication.SharedApplication.StopModal ();

				if (AppDelegate.SharedDelegate.ModalWindows.Count > 0) {
					NSWindow modalWindow = AppDelegate.SharedDelegate.ModalWindows.Pop ();

					mAircraftCharacteristicValidationWindowController.Window.OrderOut (this);

					WindowHelper.RunModalSessionForWindow (modalWindow);
				}
			}
		}
	}
}
