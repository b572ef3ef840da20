/*
 * Shows an HTML page in a WebView for an action on a set of selected airports. Only the Delete
 * action builds a page here. AwakeFromNib resolves the shared ApplicationData, sizes the view,
 * installs the nested policy delegate and loads the page. To load it, a generated page is written
 * to a fixed file in the temporary folder and then read back by URL. Links the page follows are
 * caught by AirportActionPolicyDelegate, which acts on the query's ACTION value: return to the
 * list, delete every selected airport, or build a merge page once the page script has reported a
 * chosen airport through Changed:. SelectedAction and ArrayOfSelectedAirports are read in
 * AwakeFromNib, so they must be set before the nib loads.
 */
using System;
using MonoMac.Foundation;
using MonoMac.AppKit;
using Dallatix.Core;
using System.IO;
using Dallatix.Core.DataModels;
using System.Collections.Generic;
using MonoMac.WebKit;
using MonoMac.ObjCRuntime;
using System.Text;
using TinyIoC;

namespace Dallatix
{
    /// <summary>
    /// Registers the class with the Objective-C runtime under this name so the nib can create it.
    /// </summary>
    [Register ("AirportActionViewController")]
    public class AirportActionViewController : MonoMac.AppKit.NSViewController
    {
        /// <summary>
        /// Relative to ApplicationData.TemporaryRootFolder; the delete page and the merge page are
        /// both written to this one file, each overwriting the last.
        /// </summary>
        private string mAirportActionFileName;
        private ApplicationData mApplicationData;
        /// <summary>
        /// Write-only, and read once in LoadAirportAction; a value other than Delete writes no
        /// page, so the request loads whatever file already sits at that path.
        /// </summary>
        public Core.DataModels.Airport.Action SelectedAction { set { mSelectedAction = value; } }
        private Core.DataModels.Airport.Action mSelectedAction;
        /// <summary>
        /// Each id becomes a key in mAirportDeleteDictionary and is passed whole to the delete and
        /// merge calls in the policy delegate.
        /// </summary>
        public int[] ArrayOfSelectedAirports { set { mArrayOfSelectedAirports = value; } }
        private int[] mArrayOfSelectedAirports;
        /// <summary>
        /// Maps each selected airport id to true when Airport.CanDelete returns null or empty text
        /// for it, otherwise false.
        /// </summary>
        private Dictionary<int, bool> mAirportDeleteDictionary;
        /// <summary>
        /// -1 means no airport has been picked yet; Changed: sets it from page script, and the
        /// CONTINUE action does nothing until it is set.
        /// </summary>
        private int mSelectedAirportId;
        private ProgressWindowController mProgressWindowController;
        /// <summary>
        /// Kept in a field so the list controller created by ReturnToList stays referenced after
        /// this view is removed.
        /// </summary>
        private AirportsListViewController mAirportsListViewController;
        /// <summary>
        /// Held here so the delegate assigned to the WebView stays referenced for as long as this
        /// controller.
        /// </summary>
        private AirportActionViewController.AirportActionPolicyDelegate mAirportActionPolicyDelegate;
        
        #region Constructors
        
        // Called when created from unmanaged code
        public AirportActionViewController (IntPtr handle) : base (handle)
        {
            Initialize ();
        }
        
        // Called when created directly from a XIB file
        [Export ("initWithCoder:")]
        public AirportActionViewController (NSCoder coder) : base (coder)
        {
            Initialize ();
        }
        
        // Call to load from the XIB/NIB file
        public AirportActionViewController () : base ("AirportActionView", NSBundle.MainBundle)
        {
            Initialize ();
        }
        
        // Shared initialization code
        void Initialize ()
        {
        }
        
        #endregion

        //strongly typed view accessor
        public new AirportActionView View
        {
            get
            {
                // The cast expects the nib's root view to be an AirportActionView; any other view
                // class makes it throw InvalidCastException.
                return (AirportActionView)base.View;
            }
        }

        /// <summary>
        /// Order matters: the fields are set first because the later steps read them, and the
        /// policy delegate is installed before LoadAirportAction so every navigation, including the
        /// first file load, reaches DecidePolicyForNavigation.
        /// </summary>
        public override void AwakeFromNib()
        {
            this.mAirportActionFileName = "airportActionPage.html";
            this.mApplicationData = TinyIoCContainer.Current.Resolve<ApplicationData>();
            this.mAirportDeleteDictionary = new Dictionary<int, bool>();
            // Starts each load with no airport chosen, so CONTINUE is ignored until the page calls
            // Changed:.
            this.mSelectedAirportId = -1;
            this.mProgressWindowController = new ProgressWindowController();

            SetFrameBounds();
            InitPolicyDelegate();
            LoadAirportAction();
        }

