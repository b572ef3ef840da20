/*
 * Shows a list of people as generated HTML in a WebView, written to a temporary file and then
 * loaded from disk. The search field, sort popup and include-inactive checkbox each clear the
 * cached filtered entries and regenerate the page. Clicks on links in the page go through the
 * policy delegate, which reads PERSONID and ACTION from the link's query string to edit, delete
 * after a confirmation sheet, open the logbook filtered to that person, or report a selection
 * back. AwakeFromNib sets up the controls, the file name and the application data before the first
 * load, because LoadPeopleList depends on all of them.
 */
using System;
using System.Collections.Generic;
using System.Threading;

using MonoMac.Foundation;
using MonoMac.AppKit;
using MonoMac.WebKit;

using Dallatix.Core;
using Dallatix.Core.Ralrevia;
using Dallatix.Core.Ralrevia.Filter;
using Dallatix.Core.DataModels;
using Dallatix.Core.DataModels.NavigationElementsList;

namespace Dallatix
{
	/// <summary>
	/// Register exposes the class to Objective-C under this name so the XIB can create it.
	/// </summary>
	[Register("PeopleListViewController")]
	public class PeopleListViewController:ViewController,IPersonUpdatedReceiver
	{
		/// <summary>
		/// Empty until InitPeopleListPage sets it; WriteHtmlContent and LoadPeopleList both append
		/// it to the temporary root folder, so they must agree on the same path.
		/// </summary>
		string mPeopleListFileName="";
		private ApplicationData mApplicationData;

		/// <summary>
		/// Set by the policy delegate from the clicked link's PERSONID and read later by
		/// deleteDidEnd, because the alert sheet is started with no context info.
		/// </summary>
		private int mCurrentPersonId;

		/// <summary>
		/// Passed to the HTML generator, and makes the edit and help actions push this view's
		/// window onto ModalWindows first.
		/// </summary>
		private bool mInSelectMode;

		public IPersonSelectedReceiver PersonSelectedReceiver
		{
			set
			{
				mPersonSelectedReceiver=value;
				// A null receiver turns select mode off; any non-null receiver turns it on.
				mInSelectMode= mPersonSelectedReceiver == null? false : true;
			}
		}
		private IPersonSelectedReceiver mPersonSelectedReceiver;
		#region Constructors

		// Called when created from unmanaged code
		public PeopleListViewController (IntPtr handle) : base (handle)
		{
			Initialize ();
		}
		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public PeopleListViewController (NSCoder coder) : base (coder)
		{
			Initialize ();
		}
		// Call to load from the XIB/NIB file
		public PeopleListViewController () : base ("PeopleListView", NSBundle.MainBundle)
		{
			Initialize ();
		}
		//strongly typed view accessor
		public new PeopleListView View {
			get {
				return (PeopleListView)base.View;
			}
		}

		// Shared initialization code
		void Initialize ()
		{
		}
		#endregion
		[Action("AddNewPersonButtonClicked:")]
		void AddNewPersonButtonClicked (NSObject sender)
		{
			// Opens the editor with id 0 after a 100 ms pause on a pool thread, then switches back
			// to the main thread, where AppKit window work must run.
			ThreadPool.QueueUserWorkItem ((o) => 
			{
				Thread.Sleep (100);
				InvokeOnMainThread (delegate 
				{
					EditSingleRecord(0);

				});
			});
		}

		#region filering

		/// <summary>
		/// Delegate for the search field; each change stores the text and regenerates the list
		/// straight away.
		/// </summary>
		public class SearchDelegate : NSTextFieldDelegate
		{
			private readonly PeopleListViewController mPeopleListViewController;

			public SearchDelegate(PeopleListViewController pPeopleListViewController)
			{
				mPeopleListViewController=pPeopleListViewController;
			}

			public override void Changed(NSNotification notification)
			{
				var sf = (NSSearchField)notification.Object;
				mPeopleListViewController.SearchString=sf.StringValue;
				mPeopleListViewController.LoadPeopleList();
			}
		}

