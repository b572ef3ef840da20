using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using MonoMac.AppKit;
using MonoMac.Foundation;
using MonoMac.WebKit;
using Dallatix.Core;
using Dallatix.Core.DataModels;
using Dallatix.Core.DataModels.Ralrevia;
using Vici.CoolStorage;

namespace Dallatix
{
	/// <summary>
	/// Main view controller for aircraft action
	/// </summary>
	public partial class AircraftActionViewController : NSViewController, IAircraftTypeSelectedReceiver
	{
		#region Attributes
		/// <summary>
		/// Aircraft action file name
		/// </summary>
		string mAircraftActionFileName;

		/// <summary>
		/// Application data
		/// </summary>
		ApplicationData mApplicationData;

		/// <summary>
		/// Aircraft action that should be performed
		/// </summary>
		Core.DataModels.Aircraft.Action mSelectedAction;

		/// <summary>
		/// Array of all selected aircraft
		/// </summary>
		int[] mArrayOfSelectedAircraft;

		/// <summary>
		/// Aircraft delete dictionary
		/// </summary>
		Dictionary<int, bool> mAircraftDeleteDictionary;

		/// <summary>
		/// Progress window controller
		/// </summary>
		ProgressWindowController mProgressWindowController;

		/// <summary>
		/// Selected aircraft id for merge
		/// </summary>
		int mSelectedAircraftId;

		/// <summary>
		/// Aircraft type list view controller
		/// </summary>
		AircraftTypeListViewController mAircraftTypeListViewController;

		/// <summary>
		/// Selected aircraft type
		/// </summary>
		AircraftType mSelectedAircraftType;

		/// <summary>
		/// Indicates if characteristics should be updated
		/// </summary>
		bool mUpdateCharacteristics;

		/// <summary>
		/// Aircraft prefix
		/// </summary>
		string mAircraftPrefix;

		/// <summary>
		/// Indicates if airlines should be updated
		/// </summary>
		bool mUpdateAirlines;

		/// <summary>
		/// Selected airline
		/// </summary>
		string mSelectedAirline;

		/// <summary>
		/// Aircraft action policy delegate
		/// </summary>
		AircraftActionPolicyDelegate mAircraftActionPolicyDelegate;
		
		/// <summary>
		/// The last aircraft type selected tag
		/// </summary>
		int lastAircraftTypeSelectedTag;
		#endregion


		#region Constructors
		public AircraftActionViewController (IntPtr handle) : base (handle)
		{
			Initialize ();
		}

		[Export ("initWithCoder:")]
		public AircraftActionViewController (NSCoder coder) : base (coder)
		{
			Initialize ();
		}

		public AircraftActionViewController () : base ("AircraftActionView", NSBundle.MainBundle)
		{
			Initialize ();
		}
		#endregion


		#region Properties
		/// <summary>
		/// Selected action
		/// </summary>
		public Core.DataModels.Aircraft.Action SelectedAction
		{
			set { mSelectedAction = value; }
		}

		/// <summary>
		/// Array of selected aircraft
		/// </summary>
		public int[] ArrayOfSelectedAircraft
		{
			set { mArrayOfSelectedAircraft = value; }
		}
		#endregion


		#region Methods
		void Initialize ()
		{
		}

		/// <summary>
		/// New strongly typed view property
		/// </summary>
		public new AircraftActionView View {
			get { return (AircraftActionView) base.View; }
		}

		/// <summary>
		/// Called when loaded from xib
		/// </summary>
		public override void AwakeFromNib ()
		{
			mAircraftActionFileName = "aircraftActionPage.html";
			// Resolved from the shared container, so TemporaryRootFolder is the same folder the
			// page file is written to and read back from.
			mApplicationData = TinyIoC.TinyIoCContainer.Current.Resolve<ApplicationData>();
			mAircraftDeleteDictionary = new Dictionary<int, bool>();
			// -1 means no aircraft has been picked through the Changed: script call; CONTINUEMERGE
			// does nothing until it changes.
			mSelectedAircraftId = -1;
			// Both flags start true, so the assign steps update characteristics and airlines
			// unless the page sends a FALSE value.
			mUpdateCharacteristics = true;
			mAircraftPrefix = string.Empty;
			mUpdateAirlines = true;
			mProgressWindowController = new ProgressWindowController();
			// The policy delegate must be attached before the first page loads, or the first
			// navigation would bypass the action handling.
			SetFrameBounds();
			InitPolicyDelegate();
			LoadAirportAction();
		}

