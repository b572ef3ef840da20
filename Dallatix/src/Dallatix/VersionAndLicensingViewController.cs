/*
 * Builds the version and licensing page and shows it in a WebView. InitVersionAndLicensingWebView
 * takes a page template and fills in the running version and the latest version read from an
 * appcast feed. It writes the result to a fixed file in the temporary folder and loads it by URL.
 * The latest version is fetched once and cached; it falls back to the bundle's own short version
 * string when the feed host is not reachable or the feed gives an empty value. The nested policy
 * delegate turns page links that carry an ACTION query into helper calls or into alerts for
 * changing user and deleting all data. The "synchronize and logout" choice opens a sync sheet on
 * the main thread after a short delay.
 */
using System;
using MonoMac.Foundation;
using MonoMac.AppKit;
using System.IO;
using System.Collections.Generic;
using MonoMac.WebKit;
using Dallatix.Core;
using Dallatix.Core.DataModels;
using System.Threading;
using MonoMac.ObjCRuntime;
using TinyIoC;
using System.Xml;
using System.Text;
using Dallatix.Core.Network;

namespace Dallatix
{
    /// <summary>
    /// Registers the class with the Objective-C runtime under this name so the nib can create it.
    /// </summary>
    [Register ("VersionAndLicensingViewController")]
    public class VersionAndLicensingViewController : MonoMac.AppKit.NSViewController
    {
        /// <summary>
        /// Resolved in Initialize, so it is ready from construction, before AwakeFromNib reads it.
        /// </summary>
        private ApplicationData mApplicationData;
        /// <summary>
        /// Relative to ApplicationData.TemporaryRootFolder; the page is rewritten to this path each
        /// time InitVersionAndLicensingWebView runs.
        /// </summary>
        private string mVersionAndLicensingFileName;
        private VersionAndLicensingViewController.VersionAndLicensingPolicyDelegate mVersionAndLicensingPolicyDelegate;
        /// <summary>
        /// Null until LatestVersionFromAppcast is first read; after that it holds the cached
        /// result.
        /// </summary>
        private string mLatestVersionFromAppcast;

        #region Constructors
        
        // Called when created from unmanaged code
        public VersionAndLicensingViewController(IntPtr handle) : base(handle)
        {
            Initialize();
        }
        
        // Called when created directly from a XIB file
        [Export("initWithCoder:")]
        public VersionAndLicensingViewController(NSCoder coder) : base(coder)
        {
            Initialize();
        }
        
        // Call to load from the XIB/NIB file
        public VersionAndLicensingViewController() : base("VersionAndLicensingView", NSBundle.MainBundle)
        {
            Initialize();
        }
        
        // Shared initialization code
        void Initialize()
        {
            this.mVersionAndLicensingFileName = "versionAndLicensing.html";
            this.mApplicationData = TinyIoCContainer.Current.Resolve<ApplicationData>();
        }
        
        #endregion
        
        //strongly typed view accessor
        public new VersionAndLicensingView View
        {
            get
            {
                // The cast expects the nib's root view to be a VersionAndLicensingView.
                return (VersionAndLicensingView)base.View;
            }
        }

        public override void AwakeFromNib()
        {
            // The frame is set before the WebView is filled, matching the order used by the other
            // page-based controllers.
            SetFrameBounds();
            InitControls();
        }

        private void SetFrameBounds()
        {
            // The view takes the main view's bounds as its frame, filling the area it is shown in.
            View.Frame = AppDelegate.SharedDelegate.MainView.Bounds;
        }
        
        private void InitControls()
        {
            InitVersionAndLicensingWebView();
        }
        
        private void InitVersionAndLicensingWebView()
        {
            this.mVersionAndLicensingPolicyDelegate = new VersionAndLicensingViewController.VersionAndLicensingPolicyDelegate(this);
            // Installed before the page loads, so every link the page follows reaches
            // DecidePolicyForNavigation.
            this.mVersionAndLicensingWebView.PolicyDelegate = this.mVersionAndLicensingPolicyDelegate;

            string lVersionAndLicensingPageText = VersionAndLicensingPageGenerator.GetVersionAndLicensingPage();
            lVersionAndLicensingPageText = lVersionAndLicensingPageText.Replace("<!PROGRAMVERSION!>", this.mApplicationData.ApplicationVersion);
            // Reading LatestVersionFromAppcast here can fetch the feed over the network on this
            // thread the first time it runs.
            lVersionAndLicensingPageText = lVersionAndLicensingPageText.Replace("<!LATESTVERSION!>", LatestVersionFromAppcast);

            // The match is an exact string comparison. For example, "1.2" and "1.2.0" differ, and
            // in that case the UPDATENOW placeholder is left in the page as the template has it.
            if (this.mApplicationData.ApplicationVersion.Equals(this.LatestVersionFromAppcast))
            {
                lVersionAndLicensingPageText = lVersionAndLicensingPageText.Replace("<!UPDATENOW!>", "Your current version is up to date!");
            }

            // The page is written first because the request below loads it from the same file
            // path.
            WriteHtmlContent(lVersionAndLicensingPageText);

            NSUrlRequest lProfileUrlRequest = null;

            try
            {
                // If building the file URL throws, the request stays null and LoadRequest receives
                // that null.
                lProfileUrlRequest = NSUrlRequest.FromUrl(NSUrl.FromFilename(this.mApplicationData.TemporaryRootFolder + "/" + this.mVersionAndLicensingFileName));
            }
            catch (Exception)
            {
                lProfileUrlRequest = null;
            }
            
            this.mVersionAndLicensingWebView.MainFrame.LoadRequest(lProfileUrlRequest);
        }