		string mSearchString;
		string SearchString
		{
			set
			{
				// Null becomes an empty string, and clearing mFilteredElements makes the next
				// FilteredElements read search again.
				mSearchString=value ?? string.Empty;
				mFilteredElements=null;
			}
		}
		private Person.ListEntry[] mFilteredElements;
		private Person.ListEntry[] FilteredElements
		{
			get
			{
				// A null field marks the cache as stale. The search uses the current text, the
				// popup index cast to OrderVariation, and the include-inactive setting, so every
				// handler that changes one of these sets the field back to null.
				if (mFilteredElements == null)
				{
					mFilteredElements=Person.ListEntry.Search(mSearchString ?? string.Empty,(Person.OrderVariation)pbOrder.IndexOfSelectedItem, Setting.PERSONLISTINCLUDEINACTIVE);
				}
				return mFilteredElements;
			}
		}
		#endregion



		#region initialization
		public override void AwakeFromNib()
		{
			// InitPeopleListPage must run before LoadPeopleList so the file name and
			// mApplicationData are set. InitViewControls must also run first so that pbOrder
			// already holds the saved sort index that FilteredElements reads.
			SetFrameBounds ();
			InitViewControls ();
			InitPeopleListPage ();
			InitPolicyDelegate ();
			LoadPeopleList ();
		}

		void InitPeopleListPage ()
		{
			mPeopleListFileName="peopleListPage.html";

			mApplicationData = TinyIoC.TinyIoCContainer.Current.Resolve<ApplicationData> ();
		}

		private void SetFrameBounds()
		{
			View.Frame = AppDelegate.SharedDelegate.MainView.Bounds;
		}

		private HelpWindowController mHelpWindowController;
		private SearchDelegate mSearchDelegate;

		private void InitPolicyDelegate()
		{
			mPeopleListPolicyDelegate = new PeopleListPolicyDelegate(this);
			wvPeopleList.PolicyDelegate=mPeopleListPolicyDelegate;
		}

		private void InitViewControls ()
		{
			mSearchDelegate=new SearchDelegate(this);
			searchField.Delegate=mSearchDelegate;

			mHeaderImage.Image = ResourceHelper.PeopleListHeader;

			// Restores the saved sort index stored under the key "PERSON"; the handler below
			// writes it back on every change.
			pbOrder.SelectItem (Setting.DefaultSortVariation["PERSON"]);
			pbOrder.Activated += (object sender, EventArgs e) =>
			{
				NSPopUpButton i=(NSPopUpButton) sender;
				Setting.DefaultSortVariation["PERSON"]=i.IndexOfSelectedItem;

				mFilteredElements=null;
				LoadPeopleList ();
			};

			cbIncludeInactive.State=Setting.PERSONLISTINCLUDEINACTIVE ? NSCellStateValue.On : NSCellStateValue.Off;
			cbIncludeInactive.Activated += (object sender, EventArgs e) =>
			{
				Setting.PERSONLISTINCLUDEINACTIVE=cbIncludeInactive.State == NSCellStateValue.On ? true : false;

				mFilteredElements=null;
				LoadPeopleList ();
			};

			// The help button is hidden when no help text exists for this list.
			mHelpButton.Hidden = RalreviaHelper.TextConstants.HELP_PERSONLIST_HTML == string.Empty;
			mHelpButton.Activated += (e, i) => 
			{
				mHelpWindowController = new HelpWindowController ();
				mHelpWindowController.HelpCaption = "People List";
				mHelpWindowController.HelpText = RalreviaHelper.TextConstants.HELP_PERSONLIST_HTML;
				mHelpWindowController.Window.Center ();

				WindowHelper.RunModalSessionForWindow (mHelpWindowController.Window);
			};
		}

		#endregion

		private void LoadPeopleList ()
		{
			// The page is built from the cached entries and written to disk, and the WebView loads
			// that file rather than being given the HTML string.
			var mContent = PeopleListGenerator.GetPeopleList (FilteredElements,mInSelectMode);
			WriteHtmlContent (HtmlGenerator.WrapBaseHtmlContent (mContent));

			NSUrlRequest urlRequest = null;
			try
			{
				urlRequest = NSUrlRequest.FromUrl (NSUrl.FromFilename (mApplicationData.TemporaryRootFolder + "/" + mPeopleListFileName));
			}
			catch (Exception)
			{
				// If building the request throws, null is passed on to LoadRequest.
				urlRequest = null;
			}

			wvPeopleList.MainFrame.LoadRequest (urlRequest);
		}


		private void WriteHtmlContent (string pContent)
		{
			System.IO.File.WriteAllText (mApplicationData.TemporaryRootFolder + "/" + mPeopleListFileName, pContent, System.Text.Encoding.UTF8);
		}

