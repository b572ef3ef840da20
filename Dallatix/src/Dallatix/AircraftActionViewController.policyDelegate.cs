/*
 * Turns link clicks in the aircraft action page into controller actions and lets every navigation
 * go ahead. WebKit calls DecidePolicyForNavigation for each load in the web view; it parses the
 * request's query string and picks a branch by its ACTION value. The CONTINUE... branches store
 * the user's choice on the controller and rebuild the page through LoadAircraftActionPage. The
 * commit branches run the matching Aircraft bulk update on mArrayOfSelectedAircraft under a
 * progress sheet, then show a notice that leads back to the list. Choices stored by an earlier
 * step (prefix, aircraft type, airline, flags) are read by the later commit step, so pages must
 * post their CONTINUE action first.
 */
using System;
using MonoMac.AppKit;
using MonoMac.Foundation;
using MonoMac.ObjCRuntime;
using MonoMac.WebKit;
using Dallatix.Core;
using Dallatix.Core.DataModels;

namespace Dallatix
{
	partial class AircraftActionViewController
	{
		
		/// <summary>
		/// Aircraft action web policy delegate.
		/// </summary>
		public class AircraftActionPolicyDelegate : WebPolicyDelegate
		{
			/// <summary>
			/// Owning controller; as a nested class the delegate reads and writes its private
			/// fields and calls its private methods directly.
			/// </summary>
			AircraftActionViewController mAircraftActionViewController;
			