        private void SetFrameBounds()
        {
            // The view takes the main view's bounds as its frame, filling the area it is later
            // added to.
            View.Frame = AppDelegate.SharedDelegate.MainView.Bounds;
        }

        private void InitPolicyDelegate()
        {
            this.mAirportActionPolicyDelegate = new AirportActionViewController.AirportActionPolicyDelegate(this);
            this.mAirportActionWebView.PolicyDelegate = this.mAirportActionPolicyDelegate;
        }

        private void FormAirportDeleteDictionary()
        {
            // A null array makes the foreach throw NullReferenceException, so the delete path
            // needs ArrayOfSelectedAirports set.
            foreach (int lAirportId in this.mArrayOfSelectedAirports)
            {
                string lCanDelete = Core.DataModels.Airport.CanDelete(lAirportId);
                // Dictionary.Add throws ArgumentException on a repeated key, so the same id twice
                // in the selection stops the page from being built.
                this.mAirportDeleteDictionary.Add(lAirportId, String.IsNullOrEmpty(lCanDelete));                                
            }
        }       

        private void LoadAirportAction()
        {
            Core.DataModels.Airport.Action lSelectedAction = this.mSelectedAction;

            switch (lSelectedAction)
            {
                case Core.DataModels.Airport.Action.Delete:
                    FormAirportDeleteDictionary();
                    // Example: selecting ids 4 and 9, where only 9 has a non-empty CanDelete
                    // result, gives the generator {4: true, 9: false}.
                    string lDeletePageText = AirportActionGenerator.GetActionDeletePage(this.mAirportDeleteDictionary);
                    // The wrapped page is written to the temporary file that the request built
                    // below points at.
                    WriteHtmlContent(HtmlGenerator.WrapBaseHtmlContent(lDeletePageText));
                    break;
                default:
                    break;
            }

            NSUrlRequest lActionUrlRequest = null;

            try
            {
                // If building the file URL throws, the request stays null and that null is what
                // LoadRequest receives.
                lActionUrlRequest = NSUrlRequest.FromUrl(NSUrl.FromFilename(this.mApplicationData.TemporaryRootFolder + "/" + this.mAirportActionFileName));
            }
            catch (Exception)
            {
                lActionUrlRequest = null;
            }

            //Go through the Webview and set the Windowscript object for our C# code
            this.mAirportActionWebView.WindowScriptObject.SetValueForKey(this, new NSString("AirportActionViewController"));
           
            // Loading the file itself carries no query, so the policy delegate lets it through
            // without acting on it.
            this.mAirportActionWebView.MainFrame.LoadRequest(lActionUrlRequest);           
        }

        private void WriteHtmlContent(string pContent)
        {
            // Overwrites the whole file as UTF-8 at the same path that the load requests read.
            File.WriteAllText(this.mApplicationData.TemporaryRootFolder + "/" + this.mAirportActionFileName, pContent, Encoding.UTF8);
        }

        /// <summary>
        /// Takes this view out of the main view and adds a newly created list view in its place;
        /// this controller is no longer shown afterwards.
        /// </summary>
        private void ReturnToList()
        {
            View.RemoveFromSuperview();
            this.mAirportsListViewController = new AirportsListViewController();
            AppDelegate.SharedDelegate.MainView.AddSubview(this.mAirportsListViewController.View);
        }

        private void ShowNotification(string pMessage)
        {
            NSAlert notificationAlert = new NSAlert();
            notificationAlert.MessageText = String.Empty;
            notificationAlert.InformativeText = pMessage;
            
            // The single button first swaps back to the airport list, then ends the sheet and
            // hides the alert window.
            notificationAlert.AddButton("Return to airport list").Activated += delegate(object sender, EventArgs e)
            {
                ReturnToList();
                NSApplication.SharedApplication.EndSheet(notificationAlert.Window);
                notificationAlert.Window.OrderOut(null);
            };
            
            notificationAlert.AlertStyle = NSAlertStyle.Informational;
            // The sheet attaches to the window of AppDelegate.SharedDelegate.MWindowController,
            // the main window set up in SubscriptionStatusViewController.ShowFlightsScreen.
            notificationAlert.BeginSheet(AppDelegate.SharedDelegate.MWindowController.Window);
        }

        /// <summary>
        /// WebKit asks this class which selectors page script may call; every selector except
        /// "Changed:" is excluded, so Changed: is the only method the page can reach.
        /// </summary>
        [Export ("isSelectorExcludedFromWebScript:")]
        static public bool IsSelectorExcludedFromWebScript (MonoMac.ObjCRuntime.Selector aSelector)
        {
            if (aSelector.Name == "Changed:") {
                return false;
            }
            return true;
        }