		/// <summary>
		/// Set frame bounds
		/// </summary>
		void SetFrameBounds()
		{
			View.Frame = AppDelegate.SharedDelegate.MainView.Bounds;
		}

		/// <summary>
		/// Init policy delegate
		/// </summary>
		void InitPolicyDelegate()
		{
			mAircraftActionPolicyDelegate = new AircraftActionPolicyDelegate(this);
			mAircraftActionWebView.PolicyDelegate = mAircraftActionPolicyDelegate;
		}

		/// <summary>
		/// Form delete dictionary
		/// </summary>
		void FormAircraftDeleteDictionary()
		{
			// Builds the per-aircraft map used by the delete page, where true means CanDelete
			// returned no blocking message. Add throws on a duplicate id, so the selected array
			// must not repeat an id and this must run only once per controller.
			foreach (int aircraftId in mArrayOfSelectedAircraft)
			{
				string deleteNotPossibleInfo = Dallatix.Core.DataModels.Aircraft.CanDelete(aircraftId);
				this.mAircraftDeleteDictionary.Add(aircraftId, string.IsNullOrEmpty(deleteNotPossibleInfo));
			}
		}

		/// <summary>
		/// Refresh current action
		/// </summary>
		void LoadAirportAction()
		{
			string currentPageText = string.Empty;

			// SelectedAction and ArrayOfSelectedAircraft must be set before the view loads,
			// because this runs from AwakeFromNib. An action with no case here loads a page with
			// empty content.
			switch (this.mSelectedAction)
			{
			case Core.DataModels.Aircraft.Action.Delete:
				this.FormAircraftDeleteDictionary();
				currentPageText = AircraftActionGenerator.GetActionDeletePage(this.mAircraftDeleteDictionary);
				break;
			case Core.DataModels.Aircraft.Action.AssignAircraftType:
				currentPageText = AircraftActionGenerator.GetActionAssignAircraftTypePage(this.mArrayOfSelectedAircraft);
				break;
			case Core.DataModels.Aircraft.Action.AssignAirline:
				currentPageText = AircraftActionGenerator.GetActionAssignAirlinePage(this.mArrayOfSelectedAircraft);
				break;
			case Core.DataModels.Aircraft.Action.AddRegistrationPrefix:
				currentPageText = AircraftActionGenerator.GetActionAddRegistrationPrefixPage(this.mArrayOfSelectedAircraft);
				break;
			case Core.DataModels.Aircraft.Action.RemoveRegistrationPrefix:
				currentPageText = AircraftActionGenerator.GetActionRemoveRegistrationPrefixPage(this.mArrayOfSelectedAircraft);
				break;
			case Core.DataModels.Aircraft.Action.CapitalizeRegistration:
				currentPageText = AircraftActionGenerator.GetActionCapitalizeRegistrationsPage(this.mArrayOfSelectedAircraft);
				break;
			default:
				break;
			}
			
			this.LoadAircraftActionPage(HtmlGenerator.WrapBaseHtmlContent(currentPageText));
		}

		/// <summary>
		/// Load aircraft action page
		/// </summary>
		void LoadAircraftActionPage(string pPageText)
		{
			// The page is written to a temporary file and loaded by file URL rather than passed as
			// a string, so each new step overwrites the same file.
			this.WriteHtmlContent(pPageText);
			NSUrlRequest request = null;
			
			try
			{
				request = NSUrlRequest.FromUrl(NSUrl.FromFilename(mApplicationData.TemporaryRootFolder + "/" + this.mAircraftActionFileName));
			}
			catch (Exception)
			{
				// A failed URL build leaves the request null and the load is still attempted.
				request = null;
			}
			
			// Exposes this controller to page script under the given key, so the page can call the
			// exported Changed: method.
			this.mAircraftActionWebView.WindowScriptObject.SetValueForKey(this, new NSString("AirportActionViewController"));
			this.mAircraftActionWebView.MainFrame.LoadRequest(request);
		}

		/// <summary>
		/// Writes current web content
		/// </summary>
		void WriteHtmlContent(string pContent)
		{
			//Write current document
			File.WriteAllText(this.mApplicationData.TemporaryRootFolder + "/" + this.mAircraftActionFileName, pContent, Encoding.UTF8);
		}
		