        private void WriteHtmlContent(string pContent)
        {
            // Overwrites the whole file as UTF-8 at the path the request reads.
            File.WriteAllText(this.mApplicationData.TemporaryRootFolder + "/" + this.mVersionAndLicensingFileName, pContent, Encoding.UTF8);
        }

        private string LatestVersionFromAppcast
        {
            get
            {
                // The fallback is assigned before any network work, so the field is non-null after
                // the first read and the feed is fetched at most once.
                if (this.mLatestVersionFromAppcast == null)
                {
                    // the default, which will be returned if we can't connect for some reason
                    // will be the latest version downloaded with the app
                    this.mLatestVersionFromAppcast = NSBundle.MainBundle.ObjectForInfoDictionary("CFBundleShortVersionString").ToString();

                    // The feed address comes from the bundle's Info.plist under the SUFeedURL key.
                    string lAppcastFromUrl = NSBundle.MainBundle.ObjectForInfoDictionary("SUFeedURL").ToString();
                    Reachability lReachability = TinyIoCContainer.Current.Resolve<Reachability>();

                    // When the host cannot be reached, the feed is not fetched and the bundle's
                    // short version string is returned.
                    if (lReachability.IsHostReachable("www.dallatixweb.com"))
                    {
                        XmlDocument lAppCastDocument = new XmlDocument();
                        XmlReaderSettings lReaderSettings = new XmlReaderSettings();
                        // With DtdProcessing.Ignore, a feed that has a DOCTYPE still loads and its
                        // DTD is skipped; the default setting would make XmlReader throw on it.
                        lReaderSettings.DtdProcessing = DtdProcessing.Ignore;

                        // Given a string, XmlReader.Create treats it as a URI and reads the feed
                        // from that address.
                        using (XmlReader lReader = XmlReader.Create(lAppcastFromUrl, lReaderSettings))
                        {
                            lAppCastDocument.Load(lReader);
                        }

                        XmlNodeList lItems = lAppCastDocument.GetElementsByTagName("item");

                        // This depends on the feed's exact layout: the first item element, its
                        // fourth child node (index 3), and the sparkle:shortVersionString
                        // attribute on that node.
                        string lLatestVersionFromAppcast = lItems[0].ChildNodes[3].Attributes["sparkle:shortVersionString"].InnerText;

                        // An empty attribute value keeps the bundle version already stored as the
                        // fallback.
                        if (!String.IsNullOrEmpty(lLatestVersionFromAppcast))
                        {
                            this.mLatestVersionFromAppcast = lLatestVersionFromAppcast;
                        }
                    }
                }

                return this.mLatestVersionFromAppcast;
            }
        }

        [Outlet]
        private WebView mVersionAndLicensingWebView { get; set; }

        private void ReleaseDesignerOutlets()
        {
            if (this.mVersionAndLicensingWebView != null)
            {
                this.mVersionAndLicensingWebView.Dispose();
                this.mVersionAndLicensingWebView = null;
            }
        }

        /// <summary>
        /// Sees every navigation the controller's WebView makes and maps the query's ACTION value
        /// to an action.
        /// </summary>
        public class VersionAndLicensingPolicyDelegate : WebPolicyDelegate
        {
            private VersionAndLicensingViewController mVersionAndLicensingViewController;
            /// <summary>
            /// Kept so the sync window controller created by StartSyncronization stays referenced
            /// while its sheet is shown.
            /// </summary>
            private SyncWindowController mSyncWindowController;

            public VersionAndLicensingPolicyDelegate(VersionAndLicensingViewController pVersionAndLicensingViewController)
            {
                this.mVersionAndLicensingViewController = pVersionAndLicensingViewController;
            }

