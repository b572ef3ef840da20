/*
 * Holds the logbook report settings on top of ReportConfiguration and moves them to and from
 * ReportSetting by string key. Load reads every value, turns stored integers back into enum
 * members, and replaces non-positive margins, row height and cell padding with defaults. It then
 * rebuilds the field and comment selection lists, and Store writes the same keys back. Setting the
 * page format or orientation through its property recomputes PageWidth and PageHeight from a fixed
 * table, which LogbookPdfRow uses to decide when a row spills onto another page.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Dallatix.Core;
using Dallatix.Core.DataModels;
using Dallatix.Core.Logbook;

namespace Dallatix.Core.Reports
{
	public class LogbookReportConfiguration : ReportConfiguration
	{
		/// <summary>
		/// Store saves these enums as integers, and Load turns any unknown integer into the enum's
		/// zero-valued member.
		/// </summary>
		public enum LogoSetting
		{
			Default = 0,
			None
		}

		public enum AddressSetting
		{
			None = 0,
			Default,
			Custom
		}

		public enum PageRangeSetting
		{
			DoNotShow = 0,
			ShowOnlyPageNumber,
			ShowPageNumberWithLetter
		}

		public enum TotalsSetting
		{
			Default = 0,
			OnlyFilteredFlights,
			IncludeAllPreviousFlights,
			IncludeFilteredPreviousFlights
		}

		public enum PageFormat
		{
			A4 = 0,
			Letter,
			Legal,
			Custom1,
			Custom2,
			Custom3,
		}

		public enum PageOrientation
		{
			Landscape = 0,
			Portrait
		}

		public LogoSetting ReportLogoSetting;
		public AddressSetting ShowAddressContactConfig;
		public bool ShowGeneratedOn;
		public bool ShowSignCertify;
		/// <summary>
		/// Captions for the certification block; Load fills them with its own wording when nothing
		/// is stored.
		/// </summary>
		public string SignCertifyCaption1;
		public string SignCertifyCaption2;
		public PageRangeSetting ReportPageRangeSetting;
		public TotalsSetting ReportTotalsSetting;
		private PageFormat mReportPageFormat;
		/// <summary>
		/// Public, so it can be written directly, but only the ReportPageOrientation setter also
		/// recomputes PageWidth and PageHeight.
		/// </summary>
		public PageOrientation mReportPageOrientation;
		public string PilotInfo;

		/// <summary>
		/// Each set recomputes the page size from the new format and the current orientation.
		/// </summary>
		public PageFormat ReportPageFormat
		{
			get { return mReportPageFormat; }
			set
			{
				mReportPageFormat = value;
				RecalculatePageSize();
			}
		}

		public PageOrientation ReportPageOrientation
		{
			get { return mReportPageOrientation; }
			set
			{
				mReportPageOrientation = value;
				RecalculatePageSize();
			}
		}

		public LogbookReportConfiguration() : base()
		{
			ReportLogoSetting = LogoSetting.Default;
			ReportPageRangeSetting = PageRangeSetting.DoNotShow;
			ShowGeneratedOn = false;
			ShowSignCertify = false;
			SignCertifyCaption1 = string.Empty;
			SignCertifyCaption2 = string.Empty; ;
			ShowAddressContactConfig = AddressSetting.None;
			ReportTotalsSetting = TotalsSetting.Default;
			// Both go through the properties. The format set already computes 842 by 595 for A4,
			// since the orientation field still holds 0, Landscape; the orientation set then
			// recomputes the same size.
			ReportPageFormat = PageFormat.A4;
			ReportPageOrientation = PageOrientation.Landscape;
			PilotInfo = string.Empty;
		}

		public void Load()
		{
			// Each read passes a default for its key; the captions default to a certification
			// sentence and a signature line.
			ShowGeneratedOn = ReportSetting.GetBoolean("ShowGeneratedOn", false);
			ShowSignCertify = ReportSetting.GetBoolean("ShowSignCertify", false);
			SignCertifyCaption1 = ReportSetting.GetString("SignCertifyCaption1", "I certify that the statements made by me on this form are true.");
			SignCertifyCaption2 = ReportSetting.GetString("SignCertifyCaption2", "Pilot's signature ____________________________________");

			// Stored integers map back by value; any number outside the enum, such as 7, becomes
			// None rather than an undefined member.
			int enumIndex = ReportSetting.GetInt32("ShowAddressContactConfig", (int)AddressSetting.None);
			switch (enumIndex)
			{
				case 0: ShowAddressContactConfig = AddressSetting.None; break;
				case 1: ShowAddressContactConfig = AddressSetting.Default; break;
				case 2: ShowAddressContactConfig = AddressSetting.Custom; break;
				default: ShowAddressContactConfig = AddressSetting.None; break;
			}

			enumIndex = ReportSetting.GetInt32("ReportPageRangeSetting", (int)PageRangeSetting.DoNotShow);
			switch (enumIndex)
			{
				case 0: ReportPageRangeSetting = PageRangeSetting.DoNotShow; break;
				case 1: ReportPageRangeSetting = PageRangeSetting.ShowOnlyPageNumber; break;
				case 2: ReportPageRangeSetting = PageRangeSetting.ShowPageNumberWithLetter; break;
				default: ReportPageRangeSetting = PageRangeSetting.DoNotShow; break;
			}

			enumIndex = ReportSetting.GetInt32("ReportLogoSetting", (int)LogoSetting.Default);
			switch (enumIndex)
			{
				case 0: ReportLogoSetting = LogoSetting.Default; break;
				case 1: ReportLogoSetting = LogoSetting.None; break;
				default: ReportLogoSetting = LogoSetting.Default; break;
			}

			enumIndex = ReportSetting.GetInt32("ReportTotalsSetting", (int)TotalsSetting.Default);
			switch (enumIndex)
			{
				case 0: ReportTotalsSetting = TotalsSetting.Default; break;
				case 1: ReportTotalsSetting = TotalsSetting.OnlyFilteredFlights; break;
				case 2: ReportTotalsSetting = TotalsSetting.IncludeAllPreviousFlights; break;
				case 3: ReportTotalsSetting = TotalsSetting.IncludeFilteredPreviousFlights; break;
				default: ReportTotalsSetting = TotalsSetting.Default; break;
			}
			// RecordsPerPage is taken as stored, with a default of 0 and no range check.
			RecordsPerPage = ReportSetting.GetInt32("RecordsPerPage", 0);
			MarginLeft = ReportSetting.GetDouble("MarginLeft", 0.5);
			// A zero or negative margin is replaced by 0.5, so Load never leaves a non-positive
			// margin.
			if (MarginLeft <= 0)
				MarginLeft = 0.5;
			MarginRight = ReportSetting.GetDouble("MarginRight", 0.5);
			if (MarginRight <= 0)
				MarginRight = 0.5;
			MarginTop = ReportSetting.GetDouble("MarginTop", 0.5);
			if (MarginTop <= 0)
				MarginTop = 0.5;
			MarginBottom = ReportSetting.GetDouble("MarginBottom", 0.5);
			if (MarginBottom <= 0)
				MarginBottom = 0.5;
			// Format is set before orientation. The format setter computes the size with the old
			// orientation, and the orientation setter then recomputes it with both final values.
			enumIndex = ReportSetting.GetInt32("ReportPageFormat", (int)PageFormat.A4);
			switch (enumIndex)
			{
				case 0: ReportPageFormat = PageFormat.A4; break;
				case 1: ReportPageFormat = PageFormat.Letter; break;
				case 2: ReportPageFormat = PageFormat.Legal; break;
				case 3: ReportPageFormat = PageFormat.Custom1; break;
				case 4: ReportPageFormat = PageFormat.Custom2; break;
				case 5: ReportPageFormat = PageFormat.Custom3; break;
				default: ReportPageFormat = PageFormat.A4; break;
			}
			// The fallback is the integer 0, which this switch maps to Landscape.
			enumIndex = ReportSetting.GetInt32("ReportPageOrientation", (int)TotalsSetting.Default);
			switch (enumIndex)
			{
				case 0: ReportPageOrientation = PageOrientation.Landscape; break;
				case 1: ReportPageOrientation = PageOrientation.Portrait; break;
				default: ReportPageOrientation = PageOrientation.Landscape; break;
			}
			// The current FontSize is the fallback, and the stored value goes through
			// ValidateFontSizeString before it is used.
			FontSize = ValidateFontSizeString(ReportSetting.GetString("FontSize", FontSize));
			RowHeight = ReportSetting.GetDouble("RowHeight", 0.5);
			if (RowHeight <= 0)
				RowHeight = 0.5;
			CellPadding = ReportSetting.GetDouble("CellPadding", 0.3);
			if (CellPadding <= 0)
				CellPadding = 0.3;

			// Built from the current application user data on every load; Store does not write it.
			PilotInfo = GetRegistrationInfoBlock();

			//Display settings
			FieldSettings.Clear();
			// The list is rebuilt from scratch: one entry per log field, selected when
			// ReportSetting holds true under the field's name, then ETCTEXT, which is not a log
			// field.
			List<LogFieldConfiguration> logFields = Flight.GetLogFields(null, false);
			foreach (LogFieldConfiguration field in logFields)
			{
				FieldSettings.Add(new DisplayFieldConfiguration(field.TypeName, field.FieldName, field.Section, field.Caption, ReportSetting.GetBoolean(field.FieldName, false)));
			}
			//Adding Comments / ETCTEXT specially since it is not a real log field
			FieldSettings.Add(new DisplayFieldConfiguration("ETCTEXT", "ETCTEXT", string.Empty, "Remarks and Endorsements", ReportSetting.GetBoolean("ETCTEXT", false)));

			//need to eliminate duplicates from field list
			List<DisplayFieldConfiguration> fields = new List<DisplayFieldConfiguration>();
			// Keeps the first entry for each FieldName and the original order, so if the log
			// fields already include ETCTEXT, the appended one is dropped. LogbookPdfRow lays out
			// columns in this order.
			List<string> tempFieldNameList = new List<string>();
			foreach (DisplayFieldConfiguration config in FieldSettings)
			{
				if (!tempFieldNameList.Contains(config.FieldName))
				{
					fields.Add(config);
					tempFieldNameList.Add(config.FieldName);
				}
			}
			FieldSettings = fields;

			//Preferences for the etc log comments / types
			//For now it is just a pass through of the raw types
			foreach (EtcText.EtcTextType etcType in EtcText.UserEditableTypeList)
			{
				// Each comment type becomes an entry whose field name is its id as text, and its
				// selection is read under the type name.
				CommentsSettings.Add(new DisplayFieldConfiguration(etcType.TypeName, etcType.TypeId.ToString(), string.Empty, etcType.TypeName, ReportSetting.GetBoolean(etcType.TypeName, false)));
			}
		}

		/// <summary>
		/// Writes the keys Load reads, with enums as their integer values. Field selections go
		/// under FieldName and comment selections under FieldType, and FontSize is validated before
		/// it is written.
		/// </summary>
		public void Store()
		{
			ReportSetting.SetBoolean("ShowGeneratedOn", ShowGeneratedOn);
			ReportSetting.SetBoolean("ShowSignCertify", ShowSignCertify);
			ReportSetting.SetString("SignCertifyCaption1", SignCertifyCaption1);
			ReportSetting.SetString("SignCertifyCaption2", SignCertifyCaption2);
			ReportSetting.SetInt32("ShowAddressContactConfig", (int)ShowAddressContactConfig);
			ReportSetting.SetInt32("ReportPageRangeSetting", (int)ReportPageRangeSetting);
			ReportSetting.SetInt32("ReportLogoSetting", (int)ReportLogoSetting);
			ReportSetting.SetInt32("ReportTotalsSetting", (int)ReportTotalsSetting);
			ReportSetting.SetInt32("RecordsPerPage", RecordsPerPage);
			ReportSetting.SetDouble("MarginLeft", MarginLeft);
			ReportSetting.SetDouble("MarginRight", MarginRight);
			ReportSetting.SetDouble("MarginTop", MarginTop);
			ReportSetting.SetDouble("MarginBottom", MarginBottom);
			ReportSetting.SetDouble("RowHeight", RowHeight);
			ReportSetting.SetDouble("CellPadding", CellPadding);
			ReportSetting.SetInt32("ReportPageFormat", (int)ReportPageFormat);
			ReportSetting.SetInt32("ReportPageOrientation", (int)ReportPageOrientation);
			ReportSetting.SetString("FontSize", ValidateFontSizeString(FontSize));
			foreach (DisplayFieldConfiguration setting in FieldSettings)
			{
				ReportSetting.SetBoolean(setting.FieldName, setting.Selected);
			}
			foreach (DisplayFieldConfiguration setting in CommentsSettings)
			{
				ReportSetting.SetBoolean(setting.FieldType, setting.Selected);
			}
		}

		/// <summary>
		/// Each non-empty value is added after a line break, so the result starts with one whenever
		/// anything is present and is empty when all five are empty. Example: with only company "A"
		/// and phone "B" set, the result is NewLine + "A" + NewLine + "B".
		/// </summary>
		protected string GetRegistrationInfoBlock()
		{
			//Get the Registration Info for the current user
			string companyAddress = string.Empty;
			ApplicationData currentUserData =  ApplicationData.Instance;
			
			if (currentUserData.Company != string.Empty)
			{
				companyAddress = companyAddress + System.Environment.NewLine + currentUserData.Company;
			}

			if (currentUserData.Address != string.Empty)
			{
				// CRLF and LFCR pairs are replaced before single CR or LF, so each pair becomes
				// one space and the address stays on one line.
				companyAddress = companyAddress + System.Environment.NewLine + currentUserData.Address.Replace("\r\n", " ").Replace("\n\r", " ").Replace("\n", " ").Replace("\r", " ");
			}

			if (currentUserData.UserEmail != string.Empty)
			{
				companyAddress = companyAddress + System.Environment.NewLine + currentUserData.UserEmail;
			}

			if (currentUserData.Phone != string.Empty)
			{
				companyAddress = companyAddress + System.Environment.NewLine + currentUserData.Phone;
			}

			if (currentUserData.Fax != string.Empty)
			{
				companyAddress = companyAddress + System.Environment.NewLine + currentUserData.Fax;
			}

			return companyAddress;
		}

		/// <summary>
		/// For each format, landscape swaps the portrait width and height; a format not listed
		/// leaves PageWidth and PageHeight as they were.
		/// </summary>
		private void RecalculatePageSize()
		{
			//Calculate the actual page measurements
			switch (ReportPageFormat)
			{
				case PageFormat.A4:
					if (ReportPageOrientation == PageOrientation.Portrait)
					{
						PageWidth = 595;
						PageHeight = 842;
					}
					else
					{
						PageWidth = 842;
						PageHeight = 595;
					}
					break;
				case PageFormat.Letter:
					if (ReportPageOrientation == PageOrientation.Portrait)
					{
						PageWidth = 612.5;
						PageHeight = 791;
					}
					else
					{
						PageWidth = 791;
						PageHeight = 612.5;
					}
					break;
				case PageFormat.Legal:
					if (ReportPageOrientation == PageOrientation.Portrait)
					{
						PageWidth = 612.5;
						PageHeight = 1009;
					}
					else
					{
						PageWidth = 1009;
						PageHeight = 612.5;
					}
					break;
				case PageFormat.Custom1:
					if (ReportPageOrientation == PageOrientation.Portrait)
					{
						PageWidth = 791;
						PageHeight = 1225;
					}
					else
					{
						PageWidth = 1225;
						PageHeight = 791;
					}
					break;
				case PageFormat.Custom2:
					if (ReportPageOrientation == PageOrientation.Portrait)
					{
						PageWidth = 1225;
						PageHeight = 1584.7;
					}
					else
					{
						PageWidth = 1584.7;
						PageHeight = 1225;
					}
					break;
				case PageFormat.Custom3:
					if (ReportPageOrientation == PageOrientation.Portrait)
					{
						PageWidth = 1584.7;
						PageHeight = 2449.44;
					}
					else
					{
						PageWidth = 2449.44;
						PageHeight = 1584.7;
					}
					break;
				default:
					break;
			}
		}
	}
}