		/// <summary>
		/// Return to aircraft list
		/// </summary>
		void ReturnToList()
		{
			// The new list controller is made current before the old subviews are removed, so its
			// view is the only one left in the main view.
			AppDelegate.SharedDelegate.MWindowController.CurrentViewController = new AircraftListViewController();
			
			(AppDelegate.SharedDelegate.MWindowController.CurrentViewController as AircraftListViewController).MainView = AppDelegate.SharedDelegate.MainView;
			foreach (NSView view in AppDelegate.SharedDelegate.MainView.Subviews)
			{
				view.RemoveFromSuperview();
			}
			
			AppDelegate.SharedDelegate.MainView.AddSubview(AppDelegate.SharedDelegate.MWindowController.CurrentViewController.View);
		}

		/// <summary>
		/// Shows the notification.
		/// </summary>
		void ShowNotification(string pMessage)
		{
			NSAlert notificationAlert = new NSAlert();
			notificationAlert.MessageText = string.Empty;
			notificationAlert.InformativeText = pMessage;
			// The only button both returns to the list and closes the sheet, so every completed
			// bulk action ends on the aircraft list.
			notificationAlert.AddButton("Return to aircraft list").Activated += delegate(object sender, EventArgs e)
			{
				this.ReturnToList();
				NSApplication.SharedApplication.EndSheet(notificationAlert.Window);
				notificationAlert.Window.OrderOut(null);
			};
			notificationAlert.AlertStyle = NSAlertStyle.Informational;
			notificationAlert.BeginSheet(AppDelegate.SharedDelegate.MWindowController.Window);
		}
		
		/// <summary>
		/// Show select aircraft type window
		/// </summary>
		void ShowSelectAircraftTypeWindow()
		{
			this.mAircraftTypeListViewController = new AircraftTypeListViewController();
			// The type list is told to close itself after a pick; the choice comes back through
			// AircraftTypeSelected.
			this.mAircraftTypeListViewController.IsClosing = true;
			this.mAircraftTypeListViewController.AircraftTypeSelectedReceiver = this;
			
			WindowHelper.ShowSelectWindowWithView("Select aircraft type", this.mAircraftTypeListViewController);
		}
		#endregion


		#region Exported
		/// <summary>
		/// Used for excluding selectors in WebKit
		/// </summary>
		[Export ("isSelectorExcludedFromWebScript:")]
		public static bool IsSelectorExcludedFromWebScript(Selector aSelector)
		{
			// Only Changed: is callable from page script. Every other selector, including the bulk
			// actions, is hidden from it.
			if (aSelector.Name == "Changed:")
			{
				return false;
			}
			
			return true;
		}

		/// <summary>
		/// Stores the selected aircraft id.
		/// This method is invoked from javascript
		/// </summary>
		[Export ("Changed:")]
		public void Changed(int pAircraftId)
		{
			this.mSelectedAircraftId = pAircraftId;
		}
		#endregion

		
		#region IAircraftTypeSelectedReceiver implementation
		/// <summary>
		/// Aircraft type selected callback
		/// </summary>
		public void AircraftTypeSelected(int pAircraftTypeId, bool pIsMasterType)
		{
			// Ids of zero or below are ignored, so the previous type selection stays in place.
			if (pAircraftTypeId > 0)
			{
				if (pIsMasterType)
				{
					// A master type is copied into a local aircraft type and saved before use, so
					// the assign step always refers to a local type id.
					MasterAircraftType masterAircraftType = MasterAircraftType.ReadSafe(pAircraftTypeId);
					this.mSelectedAircraftType = masterAircraftType.ToAircraftType();
					
					this.mSelectedAircraftType.Save();
				}
				else
				{
					this.mSelectedAircraftType = AircraftType.ReadSafe(pAircraftTypeId);
				}
				
				string currentPageText = AircraftActionGenerator.GetActionAssignAircraftTypePage(this.mArrayOfSelectedAircraft, this.mSelectedAircraftType.ID);
				this.LoadAircraftActionPage(HtmlGenerator.WrapBaseHtmlContent(currentPageText));
			}
		}
		
		/// <summary>
		/// Set aircraft type selected tag
		/// </summary>
		public void SetAircraftTypeSelectedTag(int pTag)
		{
			this.lastAircraftTypeSelectedTag = pTag;
		}
		#endregion
	}
}