            public override void DecidePolicyForNavigation(WebView webView, NSDictionary actionInformation, NSUrlRequest request, WebFrame frame, NSObject decisionToken)
            {
                Dictionary<string, string> lQueryValues = HtmlUtilities.GetDictionaryForUrlQuery(request.Url.Query);

                // Navigations with no query, such as loading the page file, skip every action and
                // are only let through below.
                if (lQueryValues.Count != 0)
                {
                    // Each known ACTION value triggers one action; an unknown value matches no
                    // branch and does nothing, and the navigation is still allowed.
                    if (lQueryValues["ACTION"].Equals("LICENSEEXTEND"))
                    {
                        ApplicationHelper.OpenUrl_ExtendSubscription();
                    }
                    else if (lQueryValues["ACTION"].Equals("LICENSEQUESTIONS"))
                    {
                        ApplicationHelper.OpenUrl_LicenseQuestions();
                    }
                    else if (lQueryValues["ACTION"].Equals("LICENSEEXTENDBYTELLING"))
                    {
                        ApplicationHelper.OpenUrl_ExtendSubscriptionByTelling();
                    }  
                    else if (lQueryValues["ACTION"].Equals("CHANGEPASSWORD"))
                    {
                        ApplicationHelper.OpenUrl_ChangePassword();
                    }
                    else if (lQueryValues["ACTION"].Equals("HELPDESK"))
                    {
                        ApplicationHelper.OpenUrl_HelpDesk();
                    }
                    else if (lQueryValues["ACTION"].Equals("CHANGEUSER"))
                    {
                        ShowChangeUserAlert();
                    }
                    else if (lQueryValues["ACTION"].Equals("DELETEALLUSERDATA"))
                    {
                        ShowDeleteAllUserDataAlert();
                    }
                }

                // Every navigation, whether it matched an action or not, is answered with "use",
                // so the WebView always follows it.
                DecisionUse(decisionToken);
            }

            /// <summary>
            /// Shows an alert with three buttons: reset without syncing, sync then log out, or
            /// Cancel, which has no handler attached here.
            /// </summary>
            private void ShowChangeUserAlert()
            {
                NSAlert logOutAlert;

                logOutAlert = new NSAlert();
                logOutAlert.InformativeText = "Please make sure that you perform a synchronization before changing to a different account.";
                logOutAlert.MessageText = String.Empty;

                logOutAlert.AddButton("Continue").Activated += delegate(object sender, EventArgs e)
                {
                    // The sheet is ended before the local data is reset and the initial screen is
                    // shown; this choice does not sync first.
                    NSApplication.SharedApplication.EndSheet(logOutAlert.Window);
                    DataManager.ResetAllData();
                    ApplicationHelper.DisplayInitialScreen();
                };

                logOutAlert.AddButton("Synchronize and logout").Activated += delegate(object sender, EventArgs e)
                {
                    NSApplication.SharedApplication.EndSheet(logOutAlert.Window);

                    // A pool thread waits 500 ms and then returns to the main thread with
                    // InvokeOnMainThread. The sync sheet is therefore begun on the main thread,
                    // some time after the alert sheet on the same window was ended.
                    ThreadPool.QueueUserWorkItem(new WaitCallback(delegate(Object state)
                    {
                        Thread.Sleep(500);

                        this.mVersionAndLicensingViewController.InvokeOnMainThread(new NSAction(delegate()
                        {
                            this.StartSyncronization();
                        }));
                    }));
                };

                logOutAlert.AddButton("Cancel");
                logOutAlert.BeginSheet(this.mVersionAndLicensingViewController.View.Window);
            }

            /// <summary>
            /// Shows a two-button alert; only the confirm button has a handler attached here.
            /// </summary>
            private void ShowDeleteAllUserDataAlert()
            {
                NSAlert deleteAllDataAlert;
                deleteAllDataAlert = new NSAlert();
                deleteAllDataAlert.InformativeText = "Are you 100% sure you want to do this?  You will lose any unsychronzied logbook data on this Mac.  You will probably be able to recover your already synchronzied logbook data by synchronizing with DallatixWeb if you have a DallatixWeb account.  The most common reason for saying 'yes' below is that either you are giving this Mac to another pilot or because you have some technical problem and it was suggested by technical support that you try this.";
                deleteAllDataAlert.MessageText = String.Empty;

                deleteAllDataAlert.AddButton("Yes, I am 100% sure.  Do it!").Activated += delegate(object sender, EventArgs e)
                {
                    NSApplication.SharedApplication.EndSheet(deleteAllDataAlert.Window);
                    // Unlike the change-user path, this one also blanks the stored e-mail and
                    // password before resetting the data.
                    this.mVersionAndLicensingViewController.mApplicationData.UserEmail = String.Empty;
                    this.mVersionAndLicensingViewController.mApplicationData.UserPassword = String.Empty;
                    DataManager.ResetAllData();
                    ApplicationHelper.DisplayInitialScreen();
                };

                deleteAllDataAlert.AddButton("No - cancel");
                deleteAllDataAlert.BeginSheet(this.mVersionAndLicensingViewController.View.Window);
            }

            private void StartSyncronization()
            {
                this.mSyncWindowController = new SyncWindowController();
                // Flags for the sync window: log out when done, do not print, do not close, and no
                // flights view to refresh.
                this.mSyncWindowController.IsShouldPrint = false;
                this.mSyncWindowController.IsShouldLogOut = true;
                this.mSyncWindowController.IsShouldClose = false;
                this.mSyncWindowController.FlightsViewController = null;
                // The sync window opens as a sheet on this controller's window, the same window
                // the alert used.
                NSApplication.SharedApplication.BeginSheet(this.mSyncWindowController.Window, this.mVersionAndLicensingViewController.View.Window);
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
