/*
 * Shows a paged list of flight records and reports the one the user picks. On load, the record
 * count sets the page count and the current page is clamped to it. The 20-page section and its
 * page range are then derived, and the list markup is pushed to the page script. Page and section
 * requests from the script update this state and regenerate the list, while a selection goes to
 * the receiver and closes the modal.
 */
using System;
using System.Collections.Generic;

using Vici.CoolStorage;

using CommonLibrary.Logging;
using Dallatix.Classes;
using Dallatix.Core;
using Dallatix.Core.DataModels;
using Dallatix.Core.DataModels.Auxiliary;
using Dallatix.Core.Ralrevia;
using CommonLibrary.Extension;
using CommonLibrary;

namespace Dallatix
{
	internal class SelectFlightView : BaseWebView
	{
		private int mNumberOfRecords;
		private int mNumberOfRecordsPerPage;
		private int mNumberOfPages;
		private int mSection;
		private int mFromPage;
		private int mToPage;
		/// <summary>
		/// Starts at -1 so the first load lands on the last page. It is zero-based, unlike the page
		/// numbers the script sends.
		/// </summary>
		private int mCurrentPage = -1;
		private IFlightSelectedReceiver mFlightSelectedReceiver;

		#region DataOverrides
		public override string Url
		{
			get
			{
				return AssetHelper.SelectFlightViewUrl;
			}
		}

		public override string Path
		{
			get
			{
				return AssetHelper.SelectFlightViewPath;
			}
		}
		#endregion

		public IFlightSelectedReceiver FlightSelectedReceiver
		{
			set
			{
				mFlightSelectedReceiver = value;
			}
		}

		public SelectFlightView(BaseWebForm webForm, bool pIsModal)
			: base(webForm, pIsModal)
		{
		}

		public void SelectFlightView_Loaded()
		{
			CalculateNumberOfPages();
			SetCurrentPage();
			InitSection();
			InitFromToPageIndex();
			LoadFlightList();
		}

		private void CalculateNumberOfPages()
		{
			CSFilter fullFilter = new CSFilter("RecordType LIKE @FL", "@FL", "FL");
			fullFilter = fullFilter.Or("RecordType LIKE @FL1", "@FL1", string.Empty);

			mNumberOfRecords = Dallatix.Core.DataModels.Flight.GetNbRecords(fullFilter);

			mNumberOfRecordsPerPage = 10;
			// Ceiling division with a floor of one page: 25 records give 2, and since 20 < 25 this
			// becomes 3. 30 records give exactly 3, and 0 records still give 1.
			mNumberOfPages = mNumberOfRecords / mNumberOfRecordsPerPage;
			if (mNumberOfRecords == 0 || (mNumberOfPages * mNumberOfRecordsPerPage < mNumberOfRecords))
			{
				++mNumberOfPages;
			}
		}

		private void SetCurrentPage()
		{
			// Any out-of-range index jumps to the last page, e.g. index 2 for 3 pages. This covers
			// the initial -1 and an index beyond a list that has since shrunk.
			if (mCurrentPage < 0 || mCurrentPage >= mNumberOfPages)
			{
				mCurrentPage = mNumberOfPages - 1;
			}
		}

		private void InitSection()
		{
			mSection = mNumberOfPages / 20;
		}

		private void InitFromToPageIndex()
		{
			mFromPage = mSection * 20;
			if (mFromPage == 0)
				mFromPage = 1;
			// For 45 pages, section 2 gives from 40 and to 45, because 60 would pass the end.
			// Section 0 starts at 1 instead of 0.
			mToPage = (mFromPage + 20 >= mNumberOfPages ? mNumberOfPages : mFromPage + 20);
		}

		private void LoadFlightList()
		{
			string flightsList = Dallatix.Core.SelectFlightPageGenerator.GetFlightsList(mCurrentPage, mNumberOfPages, mFromPage, mToPage, mSection);
			CallJS("selectFlightView_InsertFlightList", new object[] { flightsList }, false);
		}

		#region DataOverrides
		public override void ProcessRequest(Dictionary<string, string> pActionType)
		{
			if (pActionType.Count > 0)
			{
				switch (pActionType["ACTION"])
				{
					case "SELECTED":
						if (mFlightSelectedReceiver != null)
						{
							mFlightSelectedReceiver.FlightSelected(Convert.ToInt32(pActionType["XID"]));
						}
						CloseModal(true);
						break;
					case "GHANGEPAGE":
						// The script's page number is one-based, so page 3 becomes index 2.
						mCurrentPage = Convert.ToInt32(pActionType["PAGE"]) - 1;
						LoadFlightList();
						break;
					case "GHANGESECTION":
						// Only the page range changes here; mCurrentPage keeps its value.
						mSection = Convert.ToInt32(pActionType["SECTION"]);
						InitFromToPageIndex();
						LoadFlightList();
						break;
				}
			}
		}
		#endregion

		public void SelectFlightView_Close()
		{
			CloseModal(true);
		}
	}
}