        [Export("Changed:")]
        public void Changed(int pAirportId)
        {
            this.mSelectedAirportId = pAirportId;
        }

        [Outlet]
        private WebView mAirportActionWebView { get; set; }

        /// <summary>
        /// Disposes the WebView outlet and nulls it; the null check keeps a second call harmless.
        /// </summary>
        private void ReleaseDesignerOutlets()
        {
            if (this.mAirportActionWebView != null)
            {
                this.mAirportActionWebView.Dispose();
                this.mAirportActionWebView = null;
            }
        }

        /// <summary>
        /// Sees every navigation the controller's WebView makes and turns links that carry a query
        /// string into controller actions.
        /// </summary>
        public class AirportActionPolicyDelegate : WebPolicyDelegate
        {
            private AirportActionViewController mAirportActionViewController;

            public AirportActionPolicyDelegate(AirportActionViewController pAirportActionViewController)
            {
                this.mAirportActionViewController = pAirportActionViewController;
            }

            public override void DecidePolicyForNavigation(WebView webView, NSDictionary actionInformation, NSUrlRequest request, WebFrame frame, NSObject decisionToken)
            {
                Dictionary<string, string> lQueryValues = HtmlUtilities.GetDictionaryForUrlQuery(request.Url.Query);

                // Navigations with no query, such as loading the page file, skip every action and
                // are only let through below.
                if (lQueryValues.Count != 0)
                {
                    // Any query is expected to carry an ACTION key; the dictionary indexer throws
                    // KeyNotFoundException when it is absent.
                    if (lQueryValues["ACTION"].Equals("RETURNTOLIST"))
                    {
                        this.mAirportActionViewController.ReturnToList();
                    }
                    else if (lQueryValues["ACTION"].Equals("DELETE"))
                    {
                        // The progress sheet stays up while the delete call runs on this same
                        // thread, and is ended and hidden right after it returns.
                        NSApplication.SharedApplication.BeginSheet(mAirportActionViewController.mProgressWindowController.Window, mAirportActionViewController.View.Window);                        
                        Core.DataModels.Airport.DeleteAirportsByIdArray(this.mAirportActionViewController.mArrayOfSelectedAirports);
                        NSApplication.SharedApplication.EndSheet(mAirportActionViewController.mProgressWindowController.Window);                            
                        mAirportActionViewController.mProgressWindowController.Window.OrderOut(this);
                        // The alert's only button returns to the list, so after a delete the user
                        // always leaves this view.
                        this.mAirportActionViewController.ShowNotification("The selected airport(s) have been successfully deleted from your logbook.");
                    }
                    else if (lQueryValues["ACTION"].Equals("CONTINUE"))
                    {
                        // With mSelectedAirportId still -1 the click does nothing here and the
                        // navigation is simply allowed.
                        if (this.mAirportActionViewController.mSelectedAirportId != -1)  // valid corrected airport_id is required
                        {
                            // The merge page is built from all selected ids plus the chosen id,
                            // then written over the same temporary file and reloaded the same way
                            // as the first page.
                            string lMergePageText = AirportActionGenerator.GetActionMergePage(this.mAirportActionViewController.mArrayOfSelectedAirports, this.mAirportActionViewController.mSelectedAirportId);
                            this.mAirportActionViewController.WriteHtmlContent(HtmlGenerator.WrapBaseHtmlContent(lMergePageText));

                            NSUrlRequest lActionUrlRequest = null;

                            try
                            {
                                lActionUrlRequest = NSUrlRequest.FromUrl(NSUrl.FromFilename(this.mAirportActionViewController.mApplicationData.TemporaryRootFolder + "/" + this.mAirportActionViewController.mAirportActionFileName));
                            }
                            catch (Exception)
                            {
                                lActionUrlRequest = null;
                            }

                            //Go through the Webview and set the Windowscript object for our C# code
                            this.mAirportActionViewController.mAirportActionWebView.WindowScriptObject.SetValueForKey(this.mAirportActionViewController, new NSString("AirportActionViewController"));
                           
                            this.mAirportActionViewController.mAirportActionWebView.MainFrame.LoadRequest(lActionUrlRequest);
                        }
                    }
                }

                // Every navigation, whether it matched an action or not, is answered with "use",
                // so the WebView always follows it.
                DecisionUse(decisionToken);
            }

            /// <summary>
            /// Sends the Objective-C "use" message to WebKit's decision listener; a null token
            /// throws ArgumentNullException named "token" before any message is sent.
            /// </summary>
            public void DecisionUse(NSObject decisionToken)
            {
                if (decisionToken == null)
                {
                    throw new ArgumentNullException("token");
                }

               Messaging.void_objc_msgSend(decisionToken.Handle, Selector.GetHandle("use"));
            }
        }
    }
}
