/*
 * Supplies the callbacks that tie the list controller's views to its shared state. The policy
 * delegate reads the query string of each web-view navigation. SELECT reports the chosen type to
 * the receiver, and EDIT opens the editor. The table delegate and data source draw the
 * manufacturer table from the controller's list. Choosing a row resets the search and reloads the
 * type list.
 */
using System;
using MonoMac.Foundation;
using MonoMac.AppKit;
using MonoMac.ObjCRuntime;
using MonoMac.WebKit;
using Dallatix.Core.Ralrevia;

namespace Dallatix
{
    public partial class AircraftTypeListViewController
    {
    #region TableViewDelegates

    public class AircraftTypeListPolicyDelegate : WebPolicyDelegate
    {
        private AircraftTypeListViewController mAircraftTypeListViewController;
 
        public AircraftTypeListPolicyDelegate(AircraftTypeListViewController pAircraftTypeListViewController)
        {
            mAircraftTypeListViewController = pAircraftTypeListViewController;
        }

		public override void DecidePolicyForNavigation (WebView webView, NSDictionary actionInformation, NSUrlRequest request, WebFrame frame, NSObject decisionToken)
        {
            // Every navigation, including the initial load of the generated file, passes through
            // here; only URLs whose query yields entries trigger an action.
            var action = HtmlUtilities.GetDictionaryForUrlQuery(request.Url.Query);
            if (action.Count > 0)
            {
                if (action["ACTION"].Equals("SELECT"))
                {
                    // ISMASTER is treated as true only for the exact text "TRUE"; any other value
                    // counts as false.
                    var isFromMasterList = action["ISMASTER"].Equals("TRUE") ? true : false;
                    mAircraftTypeListViewController.mAircraftTypeSelectedReceiver.AircraftTypeSelected(int.Parse(action["TYPEID"]), isFromMasterList);
                    // Outside closing mode, only this view is detached. In closing mode, its whole
                    // window is closed.
                    if (!mAircraftTypeListViewController.mIsClosing)
                    {
                        mAircraftTypeListViewController.View.RemoveFromSuperview();
                    }
                    else
                    {
                        mAircraftTypeListViewController.View.Window.Close();
                    }
                }
                else if (action["ACTION"].Equals("EDIT"))
                {
                    mAircraftTypeListViewController.EditSingleRecord(int.Parse(action["TYPEID"]));
                }
            }

            // Every navigation is allowed to proceed, whether or not an action was handled.
            DecisionUse(decisionToken);
		}

        public void DecisionUse(NSObject decisionToken) 
        {
            if (decisionToken == null)
                throw new ArgumentNullException("token");
                
            // The "use" message is sent straight to the decision token's native object via the
            // Objective-C runtime.
            Messaging.void_objc_msgSend(decisionToken.Handle, Selector.GetHandle("use"));
	    }   
    }

    public class TableViewDelegate : NSTableViewDelegate
    {
        private AircraftTypeListViewController mAircraftTypeListViewController;
 
        public TableViewDelegate(AircraftTypeListViewController pAircraftTypeListViewController)
        {
            mAircraftTypeListViewController = pAircraftTypeListViewController;
        }

        [Export ("tableView:dataCellForTableColumn:row:")]
        public NSCell DataCellForTableColumn (NSTableView table, NSTableColumn col, int row)
        {
            var cell = new NSTextFieldCell();
            cell.UsesSingleLineMode = true;
            // Rows for manufacturers that are not editable (master-only names) are drawn in dark
            // gray.
            if (!mAircraftTypeListViewController.mManufacturerList[row].IsEditable)
            {
                cell.TextColor = NSColor.DarkGray;
            }
            return cell;
        }

        public override bool ShouldSelectRow(NSTableView tableView, int row)
        {
            // The search is cleared first so that LoadAircraftTypeList takes its manufacturer
            // branch and keeps the name set below instead of clearing it.
            mAircraftTypeListViewController.searchField.StringValue = string.Empty;
            var manufacturerName = mAircraftTypeListViewController.mManufacturerList[row].Name;
            mAircraftTypeListViewController.mShowSecondaryType.Title = "Show expanded/complete " + manufacturerName + " aircraft type list";
            mAircraftTypeListViewController.mSelectedManufacturerName = manufacturerName;
            mAircraftTypeListViewController.LoadAircraftTypeList();
            var logoFile = RalreviaHelper.AirlineCompanyLogos.ForName(manufacturerName);
            mAircraftTypeListViewController.mManufacturerLogo.Image = new NSImage (logoFile);
            // Every row is allowed to be selected; the list and logo are already refreshed before
            // selection takes effect.
            return true;
        }
    }

    public class TableDataSource : NSTableViewDataSource
    {
        private AircraftTypeListViewController mAircraftTypeListViewController;

        public TableDataSource(AircraftTypeListViewController pAircraftTypeListViewController)
        {
            mAircraftTypeListViewController = pAircraftTypeListViewController;
        }

        public override int GetRowCount(NSTableView tableView)
        {
            // Reads the controller's current list, so after the list is rebuilt the counts and
            // names follow the new contents.
            return mAircraftTypeListViewController.mManufacturerList.Count;
        }

		[Export ("tableView:objectValueForTableColumn:row:")]
		public NSObject ObjectValueForTableColumn (NSTableView table, NSTableColumn col, int row)
        {
            return new NSString(mAircraftTypeListViewController.mManufacturerList[row].Name);
        }
    }
    #endregion TableViewDelegates
    }
}