			#region Constructors
			/// <summary>
			/// Constructor
			/// </summary>
			public AircraftActionPolicyDelegate(AircraftActionViewController pAircraftActionViewController)
			{
				this.mAircraftActionViewController = pAircraftActionViewController;
			}
			#endregion
			
			
			#region Methods
			/// <summary>
			/// Called when navigating to a new aircraft action page
			/// </summary>
			public override void DecidePolicyForNavigation(WebView webView, NSDictionary actionInformation, NSUrlRequest request, WebFrame frame, NSObject decisionToken)
			{
				// Each query parameter becomes a dictionary entry, so "?ACTION=DELETE" gives
				// ACTION = "DELETE".
				var parametersDictionary = HtmlUtilities.GetDictionaryForUrlQuery(request.Url.Query);
				// An empty dictionary skips all branches, for example the controller's own load of
				// the temporary HTML file, and goes straight to allowing the navigation.
				if (parametersDictionary.Count != 0)
				{
					// ACTION values are compared case-sensitively, so "returntolist" matches no
					// branch and the navigation is just allowed.
					if (parametersDictionary["ACTION"].Equals("RETURNTOLIST"))
					{
						this.mAircraftActionViewController.ReturnToList();
					}
					else if (parametersDictionary["ACTION"].Equals("DELETE"))
					{
						// The progress sheet is attached to the view's window before the delete
						// and taken down after it, so it stays up while the delete runs on the
						// main thread.
						NSApplication.SharedApplication.BeginSheet(this.mAircraftActionViewController.mProgressWindowController.Window, this.mAircraftActionViewController.View.Window);
						Aircraft.DeleteAircraftByIdArray(this.mAircraftActionViewController.mArrayOfSelectedAircraft);
						NSApplication.SharedApplication.EndSheet(this.mAircraftActionViewController.mProgressWindowController.Window);
						// EndSheet only ends the sheet session; OrderOut also removes the progress
						// window from the screen.
						this.mAircraftActionViewController.mProgressWindowController.Window.OrderOut(this);
						// The alert's only button replaces this view with the aircraft list.
						this.mAircraftActionViewController.ShowNotification("The selected aircraft have been successfully deleted from your logbook.");
					}
					else if (parametersDictionary["ACTION"].Equals("CONTINUEMERGE"))
					{
						// -1 is the value set in AwakeFromNib; it changes only when page script
						// calls Changed with the chosen aircraft id, so until then this click does
						// nothing.
						if (this.mAircraftActionViewController.mSelectedAircraftId != -1)
						{
							// The merge page is built from the selected ids and the aircraft the
							// user picked to keep.
							string currentPageText = AircraftActionGenerator.GetActionMergePage(this.mAircraftActionViewController.mArrayOfSelectedAircraft, this.mAircraftActionViewController.mSelectedAircraftId);
							this.mAircraftActionViewController.LoadAircraftActionPage(HtmlGenerator.WrapBaseHtmlContent(currentPageText));
						}
					}
					else if (parametersDictionary["ACTION"].Equals("SELECTAIRCRAFTTYPE"))
					{
						// The chosen type comes back later through AircraftTypeSelected, which
						// stores it in mSelectedAircraftType and reloads the page.
						this.mAircraftActionViewController.ShowSelectAircraftTypeWindow();
					}
					else if (parametersDictionary["ACTION"].Equals("UPDATECHARACTERISTICS"))
					{
						// Upper-casing makes "true", "True" and "TRUE" all turn updating on; any
						// other value, such as "1", turns it off.
						this.mAircraftActionViewController.mUpdateCharacteristics = parametersDictionary["VALUE"].ToUpperInvariant().Equals("TRUE");
					}
					else if (parametersDictionary["ACTION"].Equals("CONTINUEASSIGNAIRCRAFTTYPE"))
					{
						// Stays on the current page until a type has been chosen in the select
						// window.
						if (this.mAircraftActionViewController.mSelectedAircraftType != null)
						{
							// Rebuilds the page with the chosen type and the current
							// characteristics flag, ready for the ASSIGNAIRCRAFTTYPE commit.
							string currentPageText = AircraftActionGenerator.GetActionAssignAircraftTypePage(this.mAircraftActionViewController.mArrayOfSelectedAircraft, this.mAircraftActionViewController.mSelectedAircraftType.ID, this.mAircraftActionViewController.mUpdateCharacteristics);
							this.mAircraftActionViewController.LoadAircraftActionPage(HtmlGenerator.WrapBaseHtmlContent(currentPageText));
						}
					}
					else if (parametersDictionary["ACTION"].Equals("ASSIGNAIRCRAFTTYPE"))
					{
						NSApplication.SharedApplication.BeginSheet(this.mAircraftActionViewController.mProgressWindowController.Window, this.mAircraftActionViewController.View.Window);
						// Uses the type and flag stored by the earlier steps.
						Aircraft.AssignAircraftTypeByIdArray(this.mAircraftActionViewController.mArrayOfSelectedAircraft, this.mAircraftActionViewController.mSelectedAircraftType.ID, this.mAircraftActionViewController.mUpdateCharacteristics);
						NSApplication.SharedApplication.EndSheet(this.mAircraftActionViewController.mProgressWindowController.Window);
						this.mAircraftActionViewController.mProgressWindowController.Window.OrderOut(this);
						this.mAircraftActionViewController.ShowNotification("The selected aircraft record has been updated.");
					}
					else if (parametersDictionary["ACTION"].Equals("CONTINUEADDPREFIX"))
					{
						// An empty prefix keeps the current page and the stored prefix.
						if (!parametersDictionary["VALUE"].Equals(string.Empty))
						{
							// Kept for the ADDREGISTRATIONPREFIX commit, which reads only this
							// field.
							this.mAircraftActionViewController.mAircraftPrefix = parametersDictionary["VALUE"];
							string currentPageText = AircraftActionGenerator.GetActionAddRegistrationPrefixPage(this.mAircraftActionViewController.mArrayOfSelectedAircraft, parametersDictionary["VALUE"]);
							this.mAircraftActionViewController.LoadAircraftActionPage(HtmlGenerator.WrapBaseHtmlContent(currentPageText));
						}
					}
					else if (parametersDictionary["ACTION"].Equals("ADDREGISTRATIONPREFIX"))
					{
						NSApplication.SharedApplication.BeginSheet(this.mAircraftActionViewController.mProgressWindowController.Window, this.mAircraftActionViewController.View.Window);
						// Applies the prefix stored by CONTINUEADDPREFIX.
						Aircraft.AddRegistrationPrefixByIdArray(this.mAircraftActionViewController.mArrayOfSelectedAircraft, this.mAircraftActionViewController.mAircraftPrefix);
						NSApplication.SharedApplication.EndSheet(this.mAircraftActionViewController.mProgressWindowController.Window);
						this.mAircraftActionViewController.mProgressWindowController.Window.OrderOut(this);
						this.mAircraftActionViewController.ShowNotification("The selected aircraft record has been updated.");
					}
					else if (parametersDictionary["ACTION"].Equals("CONTINUEREMOVEPREFIX"))
					{
						if (!parametersDictionary["VALUE"].Equals(string.Empty))
						{
							// Kept for the REMOVEREGISTRATIONPREFIX commit.
							this.mAircraftActionViewController.mAircraftPrefix = parametersDictionary["VALUE"];
							string currentPageText = AircraftActionGenerator.GetActionRemoveRegistrationPrefixPage(this.mAircraftActionViewController.mArrayOfSelectedAircraft, parametersDictionary["VALUE"]);
							this.mAircraftActionViewController.LoadAircraftActionPage(HtmlGenerator.WrapBaseHtmlContent(currentPageText));
						}
					}
					else if (parametersDictionary["ACTION"].Equals("REMOVEREGISTRATIONPREFIX"))
					{
						NSApplication.SharedApplication.BeginSheet(this.mAircraftActionViewController.mProgressWindowController.Window, this.mAircraftActionViewController.View.Window);
						// Removes the prefix stored by CONTINUEREMOVEPREFIX.
						Aircraft.RemoveRegistrationPrefixByIdArray(this.mAircraftActionViewController.mArrayOfSelectedAircraft, this.mAircraftActionViewController.mAircraftPrefix);
						NSApplication.SharedApplication.EndSheet(this.mAircraftActionViewController.mProgressWindowController.Window);
						this.mAircraftActionViewController.mProgressWindowController.Window.OrderOut(this);
						this.mAircraftActionViewController.ShowNotification("The selected aircraft record has been updated.");
					}
					else if (parametersDictionary["ACTION"].Equals("CAPITALIZE"))
					{
						NSApplication.SharedApplication.BeginSheet(this.mAircraftActionViewController.mProgressWindowController.Window, this.mAircraftActionViewController.View.Window);
						Aircraft.CapitalizeRegistrationByIdArray(this.mAircraftActionViewController.mArrayOfSelectedAircraft);
						NSApplication.SharedApplication.EndSheet(this.mAircraftActionViewController.mProgressWindowController.Window);
						this.mAircraftActionViewController.mProgressWindowController.Window.OrderOut(this);
						this.mAircraftActionViewController.ShowNotification("The selected aircraft record has been updated.");
					}
					else if (parametersDictionary["ACTION"].Equals("CONTINUEASSIGNAIRLINE"))
					{
						// Only the airline value is percent-decoded, so "My%20Airline" is stored
						// as "My Airline".
						this.mAircraftActionViewController.mSelectedAirline = System.Uri.UnescapeDataString(parametersDictionary["VALUE"]);
						string currentPageText = AircraftActionGenerator.GetActionAssignAirlinePage(this.mAircraftActionViewController.mArrayOfSelectedAircraft, this.mAircraftActionViewController.mSelectedAirline, this.mAircraftActionViewController.mUpdateAirlines);
						this.mAircraftActionViewController.LoadAircraftActionPage(HtmlGenerator.WrapBaseHtmlContent(currentPageText));
					}
					else if (parametersDictionary["ACTION"].Equals("UPDATEAIRLINES"))
					{
						// Same parsing as UPDATECHARACTERISTICS: only a case-insensitive "true"
						// gives true.
						this.mAircraftActionViewController.mUpdateAirlines = parametersDictionary["VALUE"].ToUpperInvariant().Equals("TRUE");
					}
					else if (parametersDictionary["ACTION"].Equals("ASSIGNAIRLINES"))
					{
						NSApplication.SharedApplication.BeginSheet(this.mAircraftActionViewController.mProgressWindowController.Window, this.mAircraftActionViewController.View.Window);
						// Uses the airline from CONTINUEASSIGNAIRLINE and the update flag, which
						// starts as true in AwakeFromNib.
						Aircraft.AssignAirlineByIdArray(this.mAircraftActionViewController.mArrayOfSelectedAircraft, this.mAircraftActionViewController.mSelectedAirline, this.mAircraftActionViewController.mUpdateAirlines);
						NSApplication.SharedApplication.EndSheet(this.mAircraftActionViewController.mProgressWindowController.Window);
						this.mAircraftActionViewController.mProgressWindowController.Window.OrderOut(this);
						this.mAircraftActionViewController.ShowNotification("The selected aircraft record has been updated.");
					}
				}
				
				// Runs after every branch, so each navigation, including page reloads and
				// unmatched actions, is allowed to proceed.
				this.DecisionUse(decisionToken);
			}
			
			/// <summary>
			/// Decision use token
			/// </summary>
			public void DecisionUse(NSObject decisionToken)
			{
				// A null token has no handle to send the message to.
				if (decisionToken == null)
				{
					throw new ArgumentNullException("token");
				}
				
				// Sends the WebKit decision listener's "use" message directly through the
				// Objective-C runtime, which tells WebKit to carry out the navigation.
				Messaging.void_objc_msgSend(decisionToken.Handle, Selector.GetHandle("use"));
			}
			#endregion
		}
	}
}
