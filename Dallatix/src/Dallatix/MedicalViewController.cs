/*
 * Shows the medical records page in an embedded WebView and turns link clicks inside that page
 * into native actions. After the nib loads, AwakeFromNib sizes the view to the main view and
 * resolves ApplicationData. It then installs a policy delegate on the web view, generates the
 * HTML, writes it to a file in the temporary root folder and loads that file. Every navigation
 * passes through MedicalPolicyDelegate, which reads the URL query and dispatches to editing,
 * deleting or changing the birth date before allowing the navigation. Modal windows call back
 * through the receiver interfaces, and each callback, like a confirmed delete, regenerates and
 * reloads the page.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Text;

using MonoMac.Foundation;
using MonoMac.AppKit;
using MonoMac.ObjCRuntime;
using MonoMac.WebKit;

using TinyIoC;

using Dallatix.Core;
using Dallatix.Core.DataModels;

namespace Dallatix
{
	[Register("MedicalViewController")]
	public class MedicalViewController : NSViewController, IMedicalUpdatedReceiver, IDateOfBirthUpdatedReceiver
	{
		/// <summary>
		/// Routes page navigations back to the controller; it keeps a reference to the enclosing
		/// controller so it can call that controller's private methods.
		/// </summary>
		public class MedicalPolicyDelegate : WebPolicyDelegate
		{
			MedicalViewController mMedicalViewController;

			public MedicalPolicyDelegate(MedicalViewController pMedicalViewController)
			{
				mMedicalViewController = pMedicalViewController;
			}

			public override void DecidePolicyForNavigation(WebView webView, NSDictionary actionInformation, NSUrlRequest request, WebFrame frame, NSObject decisionToken)
			{
				Dictionary<string, string> actionType = HtmlUtilities.GetDictionaryForUrlQuery(request.Url.Query);
    			
				// Only a non-empty query is treated as a command; otherwise the navigation is
				// simply allowed.
				if (actionType.Count != 0)
				{
					// For example, a link with ACTION=EDIT&MEDICALID=12 opens the editor for
					// record 12, and ACTION=NEW passes 0, which EditSingleRecord takes as a new
					// record; an ACTION matching none of the four branches does nothing.
					if (actionType["ACTION"].Equals("NEW"))
					{
						mMedicalViewController.EditSingleRecord(0);
					}
					else if (actionType["ACTION"].Equals("EDIT"))
					{
						mMedicalViewController.EditSingleRecord(int.Parse(actionType["MEDICALID"]));
					}
					else if (actionType["ACTION"].Equals("DELETE"))
					{
						mMedicalViewController.DeleteMedicalRecord(int.Parse(actionType["MEDICALID"]));
					}
					else if (actionType["ACTION"].Equals("CHANGEDATE"))
					{
						mMedicalViewController.ChangeDateBirth();
					}
				}

				// We will just continue rolling through the logic for now.
				DecisionUse(decisionToken);
			}

			/// <summary>
			/// Sends the Objective-C "use" message straight to the decision token, so every
			/// navigation is allowed to load, including ones that triggered an action.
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

		#region Constructors

		// Called when created from unmanaged code
		public MedicalViewController(IntPtr handle) : base (handle)
		{
			Initialize ();
		}
		
		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public MedicalViewController(NSCoder coder) : base (coder)
		{
			Initialize ();
		}
		
		// Call to load from the XIB/NIB file
		public MedicalViewController() : base ("MedicalView", NSBundle.MainBundle)
		{
			Initialize ();
		}
		
		// Shared initialization code
		void Initialize ()
		{
		}
		
		#endregion	

		private ApplicationData mApplicationData;
		private MedicalWindowController mMedicalWindowController;
		private ChangeBirthDateWindowController mChangeBirthDateWindowController;
		private MedicalPolicyDelegate mMedicalPolicyDelegate;
		private string mMedicalFileName = "";

		//strongly typed view accessor
		public new MedicalView View 
		{
			get 
			{
				return (MedicalView)base.View;
			}
		}

		public override void AwakeFromNib()
		{
			SetFrameBounds();
			InitMedicalPage();
			InitPolicyDelegate();
			// Order matters: ApplicationData must be resolved before the page is written to its
			// folder, and the delegate is installed before the first load so that load also passes
			// through it.
			LoadMedicalPage();
		}

		private void SetFrameBounds() 
		{
			View.Frame = AppDelegate.SharedDelegate.MainView.Bounds;
		}

		private void InitMedicalPage()
		{
			mMedicalFileName = "medicalPage.html";
			mApplicationData = TinyIoCContainer.Current.Resolve<ApplicationData>();
		}

		private void InitPolicyDelegate()
		{
			mMedicalPolicyDelegate = new MedicalPolicyDelegate(this);
			mMedicalWebView.PolicyDelegate = mMedicalPolicyDelegate;
		}

		private void LoadMedicalPage()
		{
			// The page is rebuilt from current data on each call, so callers refresh simply by
			// calling this again; the file is written before the request is built because the web
			// view loads it from disk.
			string pageContext = MedicalPageGenerator.GetMedicalPage();
			WriteHtmlContent(HtmlGenerator.WrapBaseHtmlContent(pageContext));
			NSUrlRequest req = null;
			
			try
			{
				req = NSUrlRequest.FromUrl(NSUrl.FromFilename(mApplicationData.TemporaryRootFolder + "/" + mMedicalFileName));
			}
			catch (Exception)
			{
				req = null;
			}
			
			mMedicalWebView.MainFrame.LoadRequest(req);
		}

		private void WriteHtmlContent(string pContent)
		{
			File.WriteAllText(mApplicationData.TemporaryRootFolder + "/" + mMedicalFileName, pContent, Encoding.UTF8);
		}

		/// <summary>
		/// pMedicalId == 0 for new records, anything else is an edit.
		/// </summary>
		private void EditSingleRecord(int pMedicalId)
		{
			// A fresh editor controller is created for each request; setting this controller as
			// receiver lets the editor call MedicalUpdated, which reloads the page.
			mMedicalWindowController = new MedicalWindowController();

			mMedicalWindowController.MedicalDataId = pMedicalId;
			mMedicalWindowController.MedicalUpdatedReceiver = this;

			// Center window, display it above the application, then hand over control to modal session for this window.
			mMedicalWindowController.Window.Center();
			mMedicalWindowController.Window.MakeKeyAndOrderFront(this);

			WindowHelper.RunModalSessionForWindow(mMedicalWindowController.Window);
		}

		private void ChangeDateBirth()
		{
			// Same pattern as editing; DateOfBirthUpdated is the callback that reloads the page.
			mChangeBirthDateWindowController = new ChangeBirthDateWindowController();

			mChangeBirthDateWindowController.DateOfBirthUpdatedReceiver = this;

			mChangeBirthDateWindowController.Window.Center();
			mChangeBirthDateWindowController.Window.MakeKeyAndOrderFront(this);
			
			WindowHelper.RunModalSessionForWindow(mChangeBirthDateWindowController.Window);
		}
		
		private void DeleteMedicalRecord(int pMedicalId)
		{
			// Confirmation appears as a critical sheet on the main window; only the Delete button
			// removes the record with the captured id, reloads the page and ends the sheet, while
			// Cancel just dismisses it.
			NSAlert notificationAlert = new NSAlert();
			
			notificationAlert.MessageText = "Are you sure you want to delete this Medical certificate / event?";
			notificationAlert.AddButton("Delete").Activated += (object e, EventArgs i) =>
			{
				notificationAlert.Window.OrderOut(null);
				MedicalData.DeleteMedicalWithId(pMedicalId);
				
				LoadMedicalPage();
				
				NSApplication.SharedApplication.EndSheet(notificationAlert.Window);
			};
			
			notificationAlert.AddButton("Cancel").Activated += (object e, EventArgs i) =>
			{
				NSApplication.SharedApplication.EndSheet(notificationAlert.Window);
				notificationAlert.Window.OrderOut(null);
			};
			
			notificationAlert.AlertStyle = NSAlertStyle.Critical;

			notificationAlert.BeginSheet(AppDelegate.SharedDelegate.MWindowController.Window);
		}
		
		#region Interface Implemented
		
		/// <summary>
		/// The id argument is not used; the whole page is regenerated.
		/// </summary>
		public void MedicalUpdated(int pMedicalId)
		{
			LoadMedicalPage();
		}

		public void DateOfBirthUpdated()
		{
			LoadMedicalPage();
		}
		
		#endregion		

		#region Outlets

		[Outlet]
		private WebView mMedicalWebView { get; set; }

		/// <summary>
		/// Disposes the web view outlet if it is set and clears the reference.
		/// </summary>
		private void ReleaseDesignerOutlets()
		{
			if (mMedicalWebView != null)
			{
				mMedicalWebView.Dispose();
				mMedicalWebView = null;
			}
		}

		#endregion
	}
}
