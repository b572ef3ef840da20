/*
 * Runs the editor for a single medical certificate record, shown as a web page whose controls are
 * filled and re-rendered through CallJS. Before the page raises MedicalView_Loaded, the caller
 * chooses the record (MedicalData or MedicalDataId), the tab to open and, optionally, a receiver
 * to notify after saving. Each JavaScript-triggered handler reads its arguments from
 * CurrentWebForm.ParametersHolderArray, writes them into mMedicalData, sets mIsDirty and rebuilds
 * only the page sections that depend on the changed value. Scan links come back as ACTION/SCANID
 * pairs through ProcessRequest, and uploads finish in DocumentUploaded, with mMedicalScanId
 * carrying the chosen scan between the two. Save and cancel go through a SaveCancelManager built
 * around this view, and DoSave persists the record and reports its ID.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Vici.CoolStorage;
using Dallatix.Core;
using Dallatix.Core.DataModels;
using Dallatix.Helpers;
using Dallatix.Core.Ralrevia;
using Dallatix.Classes;

namespace Dallatix
{
	/// <summary>
	/// Holds one MedicalData record plus the view state derived from it, such as the pilot's age on
	/// the receive date and the scan being edited. HTML fragments for option lists, the events
	/// table and the scans list are built here as strings and handed to page functions.
	/// </summary>
	class MedicalView : BaseWebView, IDocumentUploadedReceiver, ISaveCancelManageable
	{
		/// <summary>
		/// Both locations come from AssetHelper, so the page this view loads is fixed for every
		/// instance.
		/// </summary>
		public override string Url { get { return AssetHelper.MedicalViewUrl; } }
		public override string  Path { get { return AssetHelper.MedicalViewPath;  } }

		#region Properties & Fields

		/// <summary>
		/// The record being edited. Every Init method and handler dereferences it, so it must be
		/// set before MedicalView_Loaded runs.
		/// </summary>
		private MedicalData		mMedicalData;
		/// <summary>
		/// Tab index passed to medicalView_SelectTab after every other section has been filled.
		/// </summary>
		private int				mSelectedTab;
		/// <summary>
		/// Optional listener. When it is left null, DoSave skips the notification.
		/// </summary>
		private IMedicalUpdatedReceiver mMedicalUpdatedReceiver = null;
        /// <summary>
        /// Age on the receive date (today if that date is unset). It picks the Canadian expiration
        /// rule options and the age bands in the Transport Canada text, so it is recomputed
        /// whenever that date changes.
        /// </summary>
        private int mAge = 0;
        /// <summary>
        /// Set by every editing handler and never cleared here. IsDirty needs it together with the
        /// record's own flag.
        /// </summary>
        private bool mIsDirty = false;
        /// <summary>
        /// Scan that the next EDIT, DELETE, VIEW or upload applies to. Zero means an upload creates
        /// a new scan.
        /// </summary>
        private int mMedicalScanId = 0;

		public MedicalData MedicalData
		{
			get { return mMedicalData; }
			set { mMedicalData = value; }
		}

		/// <summary>
		/// Write-only. Zero always gives a fresh record with default values. A non-zero ID reloads
		/// only when no record is held or the held one has a different ID, so setting the same ID
		/// twice keeps unsaved edits. An ID that ReadSafe cannot find also falls back to a fresh
		/// default record instead of leaving null.
		/// </summary>
		public int MedicalDataId
		{
			set
			{
				if (value == 0)
				{
					mMedicalData = MedicalData.New().PopulateDefaultValues();
				}
				else
				{
					if (mMedicalData == null || mMedicalData.ID != value)
					{
						mMedicalData = MedicalData.ReadSafe(value);
						if (mMedicalData == null)
							mMedicalData = MedicalData.New().PopulateDefaultValues();
					}
				}
			}
		}

		/// <summary>
		/// Write-only. It is read only at the end of InitViewControls, so it has to be set before
		/// the page loads.
		/// </summary>
		public int SelectedTab
		{
			set { mSelectedTab = value; }
		}

		/// <summary>
		/// Write-only and optional. DoSave checks it for null.
		/// </summary>
		public IMedicalUpdatedReceiver MedicalUpdatedReceiver
		{
			set { mMedicalUpdatedReceiver = value; }
		}

		public MedicalView(BaseWebForm webForm, bool pIsModal)
			: base(webForm, pIsModal)
		{
			// The manager is given this view, and the Save, Cancel and Close handlers reach it
			// through SaveCancelManagerInstance.
			saveCancelManagerInstance = new SaveCancelManager(this);
		}

        #endregion

        #region Javascript -triggered method calls

        /// <summary>
        /// Entry point the page calls once its script is ready. No control is filled before this
        /// call.
        /// </summary>
        public void MedicalView_Loaded()
        {
            InitViewControls();
        }

		private void InitViewControls()
		{
			// mAge is computed first because InitBaseOnPopUp and ShowInfoForSelectedCertificate,
			// both reached from the next call, read it. The fallback to today matches the default
			// InitDatePicker later stores, so age and date agree.
			mAge = MedicalData.GetAgeOrMaxValueOnDate(Setting.DateOfBirth,
							mMedicalData.DateReceived ?? DataManager.TodayAsUnspecifiedKind());

			InitCertificationDetailsTab();
			InitMedicalDetailsTab();
			InitImageAndScansTab();

			// Selecting the tab last means the chosen tab is shown only after all three tabs have
			// been populated.
			CallJS("medicalView_SelectTab", new object[] { mSelectedTab }, false);
		}

		/// <summary>
		/// Order matters: the dates are filled first, and InitMedicalTypeTab normalizes DocType and
		/// DocClass before the events table is drawn from them.
		/// </summary>
		private void InitCertificationDetailsTab()
		{
			InitDatePicker();
			InitMedicalCertification();
			InitMedicalTypeTab();
			InitAssociatedEventsList();
		}

		private void InitDatePicker()
		{
			// A missing receive date is written into the record as today, so the picker always has
			// a value to show.
			if (!mMedicalData.DateReceived.HasValue)
				mMedicalData.DateReceived = DataManager.TodayAsUnspecifiedKind();

			// Dates are sent as year, zero-based month and day. A date in March, for example, is
			// sent with a month value of 2.
			CallJS("medicalView_SetDateOfExamination", new object[] {
                    mMedicalData.DateReceived.Value.Year,
                    (mMedicalData.DateReceived.Value.Month - 1), mMedicalData.DateReceived.Value.Day }, false);

			// The second date is optional, and its picker is left untouched when the record has
			// none.
			if (mMedicalData.ExaminationDate.HasValue)
			CallJS("medicalView_SetExaminationDate", new object[] {
                    mMedicalData.ExaminationDate.Value.Year,
					(mMedicalData.ExaminationDate.Value.Month - 1), mMedicalData.ExaminationDate.Value.Day }, false);
		}

		private void InitMedicalCertification()
		{
			CallJS("medicalView_SetMedicalCertificationId", new object[] { mMedicalData.DocNumber }, false);
		}

		/// <summary>
		/// Type, class and base-on options are pushed before ShowInfoForSelectedCertificate, which
		/// describes whatever type and class the record holds after normalization.
		/// </summary>
		private void InitMedicalTypeTab()
		{
			InitDocumentType();
			InitDocumentClass();
			InitBaseOnPopUp();
			InitCustomTypeTab();

			ShowInfoForSelectedCertificate();
		}

		private void InitDocumentType()
		{
			// User did not select any item yet
			if (mMedicalData.DocType == (int)MedicalData.DocTypeVariant.None)
			{
				// A record with no type yet is turned into Custom, so the rest of the view never
				// sees None from a freshly initialized record.
				mMedicalData.DocType = (int)MedicalData.DocTypeVariant.Custom;
			}
			CallJS("medicalView_SetDocumentType", new object[] { mMedicalData.DocType, MedicalData.GetLogoByDocType((MedicalData.DocTypeVariant)mMedicalData.DocType) }, false);
		}

		private void InitDocumentClass()
		{
			// Proper class for CustomType should be zero
			if (mMedicalData.DocClass == 0 && mMedicalData.DocType != (int)MedicalData.DocTypeVariant.Custom)
				mMedicalData.DocClass = 1;

			int[] docClasses = new int[0];

			// Custom records (and None, though InitDocumentType has already replaced it) get no
			// class list at all. Each authority gets its own list of class numbers. For FAA, 1001
			// and 1002 are the two entries that ShowInfoForSelectedCertificate describes as
			// BasicMed.
			switch ((MedicalData.DocTypeVariant)mMedicalData.DocType)
			{
				case MedicalData.DocTypeVariant.None:
				case MedicalData.DocTypeVariant.Custom:
					break;
				case MedicalData.DocTypeVariant.FAA:
					docClasses = new int[] { 1, 2, 3, 1001, 1002 };
					SetDocClassOptions(docClasses);
					break;
				case MedicalData.DocTypeVariant.Easa:
					docClasses = new int[] { 1, 2 };
					SetDocClassOptions(docClasses);
					break;
				case MedicalData.DocTypeVariant.TC:
					docClasses = new int[] { 1, 2, 3, 4 };
					SetDocClassOptions(docClasses);
					break;
				case MedicalData.DocTypeVariant.Casa:
					docClasses = new int[] { 1, 2, 3 };
					SetDocClassOptions(docClasses);
					break;
			}
		}

		/// <summary>
		/// Builds one option tag per class, with a caption from MedicalData for the current type.
		/// For Easa this gives two options, with values 1 and 2. The current DocClass goes as a
		/// separate argument instead of a selected attribute.
		/// </summary>
		private void SetDocClassOptions(int[] pDocClasses)
		{
			StringBuilder sb = new StringBuilder();

			foreach (int certClass in pDocClasses)
			{
				sb.AppendFormat("<option value=\"{0}\">{1}</option>",
					certClass, MedicalData.GetMedicalClassCaption((MedicalData.DocTypeVariant)mMedicalData.DocType, certClass));
			}

			CallJS("medicalView_SetDocumentClass", new object[] { sb.ToString(), mMedicalData.DocClass }, false);
		}

		private void InitBaseOnPopUp()
		{
			StringBuilder sb = new StringBuilder();
			// The list depends only on mAge, and it is rebuilt for every document type, not only
			// TC.
			List<MedicalData.ExpirationRuleVariant> lExpirationRuleVariants = MedicalData.GetCanadaExpirationRuleVariants(mAge);
			
			for (int i = 0; i < lExpirationRuleVariants.Count; i++)
			{
				// Only the entry whose ID equals BasedOn gets the selected attribute. If none
				// matches, no option is marked.
				string strSelected = (lExpirationRuleVariants[i].ID == mMedicalData.BasedOn) ? "selected" : string.Empty;
				// Each label reads "description (N mo)". A rule described as X with 12 months, for
				// example, shows as "X (12 mo)".
				sb.AppendFormat("<option value=\"{0}\" {1}>{2}</option>",
					lExpirationRuleVariants[i].ID, strSelected, string.Format("{0} ({1} mo)", lExpirationRuleVariants[i].Description, lExpirationRuleVariants[i].DurationInMonths));
			}
			CallJS("medicalView_InsertBaseOn", new object[] { sb.ToString() }, false);
		}

		private void InitCustomTypeTab()
		{
			CallJS("medicalView_SetCustomType", new object[] { mMedicalData.CustomType }, false);

			// Empty strings are sent when there is no expiration date, so the page receives three
			// blanks instead of numbers.
			string expiryYear = string.Empty;
			string expiryMonth = string.Empty;
			string expiryDay = string.Empty;

			if (mMedicalData.ExpirationDate.HasValue)
			{
				expiryYear = mMedicalData.ExpirationDate.Value.Year.ToString();
				// Zero-based month, matching the other date calls in this view.
				expiryMonth = (mMedicalData.ExpirationDate.Value.Month - 1).ToString();
				expiryDay = mMedicalData.ExpirationDate.Value.Day.ToString();
			}
			CallJS("medicalView_SetCustomExpiresDate", new object[] { expiryYear, expiryMonth, expiryDay }, false);
		}

		private void InitAssociatedEventsList()
		{
			StringBuilder sb = new StringBuilder();
			sb.Append("<table class=\"table_list_style\">");
			int count = 0;
			foreach (MedicalData.MedicalEvent mEvent in mMedicalData.Events)
			{
				// Rows alternate by position: even rows (0, 2, …) use #EBFBFF, odd rows #E6F5FF.
				// Each row restores its own colour on mouse-out.
				string backgroundColor = (count % 2 == 0) ? "#EBFBFF" : "#E6F5FF";
				sb.AppendFormat("<tr onmouseover=\"$(this).css('background','#80E6FF');\" onmouseout=\"$(this).css('background','{0}');\" bgcolor=\"{0}\" style=\"height:25px;\">", backgroundColor);
				sb.AppendFormat("<td style=\"padding: 5px;\" nowrap>{0}</td>", Core.DateHelper.FormatDateForDisplay(mEvent.EventDate));
				sb.AppendFormat("<td>{0}</td>", mEvent.EventText);

				// The date-picker column appears only for types other than Custom and FAA, and
				// only when a calendar button image is configured. Otherwise each row has just the
				// date and text cells.
				if (mMedicalData.DocType != (int)MedicalData.DocTypeVariant.Custom
							&& mMedicalData.DocType != (int)MedicalData.DocTypeVariant.FAA
							&& RalreviaHelper.Images.BTN_CALENDAR != string.Empty)
				{
					// TemporaryGrounding events get an empty 30-wide cell in place of a picker.
					// Other events carry their date as "year,month-1,day" in a hidden input.
					if (mEvent.EventVariant != MedicalData.MedicalEventVariant.TemporaryGrounding)
						sb.AppendFormat("<td><input type=\"hidden\" style=\"width:24px;height:24px;\" id=\"medical_view_event_date_picker\" value=\"{0}\"/></td>", mEvent.EventDate.Year + "," + (mEvent.EventDate.Month - 1) + "," + mEvent.EventDate.Day);
					else
						sb.AppendFormat("<td width='30'></td>");
				}
				sb.Append("</tr>");
				count++;
			}
			sb.Append("</table>");
			// The last argument is the string "true" when no row was written and "false"
			// otherwise, lower-cased from the bool.
			CallJS("medicalView_InsertMedicalEvents", new object[] {
                    sb.ToString(),
                    RalreviaHelper.Images.BTN_CALENDAR.ToFileUrl(), 
                    RalreviaHelper.Images.BTN_CALENDAR_HIGHLIGHTED.ToFileUrl(), 
                    (count == 0).ToString().ToLowerInvariant() }, false);

		}

		/// <summary>
		/// Changing the exam date recomputes the age and rebuilds the age-based content and the
		/// events list. It does not call CalculateEvents here.
		/// </summary>
		public void MedicalView_DateOfExaminationChanged() // Date of examination
		{
            mIsDirty = true;
			// The first parameter is the picker's date string. It is trimmed before parsing, and
			// the parse result may be null, which the fallback below handles.
			string dateString = CurrentWebForm.ParametersHolderArray[0].ToString().Trim();
			mMedicalData.DateReceived = DateHelper.DateTimeFromDatePicker(dateString);
			mAge = MedicalData.GetAgeOrMaxValueOnDate(Setting.DateOfBirth,
							mMedicalData.DateReceived ?? DataManager.TodayAsUnspecifiedKind());
			InitBaseOnPopUp();
			ShowInfoForSelectedCertificate();
			InitAssociatedEventsList();
		}

		/// <summary>
		/// Only the stored value changes. No other section of this view reads ExaminationDate, so
		/// nothing is re-rendered.
		/// </summary>
		public void MedicalView_ExaminationDateChanged() // Examination Date
		{
            mIsDirty = true;
			string dateString = CurrentWebForm.ParametersHolderArray[0].ToString().Trim();
			mMedicalData.ExaminationDate = DateHelper.DateTimeFromDatePicker(dateString);
		}

		/// <summary>
		/// Same path as MedicalView_ExpirationDateChanged: store the date, recalculate events, then
		/// redraw the events table.
		/// </summary>
		public void MedicalView_CustomExpirationDateChanged()
		{
            mIsDirty = true;
			string dateString = CurrentWebForm.ParametersHolderArray[0].ToString().Trim();
			ExpirationDateChanged(dateString);
			InitAssociatedEventsList();
		}

		public void MedicalView_ExpirationDateChanged()
		{
            mIsDirty = true;
			string dateString = CurrentWebForm.ParametersHolderArray[0].ToString().Trim();
			ExpirationDateChanged(dateString);
			InitAssociatedEventsList();
		}

		/// <summary>
		/// Marks the expiration as user-entered and calls CalculateEvents before returning. Both
		/// callers redraw the events list only after this, so the table reflects the recalculated
		/// events.
		/// </summary>
		private void ExpirationDateChanged(string pDateString)
		{
			mMedicalData.ExpirationDate = DateHelper.DateTimeFromDatePicker(pDateString);
			mMedicalData.IsDateExpiredSetByUser = true;

			mMedicalData.CalculateEvents();
		}

		/// <summary>
		/// The first parameter must be numeric, because Convert.ToInt32 throws on other text.
		/// Unlike an expiration change, CalculateEvents is not called here, and the events table is
		/// just redrawn.
		/// </summary>
		public void MedicalView_BaseOnChanged()
		{
            mIsDirty = true;
			int basedOnId = Convert.ToInt32(CurrentWebForm.ParametersHolderArray[0].ToString());
			mMedicalData.BasedOn = basedOnId;
			InitAssociatedEventsList();
		}

		public void MedicalView_CertificateCategoryChanged()
		{
            mIsDirty = true;
			// The class is reset to 1 before the new type is applied, because each authority's
			// class list starts at 1. The user-set expiration flag becomes true only for Custom.
			MedicalData.DocTypeVariant eDocType = (MedicalData.DocTypeVariant)Convert.ToInt32(CurrentWebForm.ParametersHolderArray[0].ToString());
			mMedicalData.DocClass = 1;
			mMedicalData.IsDateExpiredSetByUser = (eDocType == MedicalData.DocTypeVariant.Custom);

			switch ((int)eDocType)
			{
				// Custom uses class 0, which overrides the reset above. InitDocumentClass keeps
				// zero only for this type.
				case (int)MedicalData.DocTypeVariant.Custom:
					mMedicalData.DocType = (int)MedicalData.DocTypeVariant.Custom;
					mMedicalData.DocClass = 0;
					break;
				// None leaves DocType as it was, and so does any number outside these cases.
				// InitDocumentType below then converts a None record to Custom.
				case (int)MedicalData.DocTypeVariant.None:
					break;
				case (int)MedicalData.DocTypeVariant.FAA:
					mMedicalData.DocType = (int)MedicalData.DocTypeVariant.FAA;
					// Choosing FAA clears the student flag, which only the FAA class 3 text reads.
					mMedicalData.IsStudent = false;
					break;
				case (int)MedicalData.DocTypeVariant.Easa:
					mMedicalData.DocType = (int)MedicalData.DocTypeVariant.Easa;
					break;
				case (int)MedicalData.DocTypeVariant.TC:
					{
						mMedicalData.DocType = (int)MedicalData.DocTypeVariant.TC;

						// TC preselects the first Canadian rule for the current age, or 0 when the
						// list is empty. InitBaseOnPopUp is not re-run here, so the options
						// already on the page stay as they are.
						List<MedicalData.ExpirationRuleVariant> lExpirationRuleVariants = MedicalData.GetCanadaExpirationRuleVariants(mAge);
						mMedicalData.BasedOn = lExpirationRuleVariants.Count > 0 ? lExpirationRuleVariants[0].ID : 0;
						break;
					}
				case (int)MedicalData.DocTypeVariant.Casa:
					mMedicalData.DocType = (int)MedicalData.DocTypeVariant.Casa;
					break;
			}
			// Re-renders the type logo, the class options (class 1 or 0 as set above), the custom
			// fields, the description and the events table in that order.
			InitDocumentType();
			InitDocumentClass();
			InitCustomTypeTab();

			ShowInfoForSelectedCertificate();
			InitAssociatedEventsList();
		}

		public void MedicalView_DocumentClassChanged()
		{
            mIsDirty = true;
			// Numeric class from the page, stored without checking that it belongs to the current
			// type's list. A class outside the list simply gets no class-specific text.
			int classId = Convert.ToInt32(CurrentWebForm.ParametersHolderArray[0].ToString());
			mMedicalData.DocClass = classId;

			ShowInfoForSelectedCertificate();
			InitAssociatedEventsList();
		}

		/// <summary>
		/// Each call pushes one stored text value to its page field. Their order does not matter.
		/// </summary>
		private void InitMedicalDetailsTab()
		{
			InitDoctorField();
			InitCertificateId();
			InitHeight();
			InitWeight();
			InitHair();
			InitEyes();
			InitLimitations();
			InitComments();
		}

		private void InitDoctorField()
		{
			CallJS("medicalView_InitDoctorField", new object[] { mMedicalData.DoctorName }, false);
		}

		private void InitCertificateId()
		{
			CallJS("medicalView_InitCertificateId", new object[] { mMedicalData.DoctorCertificate }, false);
		}

		private void InitHeight()
		{
			CallJS("medicalView_InitHeight", new object[] { mMedicalData.Height }, false);
		}

		private void InitWeight()
		{
			CallJS("medicalView_InitWeight", new object[] { mMedicalData.Weight }, false);
		}

		private void InitHair()
		{
			CallJS("medicalView_InitHair", new object[] { mMedicalData.Hair }, false);
		}

		private void InitEyes()
		{
			CallJS("medicalView_InitEyes", new object[] { mMedicalData.Eyes }, false);
		}

		private void InitLimitations()
		{
			CallJS("medicalView_InitLimitations", new object[] { mMedicalData.Limitations }, false);
		}

		private void InitComments()
		{
			CallJS("medicalView_InitComments", new object[] { mMedicalData.Notes }, false);
		}

		private void InitImageAndScansTab()
		{
			StringBuilder sb = new StringBuilder();

			sb.Append("<div style=\"margin:2px;background-color:#e0f0ff; padding-top:8px;padding-bottom: 8px;\">");
			sb.Append("&nbsp;<a class=\"buttonized\" href=\"?ACTION=ADDSCAN\">&nbsp;&nbsp;Add an image, scan, or document&nbsp;&nbsp;</a>");
			sb.Append("</div>");

			sb.Append("<div style=\"width:530px;margin:2px;height:375px;overflow-y:auto;\">");
			// The scan collection is refreshed before counting, so scans saved or deleted through
			// ProcessRequest or DocumentUploaded appear when the tab is rebuilt.
			mMedicalData.MedicalScans.Refresh();

			if (mMedicalData.MedicalScans.CountFast > 0)
			{
				sb.Append("<table class=\"medicalScanListTable\" cellspacing=\"1\" cellpadding=\"2\" border=\"0\" style=\"width: 512px;\">");

				foreach (Core.DataModels.MedicalScan scan in mMedicalData.MedicalScans)
				{
					sb.Append("<tr>");

					string thumbnailUrl = scan.GetBinaryDataFileName();
                    // A real thumbnail is used only when the stored file name is non-empty and
                    // names an image file. Other documents and scans without a file show the
                    // generic placeholder.
                    if (thumbnailUrl != string.Empty && UserFileHelper.IsImageFile(thumbnailUrl))
					{
						thumbnailUrl = thumbnailUrl.ToFileUrl();
					}
					else
					{
						thumbnailUrl = RalreviaHelper.Images.NO_THUMBNAIL_128.ToFileUrl();
					}

					// The thumbnail links back with ACTION=VIEW and the scan's ID, and
					// ProcessRequest handles the request. The edit and delete links below use the
					// same query form.
					sb.AppendFormat("<td style=\"background-color:#EBFBFF;width:132px; text-align: center;\"><a href=\"?ACTION=VIEW&SCANID={1}\"><img style=\"width:132px;\" src=\"{0}\" alt=\"\"></td>", thumbnailUrl, scan.ID);

					sb.AppendFormat("<td style=\"background-color:#EBFBFF;padding:4px;\">{0}</td>", scan.ScanName);

					string editLink = HtmlGenerator.GetRolloverImage("?ACTION=EDIT&SCANID=" + scan.ID, RalreviaHelper.Images.LOG_EDIT_ROLLED.ToFileUrl(), RalreviaHelper.Images.LOG_EDIT_NORMAL.ToFileUrl(), "Edit");
					sb.AppendFormat("<td style=\"background-color:#EBFBFF;width:32px;\" align=\"center\">{0}</td>", editLink);

					string deleteLink = HtmlGenerator.GetRolloverImage("?ACTION=DELETE&SCANID=" + scan.ID, RalreviaHelper.Images.LOG_DELETE_ROLLED.ToFileUrl(), RalreviaHelper.Images.LOG_DELETE_NORMAL.ToFileUrl(), "Delete");
					sb.AppendFormat("<td style=\"background-color:#EBFBFF;width:32px;\" align=\"center\">{0}</td>", deleteLink);

					sb.Append("</tr>");
				}
				sb.Append("</table>");
			}
			else
			{
				// With no scans, an explanatory notice and the same ADDSCAN link fill the scroll
				// area instead of a table.
				sb.Append("<div class=\"divNoScansFound\" style=\"text-align: center; font-size: 20px; margin-top: 90px;\">");
				sb.Append("<center><table width=\"80%\"><tr><td><center><table class=\"settingsnoticesubbox\"><tr><td align=\"center\"><center>");
				sb.Append("<br/><br/>");
				sb.Append("You can upload scans or photos of your medical certificate or other related documents here.");
				sb.Append("<br/><br/>");
				sb.Append("<a class=\"buttonized\" href=\"?ACTION=ADDSCAN\">&nbsp;&nbsp;Add an image, scan, or document&nbsp;&nbsp;</a>");
				sb.Append("<br/><br/>");
				sb.Append("</center></td></tr></table></center></td></tr></table></center>");
				sb.Append("</div>");
			}

			sb.Append("</div>");

			CallJS("medicalView_InitImageAndScansTab", new object[] { sb.ToString() }, false);
		}

		/// <summary>
		/// Builds the description in three parts: class-specific text, then authority text, then
		/// the general paragraph, joined in that order below. A type or class without a case leaves
		/// its part empty, but the surrounding P tags are still added.
		/// </summary>
		private void ShowInfoForSelectedCertificate()
		{
			string additionalInfo = string.Empty;
			string medCertType = string.Empty;

            string underNormalRegimes = "Under most if not all pilot certification regimes, should your medical situation change, either in a temporary (for example: a cold or flu or use of alcohol) or permanent (for example: onset of heart condition) way while holding a medical certificate, your existing medical certificate may be invalidated should your present medical situation change to the extent that you would not be capable of passing the exam for the medical certificate that you currently hold.  In most if not all medical certification regimes, it is up to the individual pilot to reasonably recognize when ones medical situation changes as such and to report to the relevant authorities as required.";

			switch ((MedicalData.DocTypeVariant)mMedicalData.DocType)
			{
				case MedicalData.DocTypeVariant.FAA:
					{
						medCertType = "The FAA defines a 'calendar month' as such:  for example, if something is issued on Jan 15th and has a validity of 12 calendar months, then its last day of validity is on the last day of the month 12 months forward, or, Jan 31, next year.  If something has a validity of 3 calendar months, and you were issued it on May 1 this year, then the last day that it is valid is August 31 (effectively 4 months duration!)";
						// The class picks the FAA text. Values 1001 and 1002 are the extra FAA
						// options from InitDocumentClass.
						switch (mMedicalData.DocClass)
						{
							case 1:
								additionalInfo = "<H2>FAA First Class Medical</H2><BR/><P>The FAA first class medical certificate is typically required of people engaging in airline pilot and similar profesisonal pilot operations. <P><CENTER><IMG SRC=\"" +RalreviaHelper.Images.MEDICAL_CERTIFICATE_CI1.ToFileUrl() +"\"></CENTER><P>The duration of the first class medical certificate is as follows:  If you have not yet reached your 40th birthday on the date of issue, then it is valid for 12 calendar months.  If you receive the certificate on your 40th birthday or later, then it is valid for 6 calendar months. In the latter case after 6 calendar months, it reverts to a second class medical certificate for another 6 months and then to a third class certificate for another 12 or 48 months, depending on the date of your first class medical exam (if you had not yet reached your 40th birthday by the time of your first class medical exam, then it is valid for a further 48 months, otherwise, 12).</P>";
								break;
							case 2:
								additionalInfo = "<H2>FAA Second Class Medical</H2><BR/><P>The FAA second class medical certificate is typically required of those engaging in flight instruction and those engaging in certain commercial operations.<P><CENTER><IMG SRC=\"" + RalreviaHelper.Images.MEDICAL_CERTIFICATE_CI2.ToFileUrl() + "\"></CENTER><P>It has a validity of 12 calendar months from the date of issue. After 12 months, it reverts to a third class medical certificate.  In other words, if you have not reached your 40th birthday at the time of the issuance of the second-class certificate, then after 12 calendar months, the second class certificate will still be valid as a third class certificate for another 48 months.  If, on the other hand, you have already reached your 40th birthday on the date of issue, then you will have an additional 12 calendar months of third-class certification after the second-class certification period is complete.</P>";
								break;
							case 3:
								{
									// For class 3, the student flag picks between the
									// student-pilot text and the standard third-class text.
									if (mMedicalData.IsStudent)
										additionalInfo = "<H2>FAA Student Pilot Certificate</H2><BR/><P>The FAA student pilot medical certificate, typically printed on orange/yellow paper, is a combination student pilot certificate and third class medical certificate.<P><CENTER><IMG SRC=\"" + RalreviaHelper.Images.MEDICAL_CERTIFICATE_STUDENT.ToFileUrl() + "\"></CENTER><P>The medical certficate portion's validity is equal to that of a standard third class medical certificate.  That is, if you have already reached your 40th birthday at the time it is issued, it is valid for 24 calendar months.  If you have not yet reached your 40th birthday, then it is valid for 60 calendar months.  The duration of the pilot certificate portion is equal to that of the medical certficate portion, except for student pilots seeking a glider rating, balloon rating, or a sport pilot certificate.  In the latter case it is valid for 60 months regardless of age.</P>";
									else
										additionalInfo = "<H2>FAA Third Class Medical</H2><BR/><P>The FAA third class medical certificate is typically required of private pilots and others not giving instruction or flying for compensation or for hire.<P><CENTER><IMG SRC=\"" + RalreviaHelper.Images.MEDICAL_CERTIFICATE_CI3.ToFileUrl() + "\"></CENTER><P>The duration of the third class medical certificate is as follows:  If you have not yet reached your 40th birthday on the date of issue, then it is valid for 60 calendar months.  If you receive the certificate on your 40th birthday or later, then it is valid for 24 calendar months.</P>";
									break;
								}

                            case 1001:
                                additionalInfo = "<h2>BasicMed Comprehensive Medical Examination Checklist (CMEC)</h2>" +
                                                "<br/>" +
                                                "<p>In order to act as PIC under BasicMed, an individual must receive a comprehensive medical examination by a state-licensed physician during the previous 48 months in accordance with 14 CFR 61.23(c)(3)(i).</p>";
                                break;

                            case 1002:
                                additionalInfo = "<h2>BasicMed Course Completion</h2>" +
                                                 "<br/>" +
                                                 "<p>In order to act as PIC under BasicMed, an individual must complete the medical education course during the previous 24 calendar months before and retain a certification of course completion in accordance with 14 CFR 68.3(b)(1).</p>";
                                break;
						}
					}
					break;
				case MedicalData.DocTypeVariant.Easa:
					{
						medCertType = "<H2>EASA Medical Certificates</H2><BR/><P>Users are alerted that in recent years JAR/EASA regulations have been changing rapidly.  Please use the information in this program as a general guide only.  If something changes that this program does not recognize correctly, please contact us and let us know.</P>";
						switch (mMedicalData.DocClass)
						{
							case 1:
								additionalInfo = "The JAR/EASA Class I certificate is typically required for pilots exercising CPL and/or ATPL privileges.  The validity of this depends on whether or not you will be engaging in single pilot commercial operations with passengers.";
								additionalInfo += "<UL class=\"listclass\"><LI>For single-pilot commercial operations with passengers:";
								additionalInfo += "<UL class=\"listclass\"><LI>Under 40 years of age: 12 months from the date of issue<LI>aged 40+: 6 months from the date of issue</UL>";
								additionalInfo += "<LI>For other commercial operations:<UL class=\"listclass\">Under 60 years of age: 12 months from the date of issue<LI>aged 60+: 6 months from the date of issue</UL></UL>";
								break;
							case 2:
								additionalInfo = "The JAR/EASA Class II certificate is typically required of student pilots wishing to solo and for those using a PPL certificate.  The validity is as follows:<UL class=\"listclass\"><LI>Under 40 years of age:  60 months from the date of issue<LI>aged 40-49:  24 months from the date of issue<LI>aged 50+: 12 months from the date of issue</UL>";
								break;
						}
					}
					break;
				case MedicalData.DocTypeVariant.TC:
					{
						// The placeholders depend only on mAge. At 45, for example, the intro
						// reads "40 years of age through 60", {1} becomes 12 (under 60), {2}
						// becomes 6 (not under 40), {7} becomes 24 and {11} becomes 12. Any age of
						// 60 or more, however large, takes the last intro branch.
						medCertType = String.Format("{0}, the maximum period of validity of a medical certificate is " +
										"<ol class=\"listclass\" type=\"a\"><li>{1} months for the holder of an airline transport pilot licence - aeroplane or helicopter;</li>" +
										"<li>{2} months for the holder of an airline transport pilot licence engaged in single-pilot air transport operations;</li>" +
										"<li>{3} months for the holder of a multi-crew pilot licence - aeroplane;</li>" +
										"<li>{4} months for the holder of an multi-crew pilot licence engaged in single-pilot air transport operations;</li>" +
										"<li>{5} months for the holder of a commercial pilot licence - aeroplane or helicopter;</li>" +
										"<li>{6} months for the holder of an commercial pilot licence engaged in single-pilot air transport operations;</li>" +
										"<li>{7} months for the holder of a private pilot licence - aeroplane or helicopter;</li>" +
										"<li>60 months for the holder of a pilot licence - glider;</li>" +
										"<li>{8} months for the holder of a pilot licence - balloon;</li>" +
										"<li>{9} months for the holder of a pilot permit - recreational;</li>" +
										"<li>{10} months for the holder of a pilot permit - gyroplane;</li>" +
										"<li>60 months for the holder of a pilot permit - ultra-light aeroplane;</li>" +
										"<li>60 months for the holder of a flight instructor rating - glider or ultra-light aeroplane;</li>" +
										"<li>12 months for the holder of a flight engineer licence;</li>" +
										"<li>{11} months for the holder of an air traffic controller licence; and</li>" +
										"<li>60 months for the holder of a student pilot permit - aeroplane, helicopter, glider, gyroplane, balloon, or ultra-light aeroplane.</li></ol>",
									mAge < 40 ? "If the holder is less than 40 years of age" : mAge < 60 ? "If the holder is 40 years of age through 60 years of age" : "if the holder is 60 years of age or older",
									mAge < 60 ? 12 : 6, mAge < 40 ? 12 : 6, mAge < 60 ? 12 : 6, mAge < 40 ? 12 : 6, mAge < 60 ? 12 : 6, mAge < 40 ? 12 : 6, mAge < 40 ? 60 : 24, mAge < 40 ? 60 : 24, mAge < 40 ? 60 : 24, mAge < 40 ? 60 : 24, mAge < 40 ? 24 : 12);
						switch (mMedicalData.DocClass)
						{
							case 1:
								additionalInfo = "A Category 1 medical certificate is required for the following licences:<OL class=\"listclass\" TYPE=\"a\"><LI>commercial pilot licence - aeroplane or helicopter; and</LI> <LI>airline transport pilot licence - aeroplane or helicopter.</LI></OL>";
								break;
							case 2:
								additionalInfo = "A Category 1 or 2 medical certificate is required for the following licences:<OL  class=\"listclass\" TYPE=\"a\"><LI>air traffic controller licence; and </LI><LI>flight engineer licence.</LI></OL>";
								break;
							case 3:
								additionalInfo = "A Category 1 or 3 medical certificate is required for the following permits, licences and ratings:<OL class=\"listclass\" TYPE=\"a\"><LI>student pilot permit - helicopter;</LI><LI>pilot permit - gyroplane;</LI><LI>private pilot licence - aeroplane or helicopter;</LI><LI>pilot licence - balloon;</LI><LI>flight instructor rating - glider; and</LI><LI>flight instructor rating - ultra-light aeroplane.</LI></OL>";
								break;
							case 4:
								additionalInfo = "A Category 1, 3 or 4 medical certificate is required for the following permits and licences:<OL class=\"listclass\" TYPE=\"a\"><LI>student pilot permit - aeroplane;</LI><LI>pilot permit - recreational;</LI><LI>student pilot permit or pilot permit - ultra-light aeroplane;</LI><LI>student pilot permit - glider; and</LI><LI>pilot licence - glider.</LI></OL>";
								break;
						}
						// The Transport Canada heading is always added, even when the class
						// matched no case and the body is empty.
						additionalInfo = "<H2>Transport Canada Medical Certificates</H2><BR/><P>" + additionalInfo + "</P>";
					}
					break;
				case MedicalData.DocTypeVariant.Casa:
					medCertType = "<H2>CASA Australia Medical Certificates</H2><BR>";
					break;
				// Covers Custom, None and any unlisted type value, all of which show only a
				// heading.
				default:
					medCertType = "<H2>Custom Medical Certificates</H2><BR>";
					break;
			}
			additionalInfo = additionalInfo + "<P>" + medCertType + "</P>";
			additionalInfo = additionalInfo + "<P>" + underNormalRegimes + "</P>";

			CallJS("medicalView_InsertCertificateDescription", new object[] { additionalInfo }, false);
		}

		public void MedicalView_TextChanged()
		{
			// The first parameter is the number of a MedicalInputField value and the second is the
			// new text, trimmed. int.Parse throws on a non-numeric first parameter.
			MedicalView.MedicalInputField textType = (MedicalView.MedicalInputField)int.Parse(CurrentWebForm.ParametersHolderArray[0].ToString());
			string strNewValue = CurrentWebForm.ParametersHolderArray[1].ToString().Trim();

            // The view is marked dirty before the switch, so an index with no matching case still
            // counts as an edit even though no field changes.
            mIsDirty = true;

            switch (textType)
			{
				case MedicalView.MedicalInputField.MedicalCertificationId:
					mMedicalData.DocNumber = strNewValue;
					break;
				case MedicalView.MedicalInputField.CustomType:
					mMedicalData.CustomType = strNewValue;
					break;
				case MedicalView.MedicalInputField.Doctor:
					mMedicalData.DoctorName = strNewValue;
					break;
				case MedicalView.MedicalInputField.ExaminerCertificate:
					mMedicalData.DoctorCertificate = strNewValue;
					break;
				case MedicalView.MedicalInputField.Height:
					mMedicalData.Height = strNewValue;
					break;
				case MedicalView.MedicalInputField.Weight:
					mMedicalData.Weight = strNewValue;
					break;
				case MedicalView.MedicalInputField.Hair:
					mMedicalData.Hair = strNewValue;
					break;
				case MedicalView.MedicalInputField.Eyes:
					mMedicalData.Eyes = strNewValue;
					break;
				case MedicalView.MedicalInputField.Limitations:
					mMedicalData.Limitations = strNewValue;
					break;
				case MedicalView.MedicalInputField.Comments:
					mMedicalData.Notes = strNewValue;
					break;
			}
		}

		/// <summary>
		/// Requests come from the query links built in InitImageAndScansTab and from help links. An
		/// empty request does nothing.
		/// </summary>
		public override void ProcessRequest(Dictionary<string, string> pActionType)
		{
			if (pActionType.Count == 0)
				return;

			// SCANID is stored before the action switch, so EDIT, DELETE and VIEW all act on the
			// scan named in the same request.
			if (pActionType.ContainsKey("SCANID"))
				mMedicalScanId = Convert.ToInt32(pActionType["SCANID"]);

			switch (pActionType["ACTION"])
			{
				case "ADDSCAN":
                    // Resetting the scan ID makes DocumentUploaded create a new scan instead of
                    // overwriting the last one that was viewed or edited.
                    mMedicalScanId = 0;
					DocumentUploadView docUpload = new DocumentUploadView(CurrentWebForm, true);
					docUpload.DocumentUploadedReceiver = this;
					docUpload.ShowModal("Add image / scan", 600, 300);
					break;
				case "EDIT":
					// The upload dialog is prefilled from the existing scan. Its result reaches
					// DocumentUploaded while mMedicalScanId still holds this scan, so the scan is
					// updated in place.
					MedicalScan medScan = MedicalScan.ReadSafe(mMedicalScanId);
					if (medScan != null)
					{
						docUpload = new DocumentUploadView(CurrentWebForm, true);
						docUpload.DocumentUploadedReceiver = this;
						docUpload.FileName = medScan.GetBinaryDataFileName();
						docUpload.Description = medScan.ScanName;
						docUpload.ShowModal("Edit image / scan", 600, 300);
					}
					break;
				case "DELETE":
					// The scans tab is redrawn whether or not the scan was found.
					medScan = MedicalScan.ReadSafe(mMedicalScanId);
					if (medScan != null)
						medScan.Delete();
					InitImageAndScansTab();
					break;
				case "VIEW":
					medScan = MedicalScan.ReadSafe(mMedicalScanId);
					if (medScan != null)
					{
                        ApplicationHelper.ViewDocument(medScan.GetBinaryDataFileName());
					}
					break;

                case "SHOWHELPBOX":
                    // Needs a HELPTOPIC entry in the same request.
                    ShowHelpBox(pActionType["HELPTOPIC"]);
                    break;
            }
		}

        public void ShowHelpBox(string pHelpTopic)
        {
            // The topic is trimmed and upper-cased, so the match is case-insensitive. Only one
            // topic is known, and anything else shows a not-found message.
            pHelpTopic = pHelpTopic.Trim().ToUpperInvariant();

            string windowTitle = "Help - {0}";
            string helpText = string.Empty;

            switch (pHelpTopic)
            {
                case "MEDICALEXAMINATIONEFFECTIVE":
                    windowTitle = string.Format(windowTitle, RalreviaHelper.TextConstants.HELP_MEDICALEXAMINATIONEFFECTIVE_TITLE);
                    helpText = RalreviaHelper.TextConstants.HELP_MEDICALEXAMINATIONEFFECTIVE_HTML;
                    break;
                default:
                    windowTitle = "Help Topic Not Found";
                    helpText = "The help topic you selected was not found";
                    break;
            }

            HelpView helpView = new HelpView(CurrentWebForm, true);
            // Only the exact upper-case "<UL>" tag gets the class. Lower-case or attributed ul
            // tags are left as they are.
            helpView.HelpText = helpText.Replace("<UL>", "<UL class=\"ulclass\">");
            helpView.ShowModalSuccessTitle(windowTitle, 800, 444);
        }

        /// <summary>
        /// Closing the window takes the same manager path as Cancel.
        /// </summary>
        public void MedicalView_Close()
        {
            MedicalView_Cancel();
        }

        public void MedicalView_Save()
        {
            SaveCancelManagerInstance.TrySave();
        }

        public void MedicalView_Cancel()
        {
            SaveCancelManagerInstance.TryCancel();
        }

        /// <summary>
        /// Unlike MedicalView_Cancel, this bypasses the manager and closes at once.
        /// </summary>
        public void MedicalView_CancelChangesClicked()
        {
            DoCancel();
        }

        public void MedicalView_SaveChangesClicked()
        {
            SaveCancelManagerInstance.TrySave();
        }

        #endregion

        #region IDocumentUploadedReceiver Members

        /// <summary>
        /// mMedicalScanId decides the target: zero creates a new scan with defaults, and any other
        /// value reloads that scan for overwrite.
        /// </summary>
        public void DocumentUploaded(string pFileName, string pDescription)
		{
            MedicalScan scan;

            if (mMedicalScanId == 0)
                scan = MedicalScan.New().PopulateDefaultValues();
            else
                scan = MedicalScan.ReadSafe(mMedicalScanId);

			// A null name becomes empty, and the name is reduced to its final path segment. A path
			// that Path.GetFileName rejects also ends up empty, so nothing is saved and only the
			// list is redrawn.
			string cleanFileName = (pFileName ?? string.Empty).Trim();
			try
			{
				if (cleanFileName != string.Empty)
					cleanFileName = System.IO.Path.GetFileName(cleanFileName);
			}
			catch (Exception)
			{
				cleanFileName = string.Empty;
			}
			if (cleanFileName != string.Empty)
			{
				// The scan is tied to the current record, and its bytes are read from the full
				// path given, not the shortened name. Each save gets a fresh blob ID of 32
				// upper-case hex digits from the GUID's "N" format.
				scan.XID = mMedicalData;
				scan.FileName = cleanFileName;
				scan.ScanName = pDescription;
				scan.ScanImage = File.ReadAllBytes(pFileName);
				scan.BlobIdOfScanImage = Guid.NewGuid().ToString("N").ToUpperInvariant();
				scan.Save();
			}
			// Redrawn after every upload result, including a skipped one.
			InitImageAndScansTab();
		}

		#endregion

		#region ISaveCancelManageable Members

		/// <summary>
		/// Assigned once in the constructor and exposed for the Save and Cancel handlers.
		/// </summary>
		private readonly SaveCancelManager saveCancelManagerInstance;
		public SaveCancelManager SaveCancelManagerInstance { get { return saveCancelManagerInstance; } }

        /// <summary>
        /// Returns an empty string for every state of the view. The record is not checked here.
        /// </summary>
        public string CanSave()
        {
            return string.Empty;
        }

        public void DoSave()
        {
            // Notification and closing happen only after Save returns. The receiver gets the
            // record's ID as read after the save.
            mMedicalData.Save();
            if (mMedicalUpdatedReceiver != null)
                mMedicalUpdatedReceiver.MedicalUpdated(mMedicalData.ID);
            CloseModal(true);
        }

        public bool IsDirty()
        {
            // Both flags must be true. The Init steps write defaults such as today's date and the
            // Custom type into the record, so requiring mIsDirty as well means that opening and
            // closing the view without using a handler never counts as a change.
            return (mMedicalData != null && (mMedicalData.IsDirty && mIsDirty));
        }

        public void DoCancel()
        {
            // Closes without saving. Edits made in this view stay only in the in-memory record.
            CloseModal(true);
        }

        #endregion

		/// <summary>
		/// The explicit numbers are what MedicalView_TextChanged parses from its first parameter,
		/// so renumbering changes which record field a given index writes.
		/// </summary>
		public enum MedicalInputField
		{
			MedicalCertificationId = 0,
			CustomType = 1,
			Doctor = 2,
			ExaminerCertificate = 3,
			Height = 4,
			Weight = 5,
			Hair = 6,
			Eyes = 7,
			Limitations = 8,
			Comments = 9,
		}
    }
}