		#region reaction

		/// <summary>
		/// Every navigation in the WebView passes through here; the generated links carry their
		/// command in the URL query.
		/// </summary>
		public class PeopleListPolicyDelegate : WebPolicyDelegate
		{
			private PeopleListViewController mPeopleListViewController;
			public PeopleListPolicyDelegate(PeopleListViewController pPeopleListViewController)
			{
				mPeopleListViewController = pPeopleListViewController;
			}

			public override void DecidePolicyForNavigation (WebView webView, NSDictionary actionInformation, NSUrlRequest request, WebFrame frame, NSObject decisionToken)
			{
				Dictionary<string,string> queryDictionary = HtmlUtilities.GetDictionaryForUrlQuery (request.Url.Query);
				// A navigation with no query is simply allowed. A link with a query is expected to
				// carry both PERSONID and ACTION.
				if (queryDictionary.Count > 0)
				{
					// Stored for deleteDidEnd, which runs only after the confirmation sheet
					// closes.
					mPeopleListViewController.mCurrentPersonId = int.Parse (queryDictionary ["PERSONID"]);

					if (queryDictionary ["ACTION"]
						.Equals ("EDIT"))
					{
						mPeopleListViewController.EditSingleRecord (int.Parse (queryDictionary ["PERSONID"]));
					} 
					else if (queryDictionary ["ACTION"]
						.Equals ("DELETE"))
					{
						mPeopleListViewController.ShowAlertNotification ("Are you sure you want to delete this person", "Delete", "Cancel",
																		 int.Parse (queryDictionary ["PERSONID"]));
					} 
					else if (queryDictionary ["ACTION"]
						.Equals ("SEELIST"))
					{
						// Replaces this view with a FlightsViewController in the main view, after
						// pointing the logbook filter at the chosen person.
						mPeopleListViewController.View.RemoveFromSuperview ();

						var person = Person.ListEntry.GetById (int.Parse (queryDictionary ["PERSONID"]));
						AppDelegate.SharedDelegate.LogbookFilter.CreateFilter(person);

						var vc= new FlightsViewController();
						vc.MainView=AppDelegate.SharedDelegate.MainView;
						vc.IsReloadLogbook=true;
						AppDelegate.SharedDelegate.MainView.AddSubview(vc.View);
						vc.ReloadLogbook();
					}
					else if (queryDictionary ["ACTION"]
						.Equals ("SELECTED"))
					{
						// Reports the chosen id to the receiver, closes the hosting window and
						// ends the modal session.
						mPeopleListViewController.mPersonSelectedReceiver.PersonSelected(int.Parse (queryDictionary ["PERSONID"]));

						mPeopleListViewController.ParentView.Window.PerformClose (mPeopleListViewController);
						NSApplication.SharedApplication.StopModal ();
					}
				}
				// Every navigation, including the handled commands, is allowed to continue.
				DecisionUse (decisionToken);
			}

			public void DecisionUse (NSObject decisionToken)
			{
				if (decisionToken == null)
				{
					throw new ArgumentNullException ("token");
				}

				// Sends the Objective-C "use" message directly to the decision token's handle.
				MonoMac.ObjCRuntime.Messaging.void_objc_msgSend (decisionToken.Handle, MonoMac.ObjCRuntime.Selector.GetHandle ("use"));
			}
		}

		public void ShowAlertNotification (string pMessage, string pButton1, string pButton2, int pID)
		{
			var alert = new NSAlert ();
			alert.MessageText = pMessage;
			alert.AddButton (pButton1);
			alert.AddButton (pButton2);
			alert.AlertStyle = NSAlertStyle.Informational;

			var place = AppDelegate.SharedDelegate.MainView.Window;
			// The sheet calls deleteDidEnd on this controller through this selector. Because
			// contextInfo is zero, the id comes from mCurrentPersonId instead.
			string didEndSelector = "deleteDidEnd:returnCode:contextInfo:";
			alert.BeginSheet (place, this, new MonoMac.ObjCRuntime.Selector (didEndSelector), IntPtr.Zero);
		}

