/*
 * Edits a single Milestone record inside a hosted web page. The page calls the public
 * MilestoneView_* handlers, which read their arguments from CurrentWebForm.ParametersHolderArray,
 * and link clicks arrive in ProcessRequest as key/value pairs. Each handler changes the in-memory
 * mMilestone, sets mIsDirty, and often calls RenderTabs to push the whole milestone back to the
 * page as JSON. Picking a flight, milestone, aircraft, type or person opens a child modal with
 * this view as its receiver; the slot to fill is recorded first, because the callback only gets an
 * ID. Scan uploads and deletes are written to storage at once, while the milestone itself is
 * written only by DoSave, reached through SaveCancelManager.
 */
using System;
using System.Windows.Forms;
using Dallatix.Classes;
using System.IO;
using Vici.CoolStorage;
using Dallatix.Core.DataModels;
using Dallatix.Core;
using Dallatix.Helpers;
using Dallatix.Core.Ralrevia;
using static Dallatix.Core.Ralrevia.RalreviaHelper;
using System.Collections.Generic;
using System.Text;

namespace Dallatix
{
	/// <summary>
	/// The receiver interfaces let the picker and upload dialogs opened here call back with their
	/// result, and ISaveCancelManageable supplies the save and cancel hooks.
	/// </summary>
	internal class MilestoneView : BaseWebView, ISaveCancelManageable, IFlightSelectedReceiver, IMilestoneSelectedReceiver,
	                               IAircraftSelectedReceiver, IAircraftTypeSelectedReceiver, IPersonSelectedReceiver,
	                               IDocumentUploadedReceiver
	{
		#region Fields

		/// <summary>
		/// The record being edited. It is replaced by the MilestoneId setter, and every page
		/// handler dereferences it, so MilestoneId must be set before the page raises events.
		/// </summary>
		private Milestone mMilestone;
		/// <summary>
		/// Told the saved milestone's ID in DoSave; it may be left unset, in which case no one is
		/// told.
		/// </summary>
		private IMilestoneUpdatedReceiver mMilestoneUpdatedReceiver;
		/// <summary>
		/// The tab shown by MilestoneView_Loaded, numbered 1 to 4 as in MilestoneViewTabs.
		/// </summary>
		private int mSelectedTab = 1;
		/// <summary>
		/// Which Extends slot (1 to 3) the next MilestoneSelected callback fills; ProcessRequest
		/// sets it before opening the picker.
		/// </summary>
		private int mExtendedMilestoneIndex;
		/// <summary>
		/// Which PersonRole slot (1 to 4) the next PersonSelected callback fills, set the same way.
		/// </summary>
		private int mPersonSelectIndex;
		/// <summary>
		/// The view's own change flag, set by the edit handlers; IsDirty reports a change only when
		/// this and the milestone's own flag are both true.
		/// </summary>
		private bool mIsDirty;
		/// <summary>
		/// The scan named by the last SCANID link. A value of 0 makes DocumentUploaded create a new
		/// scan, and ADDSCAN resets it to 0.
		/// </summary>
		private int mMilestoneScanId;

		private int lastAircraftSelectedTag;
		private int lastAircraftTypeSelectedTag;
		private int lastPersonSelectedTag;
		private readonly SaveCancelManager saveCancelManagerInstance;

		#endregion

		#region Constructors

		public MilestoneView(BaseWebForm webForm, bool pIsModal) : base(webForm, pIsModal)
		{
			// Created once per view, with this view as its target; the Save and Cancel handlers
			// route through it.
			saveCancelManagerInstance = new SaveCancelManager(this);
		}

		#endregion

		#region BaseWebView

		public override string Url
		{
			get { return AssetHelper.MilestoneViewUrl; }
		}

        public override string Path
        {
            get { return AssetHelper.MilestoneViewPath; }
        }

		/// <summary>
		/// Requires MilestoneId to have been set, since RenderTabs and InitImageAndScansTab both
		/// read mMilestone. The tab is chosen first, then the data and the scan list are pushed to
		/// the page.
		/// </summary>
		public void MilestoneView_Loaded()
		{
			SelectTab(mSelectedTab);
			RenderTabs();
			InitImageAndScansTab();
		}

		#endregion

		#region Properties

		private Milestone Milestone
		{
			get { return mMilestone; }
			set { mMilestone = value; }
		}

		/// <summary>
		/// A value of 0 always starts a fresh default milestone and drops any current edits. A
		/// different nonzero ID is loaded, falling back to a new milestone when ReadSafe finds
		/// nothing. The current ID keeps the in-memory object, so setting 42 twice reads it only
		/// once and keeps unsaved edits.
		/// </summary>
		public int MilestoneId
		{
			set
			{
				if (value == 0)
				{
					mMilestone = Milestone.New().PopulateDefaultValues();
				}
				else if (mMilestone == null || mMilestone.ID != value)
				{
					mMilestone = Milestone.ReadSafe(value);
					if (mMilestone == null)
					{
						mMilestone = Milestone.New().PopulateDefaultValues();
					}
				}
			}
		}

		public IMilestoneUpdatedReceiver MilestoneUpdatedReceiver
		{
			set { mMilestoneUpdatedReceiver = value; }
		}

		/// <summary>
		/// Only stores the number; it takes effect at the next MilestoneView_Loaded.
		/// </summary>
		public int SelectedTab
		{
			set { mSelectedTab = value; }
		}

		#endregion

		#region Events

		/// <summary>
		/// Maps a tab number to its explanation HTML. Any other number, such as the 0 that
		/// MilestoneView_TabClicked uses for unparsable input, sends an empty explanation, but the
		/// number is still passed to the page.
		/// </summary>
		private void SelectTab(int pSelectedTab)
		{
			var explanationHtml = string.Empty;

			switch (pSelectedTab)
			{
				case 1:
					// Replace is case-sensitive, so only upper-case <UL> tags get the ulclass
					// style.
					explanationHtml = TextConstants.MILESTONE_TABBASICINFORMATION_EXPLANATION.Replace("<UL>", "<UL class=\"ulclass\">");
					break;
				case 2:
					explanationHtml = TextConstants.MILESTONE_TABEXTENDEDINFORMATION_EXPLANATION.Replace("<UL>", "<UL class=\"ulclass\">");
					break;
				case 3:
					explanationHtml = TextConstants.MILESTONE_TABNOTESCOMMENTS_EXPLANATION.Replace("<UL>", "<UL class=\"ulclass\">");
					break;
				case 4:
					explanationHtml = TextConstants.MILESTONE_TABIMAGESANDSCANS_EXPLANATION.Replace("<UL>", "<UL class=\"ulclass\">");
					break;
				default:
					explanationHtml = string.Empty;
					break;
			}

			CallJS("milestoneView_SelectTab", new object[] { pSelectedTab, explanationHtml }, false);
		}

		/// <summary>
		/// Sends the whole milestone plus its lookup lists each time, so a handler that changes a
		/// shown reference calls this to refresh its label. The checkbox, text and role handlers
		/// skip it and leave the page as the user left it.
		/// </summary>
		public void RenderTabs()
		{
			var milestoneJson = mMilestone.ToJson();
			var lookupsJson = Milestone.GetLookupsJson();
			CallJS("milestoneView_Initialize", new object[] { milestoneJson, lookupsJson }, false);
		}

		/// <summary>
		/// Builds the scans tab as HTML on this side: an add button, then one row per scan with
		/// thumbnail, name, edit and delete, or an empty-state panel. Its links carry ACTION and
		/// SCANID values back through ProcessRequest.
		/// </summary>
		private void InitImageAndScansTab()
		{
			StringBuilder imageAndScanBuilder = new StringBuilder();

			imageAndScanBuilder.Append("<div style=\"margin:2px;background-color:#e0f0ff; padding-top:8px;padding-bottom: 8px;\">");
			imageAndScanBuilder.Append("&nbsp;<a class=\"buttonized\" href=\"?ACTION=ADDSCAN\">&nbsp;&nbsp;Add an image, scan, or document&nbsp;&nbsp;</a>");
			imageAndScanBuilder.Append("</div>");

			imageAndScanBuilder.Append("<div style=\"width:530px;margin:2px;height:375px;overflow-y:auto;\">");

			// Reloads the collection so that scans just saved by DocumentUploaded or deleted by
			// ProcessRequest are listed correctly.
			this.mMilestone.MilestoneScans.Refresh();

			if (this.mMilestone.MilestoneScans.CountFast > 0)
			{
				imageAndScanBuilder.Append("<table class=\"milestoneScanListTable\" cellspacing=\"1\" cellpadding=\"2\" border=\"0\" style=\"width: 512px;\">");
				foreach (var scan in this.mMilestone.MilestoneScans)
				{
					imageAndScanBuilder.Append("<tr>");

					var savedFileName = scan.GetBinaryDataFileName();
					// An empty file name, or one that is not an image, gets the placeholder
					// thumbnail; image files are shown as their own thumbnail through a file URL.
					if (savedFileName != String.Empty && UserFileHelper.IsImageFile(savedFileName))
					{
						savedFileName = savedFileName.ToFileUrl();
					}
					else
					{
						savedFileName = Images.NO_THUMBNAIL_128.ToFileUrl();
                    }
					
					// Argument {0} is the thumbnail URL and {1} the scan ID used by the VIEW link.
					imageAndScanBuilder.AppendFormat("<td style=\"background-color:#EBFBFF;width:132px; text-align: center;\"><a href=\"?ACTION=VIEW&SCANID={1}\"><img style=\"width:132px;\" src=\"{0}\" alt=\"\"></td>", savedFileName, scan.ID);

					imageAndScanBuilder.AppendFormat("<td style=\"background-color:#EBFBFF;padding:4px;\">{0}</td>", scan.ScanName);

					var editImage = HtmlGenerator.GetRolloverImage("?ACTION=EDIT&SCANID=" + scan.ID, Images.LOG_EDIT_ROLLED.ToFileUrl(), Images.LOG_EDIT_NORMAL.ToFileUrl(), "Edit");
					imageAndScanBuilder.AppendFormat("<td style=\"background-color:#EBFBFF;width:32px;\" align=\"center\">{0}</td>", editImage);

					var deleteImage = HtmlGenerator.GetRolloverImage("?ACTION=DELETE&SCANID=" + scan.ID, Images.LOG_DELETE_ROLLED.ToFileUrl(), Images.LOG_DELETE_NORMAL.ToFileUrl(), "Delete");
					imageAndScanBuilder.AppendFormat("<td style=\"background-color:#EBFBFF;width:32px;\" align=\"center\">{0}</td>", deleteImage);

					imageAndScanBuilder.Append("</tr>");
				}
				imageAndScanBuilder.Append("</table>");
			}
			else
			{
				imageAndScanBuilder.Append("<div class=\"divNoScansFound\" style=\"text-align: center; font-size: 20px; margin-top: 90px;\">");
				imageAndScanBuilder.Append("<center><table width=\"80%\"><tr><td><center><table class=\"settingsnoticesubbox\"><tr><td align=\"center\"><center>");
				imageAndScanBuilder.Append("<br/><br/>");
				imageAndScanBuilder.Append("You can upload scans or photos of your certificate, license, or other related documents here.");
				imageAndScanBuilder.Append("<br/><br/>");
				imageAndScanBuilder.Append("<a class=\"buttonized\" href=\"?ACTION=ADDSCAN\">&nbsp;&nbsp;Add an image, scan, or document&nbsp;&nbsp;</a>");
				imageAndScanBuilder.Append("<br/><br/>");
				imageAndScanBuilder.Append("</center></td></tr></table></center></td></tr></table></center>");
				imageAndScanBuilder.Append("</div>");
			}

			imageAndScanBuilder.Append("</div>");

			// The finished markup replaces the tab's content, so this can be called again after
			// any change to the scans.
			CallJS("milestoneView_InitImageAndScansTab", new object[] { imageAndScanBuilder.ToString() }, false);
		}

		/// <summary>
		/// Parameter 0 is the tab number; unparsable text becomes 0. mSelectedTab is not updated,
		/// so a later MilestoneView_Loaded shows the tab set before loading.
		/// </summary>
		public void MilestoneView_TabClicked()
		{
			int selectedTab;
			if (!int.TryParse(CurrentWebForm.ParametersHolderArray[0].ToString().Trim(), out selectedTab))
			{
				selectedTab = 0;
			}

			SelectTab(selectedTab);
		}

		/// <summary>
		/// Parameter 0 is the date picker's text, converted by DateHelper; the page is then redrawn
		/// with the stored value.
		/// </summary>
		public void MilestoneView_AssociatedDateChanged()
		{
			this.mIsDirty = true;

			var associatedDate = CurrentWebForm.ParametersHolderArray[0].ToString().Trim();
			mMilestone.AssociatedDate = DateHelper.DateTimeFromDatePicker(associatedDate);

			RenderTabs();
		}

		/// <summary>
		/// The clear handlers null one reference or date and redraw so the page shows it as empty.
		/// </summary>
		public void MilestoneView_AssociatedDateClear()
		{
			this.mIsDirty = true;

			mMilestone.AssociatedDate = null;

			RenderTabs();
		}

		public void MilestoneView_ExpirationDateChanged()
		{
			this.mIsDirty = true;

			var expirationDate = CurrentWebForm.ParametersHolderArray[0].ToString().Trim();
			mMilestone.ExpiresDate = DateHelper.DateTimeFromDatePicker(expirationDate);

			RenderTabs();
		}

		public void MilestoneView_ExpirationDateClear()
		{
			this.mIsDirty = true;

			mMilestone.ExpiresDate = null;

			RenderTabs();
		}

		public void MilestoneView_AssociatedFlightClear()
		{
			this.mIsDirty = true;

			mMilestone.AssociatedFlight = null;

			RenderTabs();
		}

		public void MilestoneView_Extends1IdClear()
		{
			this.mIsDirty = true;

			mMilestone.Extends1 = null;

			RenderTabs();
		}

		public void MilestoneView_Extends2IdClear()
		{
			this.mIsDirty = true;

			mMilestone.Extends2 = null;

			RenderTabs();
		}

		public void MilestoneView_Extends3IdClear()
		{
			mMilestone.Extends3 = null;

			RenderTabs();
		}

		public void MilestoneView_AircraftIdClear()
		{
			this.mIsDirty = true;

			mMilestone.Aircraft = null;

			RenderTabs();
		}

		public void MilestoneView_AircraftTypeIdClear()
		{
			this.mIsDirty = true;

			mMilestone.AircraftType = null;

			RenderTabs();
		}

		/// <summary>
		/// Clearing a person slot drops the whole PersonRole, including its role, so a later
		/// PersonSelected builds a new one.
		/// </summary>
		public void milestoneView_PersonId1Clear()
		{
			this.mIsDirty = true;

			mMilestone.PersonRole1 = null;

			RenderTabs();
		}

		/// <summary>
		/// Parameter 0 is a role ID; unparsable text becomes 0. A null ReadSafe result clears the
		/// role. The role is stored only when slot 1 already holds a PersonRole; otherwise the
		/// choice is dropped. The page is not redrawn.
		/// </summary>
		public void MilestoneView_Role1IdChanged()
		{
			this.mIsDirty = true;

			int roleId;
			if (!int.TryParse(CurrentWebForm.ParametersHolderArray[0].ToString().Trim(), out roleId))
			{
				roleId = 0;
			}

			var role = Role.ReadSafe(roleId);

			if (mMilestone.PersonRole1 != null)
			{
				if (role != null)
				{
					mMilestone.PersonRole1.Role = role;
				}
				else
				{
					mMilestone.PersonRole1.Role = null;
				}
			}
		}

		public void milestoneView_PersonId2Clear()
		{
			this.mIsDirty = true;

			mMilestone.PersonRole2 = null;

			RenderTabs();
		}

		/// <summary>
		/// Same as MilestoneView_Role1IdChanged, for slot 2.
		/// </summary>
		public void MilestoneView_Role2IdChanged()
		{
			this.mIsDirty = true;

			int roleId;
			if (!int.TryParse(CurrentWebForm.ParametersHolderArray[0].ToString().Trim(), out roleId))
			{
				roleId = 0;
			}

			var role = Role.ReadSafe(roleId);

			if (mMilestone.PersonRole2 != null)
			{
				if (role != null)
				{
					mMilestone.PersonRole2.Role = role;
				}
				else
				{
					mMilestone.PersonRole2.Role = null;
				}
			}
		}

		public void MilestoneView_PersonId3Clear()
		{
			this.mIsDirty = true;

			mMilestone.PersonRole3 = null;

			RenderTabs();
		}

		/// <summary>
		/// Same as MilestoneView_Role1IdChanged, for slot 3.
		/// </summary>
		public void MilestoneView_Role3IdChanged()
		{
			this.mIsDirty = true;

			int roleId;
			if (!int.TryParse(CurrentWebForm.ParametersHolderArray[0].ToString().Trim(), out roleId))
			{
				roleId = 0;
			}

			var role = Role.ReadSafe(roleId);

			if (mMilestone.PersonRole3 != null)
			{
				if (role != null)
				{
					mMilestone.PersonRole3.Role = role;
				}
				else
				{
					mMilestone.PersonRole3.Role = null;
				}
			}
		}

		public void MilestoneView_PersonId4Clear()
		{
			this.mIsDirty = true;

			mMilestone.PersonRole4 = null;

			RenderTabs();
		}

		/// <summary>
		/// Same as MilestoneView_Role1IdChanged, for slot 4.
		/// </summary>
		public void MilestoneView_Role4IdChanged()
		{
			this.mIsDirty = true;

			int roleId;
			if (!int.TryParse(CurrentWebForm.ParametersHolderArray[0].ToString().Trim(), out roleId))
			{
				roleId = 0;
			}

			var role = Role.ReadSafe(roleId);

			if (mMilestone.PersonRole4 != null)
			{
				if (role != null)
				{
					mMilestone.PersonRole4.Role = role;
				}
				else
				{
					mMilestone.PersonRole4.Role = null;
				}
			}
		}

		/// <summary>
		/// Only the exact text "1" means checked. Any other value, for example "0" or "true",
		/// stores false. The other checkbox handlers below follow the same rule.
		/// </summary>
		public void MilestoneView_FaaIfrRenewalAirplanesChanged()
		{
			this.mIsDirty = true;

			var isFaaIfrRenewalAirplane = CurrentWebForm.ParametersHolderArray[0].ToString().Trim() == "1";

			mMilestone.IsFaaIfrRenewalAirplane = isFaaIfrRenewalAirplane;
		}

		public void MilestoneView_FaaIfrRenewalHelicoptersChanged()
		{
			this.mIsDirty = true;

			var isFaaIfrRenewalHelicopter = CurrentWebForm.ParametersHolderArray[0].ToString().Trim() == "1";

			mMilestone.IsFaaIfrRenewalHelicopter = isFaaIfrRenewalHelicopter;
		}

		public void MilestoneView_FaaNvgProficiencyCheckAirplanesChanged()
		{
			this.mIsDirty = true;

			var isFaaNvgProficiencyCheckAirplane = CurrentWebForm.ParametersHolderArray[0].ToString().Trim() == "1";

			mMilestone.IsFaaNvgProficiencyCheckAirplane = isFaaNvgProficiencyCheckAirplane;
		}

		public void MilestoneView_FaaNvgProficiencyCheckHelicoptersChanged()
		{
			this.mIsDirty = true;

			var isFaaNvgProficiencyCheckHelicopter = CurrentWebForm.ParametersHolderArray[0].ToString().Trim() == "1";

			mMilestone.IsFaaNvgProficiencyCheckHelicopter = isFaaNvgProficiencyCheckHelicopter;
		}

		public void MilestoneView_FaaEfvsRefresherCourseAirplanesChanged()
		{
			this.mIsDirty = true;

			var isFaaEfvsRefresherCourseAirplane = CurrentWebForm.ParametersHolderArray[0].ToString().Trim() == "1";

			mMilestone.IsFaaEfvsRefresherCourseAirplane = isFaaEfvsRefresherCourseAirplane;
		}

		public void MilestoneView_FaaEfvsRefresherCourseHelicoptersChanged()
		{
			this.mIsDirty = true;

			var isFaaEfvsRefresherCourseHelicopter = CurrentWebForm.ParametersHolderArray[0].ToString().Trim() == "1";

			mMilestone.IsFaaEfvsRefresherCourseHelicopter = isFaaEfvsRefresherCourseHelicopter;
		}

		/// <summary>
		/// Parameter 0 is a MilestoneInputField code and parameter 1 the field's text, which is
		/// trimmed. For example, "4" and " hello " set Comment to "hello". int.Parse throws on a
		/// non-numeric code before the dirty flag is set, and codes outside 0 to 4 mark the view
		/// dirty but change nothing.
		/// </summary>
		public void MilestoneView_TextChanged()
		{
			var fieldTypeInt = int.Parse(CurrentWebForm.ParametersHolderArray[0].ToString().Trim());
			var fieldType = (MilestoneInputField)fieldTypeInt;

			var text = CurrentWebForm.ParametersHolderArray[1].ToString().Trim();

			this.mIsDirty = true;

			switch (fieldType)
			{
				case MilestoneInputField.Type:
					mMilestone.TypeName = text;
					break;
				case MilestoneInputField.Description:
					mMilestone.Description = text;
					break;
				case MilestoneInputField.LicenseNumber:
					mMilestone.LicenseNumber = text;
					break;
				case MilestoneInputField.Agency:
					mMilestone.Agency = text;
					break;
				case MilestoneInputField.Notes:
					mMilestone.Comment = text;
					break;
			}
		}

		/// <summary>
		/// The numeric values must match the field codes the page sends to
		/// MilestoneView_TextChanged.
		/// </summary>
		/// <summary>
		/// The tab numbers SelectTab and the page use.
		/// </summary>
		public enum MilestoneViewTabs
		{
			BASIC = 1,
			EXTENDED = 2,
			NOTES = 3,
			SCANS = 4
		}

		public enum MilestoneInputField
		{
			Type = 0,
			Description = 1,
			LicenseNumber = 2,
			Agency = 3,
			Notes = 4
		}

		#endregion

		#region Implementation

		/// <summary>
		/// An empty dictionary is ignored; otherwise an ACTION key must be present, or the indexer
		/// throws. SCANID is parsed first, and Convert.ToInt32 throws on non-numeric text, so that
		/// EDIT, DELETE and VIEW can use it. Unknown actions do nothing.
		/// </summary>
		public override void ProcessRequest(Dictionary<string, string> pActionType)
		{
			if (pActionType.Count > 0)
			{
				if (pActionType.ContainsKey("SCANID"))
				{
					mMilestoneScanId = Convert.ToInt32(pActionType["SCANID"]);
				}

				switch (pActionType["ACTION"])
				{
					case "SELECTFLIGHT":
						SelectAssociatedFlight();
						break;
					case "EXTENDS1":
						// The slot index is stored before the picker opens, because
						// MilestoneSelected receives only the chosen ID.
						mExtendedMilestoneIndex = 1;
						SelectExtendMilestone();
						break;
					case "EXTENDS2":
						mExtendedMilestoneIndex = 2;
						SelectExtendMilestone();
						break;
					case "EXTENDS3":
						mExtendedMilestoneIndex = 3;
						SelectExtendMilestone();
						break;
					case "SELECTAIRCRAFT":
						SelectAircraft();
						break;
					case "SELECTAIRCRAFTTYPE":
						SelectAircraftType();
						break;
					case "PERSON1":
						mPersonSelectIndex = 1;
						SelectPerson();
						break;
					case "PERSON2":
						mPersonSelectIndex = 2;
						SelectPerson();
						break;
					case "PERSON3":
						mPersonSelectIndex = 3;
						SelectPerson();
						break;
					case "PERSON4":
						mPersonSelectIndex = 4;
						SelectPerson();
						break;
					case "SHOWHELPBOX":
						ShowHelpBox(pActionType["HELPTOPIC"]);
						break;
					case "ADDSCAN":
						// Resets the scan ID so DocumentUploaded creates a new scan instead of
						// overwriting the last one clicked.
						mMilestoneScanId = 0;
						var documentUploadView = new DocumentUploadView(CurrentWebForm, true) { DocumentUploadedReceiver = this };
						documentUploadView.ShowModal("Add image / scan", 600, 300);
						break;
					case "EDIT":
						// Leaves mMilestoneScanId set, so the upload dialog's callback updates
						// this scan; the dialog opens with the scan's current file name and
						// description.
						var milestoneScan = MilestoneScan.ReadSafe(mMilestoneScanId);
						if (milestoneScan != null)
						{
							var editView = new DocumentUploadView(CurrentWebForm, true)
							{
								DocumentUploadedReceiver = this,
								FileName = milestoneScan.GetBinaryDataFileName(),
								Description = milestoneScan.ScanName
							};
							editView.ShowModal("Edit image / scan", 600, 300);
						}
						break;
					case "DELETE":
						// The scan is deleted from storage at once, so cancelling the milestone
						// afterwards does not bring it back; the tab is then rebuilt.
						this.mIsDirty = true;

						var scanToDelete = MilestoneScan.ReadSafe(mMilestoneScanId);
						if (scanToDelete != null)
						{
							scanToDelete.Delete();
						}

						this.InitImageAndScansTab();
						break;
					case "VIEW":
						// Opens the stored file; a missing scan does nothing.
						var scanToView = MilestoneScan.ReadSafe(mMilestoneScanId);

						if (scanToView != null)
						{
							ApplicationHelper.ViewDocument(scanToView.GetBinaryDataFileName());
						}
						break;
				}
			}
		}

		/// <summary>
		/// The topic is trimmed and upper-cased, so " milestoneType" matches; pHelpTopic must not
		/// be null. Most topics fill the title template's {0}, the EFVS topic has its own title
		/// constant, and unknown topics get a not-found message.
		/// </summary>
		public void ShowHelpBox(string pHelpTopic)
		{
			pHelpTopic = pHelpTopic.Trim().ToUpperInvariant();
			var helpTitle = "Help - Career Milestones - {0}";
			var helpText = String.Empty;

			switch (pHelpTopic)
			{
				case "MILESTONETYPE":
					helpTitle = string.Format(helpTitle, "Type");
					helpText = TextConstants.HELP_MILESTONETYPE_HTML;
					break;
				case "MILESTONEDESCRIPTION":
					helpTitle = string.Format(helpTitle, "Description");
					helpText = TextConstants.HELP_MILESTONEDESCRIPTION_HTML;
					break;
				case "MILESTONECERTIFICATENUMBER":
					helpTitle = string.Format(helpTitle, "Certificate Number");
					helpText = TextConstants.HELP_MILESTONECERTIFICATENUMBER_HTML;
					break;
				case "MILESTONEAGENCY":
					helpTitle = string.Format(helpTitle, "Agency");
					helpText = TextConstants.HELP_MILESTONEAGENCY_HTML;
					break;
				case "MILESTONEWHEN":
					helpTitle = string.Format(helpTitle, "When (Date)");
					helpText = TextConstants.HELP_MILESTONEWHEN_HTML;
					break;
				case "MILESTONEEXPIRATION":
					helpTitle = string.Format(helpTitle, "Expiration");
					helpText = TextConstants.HELP_MILESTONEEXPIRATION_HTML;
					break;
				case "MILESTONEMAKESIRRELEVANT":
					helpTitle = string.Format(helpTitle, "Makes Irrelevant");
					helpText = TextConstants.HELP_MILESTONEMAKESIRRELEVANT_HTML;
					break;
				case "MILESTONEAIRCRAFT":
					helpTitle = string.Format(helpTitle, "Aircraft");
					helpText = TextConstants.HELP_MILESTONEAIRCRAFT_HTML;
					break;
				case "MILESTONERESTOREFAAIFR":
					helpTitle = string.Format(helpTitle, "Restores FAA IFR Currency");
					helpText = TextConstants.HELP_MILESTONERESTOREFAAIFR_HTML;
					break;
				case "MILESTONERESTOREFAANVG":
					helpTitle = string.Format(helpTitle, "Restores FAA NVG Currency");
					helpText = TextConstants.HELP_MILESTONERESTOREFAANVG_HTML;
					break;
				case "MILESTONERESTOREFAAEFVS":
					helpTitle = TextConstants.HELP_MILESTONERESTOREFAAEFVS_TITLE;
					helpText = TextConstants.HELP_MILESTONERESTOREFAAEFVS_HTML;
					break;
				default:
					helpTitle = "Help Topic Not Found";
					helpText = "The help topic you selected was not found";
					break;
			}

			// The same ulclass rewrite as SelectTab is applied to the help HTML.
			var helpView = new HelpView(CurrentWebForm, true)
			{
				HelpText = helpText.Replace("<UL>", "<UL class=\"ulclass\">")
			};
			helpView.ShowModalSuccessTitle(helpTitle, 800, 444);
		}

		private void SelectAssociatedFlight()
		{
			// The picker reports back through FlightSelected; the pickers below work the same way
			// with their own callbacks.
			var frm = new SelectFlightView(CurrentWebForm, true) { FlightSelectedReceiver = this };
			frm.ShowModal("Select Flight", 820, 450);
		}

		private void SelectExtendMilestone()
		{
			var frm = new MilestonesListView(CurrentWebForm, true) { MilestoneSelectedReceiver = this };
			frm.ShowModal("Select Milestone", 800, 500);
		}

		private void SelectAircraft()
		{
			var aircraftListView = new AircraftListView(CurrentWebForm, true) { AircraftSelectedReceiver = this };
			aircraftListView.ShowModal("Select Aircraft", 800, 550);
		}

		private void SelectAircraftType()
		{
			var aircraftTypeListView = new AircraftTypeListView(CurrentWebForm, true)
			{
				AircraftTypeSelectedReceiver = this
			};
			aircraftTypeListView.ShowModal("Select aircraft type", 900, 510);
		}

		private void SelectPerson()
		{
			var peopleListView = new PeopleListView(CurrentWebForm, true) { PersonSelectedReceiver = this };
			peopleListView.ShowModal("Select Person", 800, 500);
		}

		/// <summary>
		/// Closing takes the same manager path as Cancel.
		/// </summary>
		public void MilestoneView_Close()
		{
			MilestoneView_Cancel();
		}

		public void MilestoneView_Save()
		{
			SaveCancelManagerInstance.TrySave();
		}

		public void MilestoneView_Cancel()
		{
			SaveCancelManagerInstance.TryCancel();
		}

		/// <summary>
		/// Calls DoCancel directly, closing without going through SaveCancelManager.
		/// </summary>
		public void MilestoneView_CancelChangesClicked()
		{
			DoCancel();
		}

		public void MilestoneView_SaveChangesClicked()
		{
			SaveCancelManagerInstance.TrySave();
		}

		/// <summary>
		/// ReadSafe's result is stored as is, so an ID it cannot find leaves no associated flight.
		/// </summary>
		public void FlightSelected(int pFlightId)
		{
			this.mIsDirty = true;

			var flight = Flight.ReadSafe(pFlightId);
			mMilestone.AssociatedFlight = flight;

			RenderTabs();
		}

		/// <summary>
		/// The slot comes from mExtendedMilestoneIndex. If no EXTENDS action has run, the index is
		/// 0 and nothing is assigned, but the view is still marked dirty and redrawn.
		/// </summary>
		public void MilestoneSelected(int pMilestoneId)
		{
			this.mIsDirty = true;

			var milestone = Milestone.ReadSafe(pMilestoneId);

			switch (mExtendedMilestoneIndex)
			{
				case 1:
					mMilestone.Extends1 = milestone;
					break;
				case 2:
					mMilestone.Extends2 = milestone;
					break;
				case 3:
					mMilestone.Extends3 = milestone;
					break;
			}

			RenderTabs();
		}

		/// <summary>
		/// As with flights, an ID that ReadSafe cannot find leaves no aircraft.
		/// </summary>
		public void AircraftSelected(int pAircraftId)
		{
			this.mIsDirty = true;

			var aircraft = Aircraft.ReadSafe(pAircraftId);

			mMilestone.Aircraft = aircraft;

			RenderTabs();
		}

		public void SetAircraftSelectedTag(int pTag)
		{
			this.lastAircraftSelectedTag = pTag;
		}

		/// <summary>
		/// IDs of 0 or below only set the dirty flag. A master type is converted into an
		/// AircraftType before it is assigned; otherwise the user's own type is read directly. The
		/// page is redrawn only when a type was assigned.
		/// </summary>
		public void AircraftTypeSelected(int pAircraftTypeId, bool pIsMasterType)
		{
			this.mIsDirty = true;

			if (pAircraftTypeId > 0)
			{
				if (pIsMasterType)
				{
					var masterAircraftType = Dallatix.Core.DataModels.Ralrevia.MasterAircraftType.ReadSafe(pAircraftTypeId);

					var aircraftType = masterAircraftType.ToAircraftType();
					mMilestone.AircraftType = aircraftType;
				}
				else
				{
					mMilestone.AircraftType = AircraftType.ReadSafe(pAircraftTypeId);
				}

				RenderTabs();
			}
		}

		public void SetAircraftTypeSelectedTag(int pTag)
		{
			this.lastAircraftTypeSelectedTag = pTag;
		}

		/// <summary>
		/// The slot comes from mPersonSelectIndex. A PersonRole is created only when the slot is
		/// empty, so an existing slot keeps its role and only swaps the person.
		/// </summary>
		public void PersonSelected(int pPersonId)
		{
			this.mIsDirty = true;

			var person = Person.ReadSafe(pPersonId);

			switch (mPersonSelectIndex)
			{
				case 1:
					if (mMilestone.PersonRole1 == null)
					{
						mMilestone.PersonRole1 = new PersonRole();
					}
					mMilestone.PersonRole1.Person = person;
					break;
				case 2:
					if (mMilestone.PersonRole2 == null)
					{
						mMilestone.PersonRole2 = new PersonRole();
					}
					mMilestone.PersonRole2.Person = person;
					break;
				case 3:
					if (mMilestone.PersonRole3 == null)
					{
						mMilestone.PersonRole3 = new PersonRole();
					}
					mMilestone.PersonRole3.Person = person;
					break;
				case 4:
					if (mMilestone.PersonRole4 == null)
					{
						mMilestone.PersonRole4 = new PersonRole();
					}
					mMilestone.PersonRole4.Person = person;
					break;
			}

			RenderTabs();
		}

		public void SetPersonSelectedTag(int pTag)
		{
			this.lastPersonSelectedTag = pTag;
		}

		#endregion

		#region ISaveCancelManageable Implementation

		public SaveCancelManager SaveCancelManagerInstance
		{
			get { return saveCancelManagerInstance; }
		}

		/// <summary>
		/// Returns an empty message whatever the milestone holds.
		/// </summary>
		public string CanSave()
		{
			return string.Empty;
		}

		/// <summary>
		/// The receiver is told after Save, so it gets the ID as it stands after saving; the modal
		/// then closes.
		/// </summary>
		public void DoSave()
		{
			mMilestone.Save();

			if (mMilestoneUpdatedReceiver != null)
			{
				mMilestoneUpdatedReceiver.MilestoneUpdated(mMilestone.ID);
			}

			CloseModal(true);
		}

		/// <summary>
		/// True only when the milestone exists and both its own flag and mIsDirty are set; for
		/// example, mIsDirty true with an unchanged record reports false.
		/// </summary>
		public bool IsDirty()
		{
			return mMilestone != null && (mMilestone.IsDirty && this.mIsDirty == true);
		}

		/// <summary>
		/// Closes without calling Save on the milestone; scans already uploaded or deleted stay as
		/// they are.
		/// </summary>
		public void DoCancel()
		{
			CloseModal(true);
		}

		#endregion

		#region IDocumentUploadedReceiver Implementation

		/// <summary>
		/// Called by the upload dialog opened from ADDSCAN or EDIT. A scan ID of 0 creates a new
		/// scan; otherwise the scan from the last SCANID link is updated. Nothing is stored unless
		/// a usable file name remains, but the tab is rebuilt in every case.
		/// </summary>
		public void DocumentUploaded(string pFileName, string pDescription)
		{
			this.mIsDirty = true;

			MilestoneScan milestoneScan;

			if (this.mMilestoneScanId == 0)
			{
				milestoneScan = MilestoneScan.New().PopulateDefaultValues();
			}
			else
			{
				milestoneScan = MilestoneScan.ReadSafe(this.mMilestoneScanId);
			}

			var actualFileName = (pFileName ?? String.Empty).Trim();

			try
			{
				if (actualFileName != String.Empty)
				{
					// Keeps only the name part, so C:\scans\cert.pdf is stored as cert.pdf; a path
					// that GetFileName rejects becomes empty, and the scan is then not saved.
					actualFileName = System.IO.Path.GetFileName(actualFileName);
				}
			}
			catch (Exception)
			{
				actualFileName = String.Empty;
			}

			if (actualFileName != String.Empty)
			{
				milestoneScan.MILESTONEID = mMilestone;
				milestoneScan.FileName = actualFileName;
				milestoneScan.ScanName = pDescription;
				// The bytes are read from the full path the dialog returned, not from the
				// shortened name.
				milestoneScan.ScanImage = File.ReadAllBytes(pFileName);
				// Each save gets a new blob ID: 32 hex digits with no hyphens, in upper case.
				milestoneScan.BlobIdOfScanImage = Guid.NewGuid().ToString("N").ToUpperInvariant();
				milestoneScan.Save();
			}

			this.InitImageAndScansTab();
		}

		#endregion
	}
}
