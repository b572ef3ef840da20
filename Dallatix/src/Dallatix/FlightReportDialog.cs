/*
 * Asks for a report option for one flight. On OK it closes and opens the flight detail report for
 * FlightId with that option and the logbook's current filter expression.
 */
using System;

using Dallatix.Core;
using Dallatix.Core.LogFilter;

namespace Dallatix
{
    internal class FlightReportDialog : BaseWebView
    {
        private int mFlightId;

        public override string Url
        {
            get { return AssetHelper.FlightReportDialogUrl; }
        }

        public override string Path
        {
            get { return AssetHelper.FlightReportDialogPath; }
        }

        public int FlightId
        {
            set { mFlightId = value; }
        }

        public FlightReportDialog(BaseWebForm webForm, bool pIsModal) : base(webForm, pIsModal)
        {
        }

        public void FlightReportDialog_Loaded()
        {
        }

        public void FlightReportDialog_Close()
        {
            CloseModal(true);
        }

        public void FlightReportDialog_OkClicked()
        {
            string messageOption = CurrentWebForm.ParametersHolderArray[0].ToString().Trim();
            // The dialog is closed before the report is opened. The option is the page's first
            // parameter, trimmed.
            CloseModal(true);
            ApplicationHelper.OpenUrl_FlightDetailReport(messageOption, mFlightId.ToString(),
                LogbookFilter.Instance.FilterExpression);
        }

        public void FlightReportDialog_CancelClicked()
        {
            CloseModal(true);
        }
    }
}