		[Export ("deleteDidEnd:returnCode:contextInfo:")]
		public void deleteDidEnd (MonoMac.AppKit.NSAlert alert, int returnCode, NSObject contextInfo)
		{
			// 1000 is AppKit's return code for the first added button, here "Delete". Any other
			// code, such as Cancel, does nothing.
			if (returnCode == 1000)
			{
				//delete button
				string msg=Person.DeletePersonWithId (mCurrentPersonId);
				// A non-empty message from DeletePersonWithId means failure. It is shown in a
				// second sheet after 500 ms, queued from a pool thread and run on the main thread.
				if (!string.IsNullOrEmpty(msg))
				{
					ThreadPool.QueueUserWorkItem ((o) =>
					                              {
						Thread.Sleep (500);
						InvokeOnMainThread (delegate
						                    {
							var alert2=new NSAlert()
							{
								MessageText		= "Failed to delete person:",
								InformativeText	= msg
							};
							alert2.BeginSheet (View.Window);
						});
					});
				}

				// The list is refreshed after Delete whether or not the deletion succeeded.
				mFilteredElements=null;
				LoadPeopleList ();
			}
			//not do nothing in cancel button is pressed
		}

		[Action("IncludeInactiveHelpButtonClicked:")]
		void IncludeInactiveHelpButtonClicked (NSObject sender)
		{
			mHelpWindowController = new HelpWindowController ();
			mHelpWindowController.HelpCaption = "Inactive Person Records";
			mHelpWindowController.HelpText = "If you mark a person record with 'Inactive' flag, it will not be displayed by default in various lists (but will be stored in the system anyway)";
			mHelpWindowController.Window.Center ();

			// In select mode, the list's own window is pushed onto ModalWindows before the help
			// session starts.
			if(mInSelectMode)
			{
				AppDelegate.SharedDelegate.ModalWindows.Push(View.Window);
			}
			WindowHelper.RunModalSessionForWindow (mHelpWindowController.Window);
		}


		/// <summary>
		/// An id of 0 comes from the add button. The controller registers itself as
		/// PersonUpdatedReceiver, so a save calls back into PersonUpdated and refreshes the list.
		/// </summary>
		private void EditSingleRecord (int personID)
		{
			mPersonWindowController = new PersonWindowController ();
			mPersonWindowController.PersonId = personID;
			mPersonWindowController.PersonUpdatedReceiver = this;
			mPersonWindowController.Window.Center ();
			mPersonWindowController.Window.MakeKeyAndOrderFront (this);

			if(mInSelectMode)
			{
				AppDelegate.SharedDelegate.ModalWindows.Push(View.Window);
			}
			WindowHelper.RunModalSessionForWindow (mPersonWindowController.Window);
		}

		#endregion

		#region protocol implementations
		/// <summary>
		/// The id is ignored; any update clears the cache and regenerates the whole page.
		/// </summary>
		public void PersonUpdated (int pPersonId)
		{
			mFilteredElements = null;
			LoadPeopleList ();
		}

		private PeopleListPolicyDelegate mPeopleListPolicyDelegate;
		private PersonWindowController mPersonWindowController;
		#endregion

		#region outlets
		[Outlet]
		MonoMac.AppKit.NSButton mHelpButton { get; set; }

		[Outlet]
		MonoMac.AppKit.NSImageView mHeaderImage { get; set; }

		[Outlet]
		MonoMac.WebKit.WebView wvPeopleList { get; set; }

		[Outlet]
		MonoMac.AppKit.NSSearchField searchField { get; set; }

		[Outlet]
		MonoMac.AppKit.NSButton cbIncludeInactive { get; set; }

		[Outlet]
		MonoMac.AppKit.NSPopUpButton pbOrder { get; set; }

		/// <summary>
		/// Each outlet is disposed and set to null; the null checks mean a second call does
		/// nothing.
		/// </summary>
		void ReleaseDesignerOutlets ()
		{
			if (mHelpButton != null) {
				mHelpButton.Dispose ();
				mHelpButton = null;
			}

			if (mHeaderImage != null) {
				mHeaderImage.Dispose ();
				mHeaderImage = null;
			}

			if (wvPeopleList != null) {
				wvPeopleList.Dispose ();
				wvPeopleList = null;
			}

			if (searchField != null) {
				searchField.Dispose ();
				searchField = null;
			}

			if (cbIncludeInactive != null) {
				cbIncludeInactive.Dispose ();
				cbIncludeInactive = null;
			}

			if (pbOrder != null) {
				pbOrder.Dispose ();
				pbOrder = null;
			}
		}
		#endregion
	}
}
