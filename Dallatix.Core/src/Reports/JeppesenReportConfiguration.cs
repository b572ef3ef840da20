/*
 * Holds the settings for a Jeppesen-style logbook report: date and page ranges, page order,
 * records per page, comment printing, and which duration and category/class columns appear. The
 * constructor seeds defaults from the logbook's date range and global settings, along with fixed
 * layout values. Load overrides these from stored report settings and then appends the column
 * list, whose duration column and last category column depend on the variants just loaded. Store
 * writes the same scalar settings back under the same keys. PrintComments adds or clears comment
 * entries, and ReportTimeVariant keeps SourceForFAACAT in step.
 */
namespace Dallatix.Core.Reports
{
	using Dallatix.Core.DataModels;
	using Dallatix.Core.Logbook;
	using System;

	public class JeppesenReportConfiguration : ReportConfiguration
	{
		/// <summary>
		/// Chooses whether the duration column reads flight time or block time; it is stored as an
		/// integer, 0 or 1.
		/// </summary>
		public enum ReportTime
		{
			FlightTime,
			BlockTime
		}

		/// <summary>
		/// Chooses whether the last category/class column is glider time or turbine time.
		/// </summary>
		public enum CatClassTime
		{
			GliderTime,
			TurbineTime
		}

		public DateTime StartDate;
		public DateTime EndDate;
		public int FromPage;
		public int ToPage;
		public bool PrintPagesInReverseOrder;
		private bool mPrintComments;
		private ReportTime mReportTimeVariant;
		private CatClassTime mCatClassTimeVariant;

		/// <summary>
		/// Setting true appends one selected entry per user-editable comment type without clearing
		/// first, so setting true twice appends the list twice; setting false empties
		/// CommentsSettings.
		/// </summary>
		public bool PrintComments
		{
			get { return this.mPrintComments; }
			set
			{
				this.mPrintComments = value;
				if (this.mPrintComments)
				{
					foreach (EtcText.EtcTextType etcTextType in EtcText.UserEditableTypeList)
					{
						this.CommentsSettings.Add(
							new DisplayFieldConfiguration(etcTextType.TypeName, etcTextType.TypeId.ToString(), string.Empty, etcTextType.TypeName, true));
					}
				}
				else
				{
					this.CommentsSettings.Clear();
				}
			}
		}

		public bool IsReportTimeVisible
		{
			get
			{
				// Block time counts as visible only when RECORDBLOCKTIME is exactly "YES" or
				// "TIMEONLY".
				return Setting.RECORDBLOCKTIME == "YES" || Setting.RECORDBLOCKTIME == "TIMEONLY";
			}
		}

		public ReportTime ReportTimeVariant
		{
			get { return this.mReportTimeVariant; }
			set
			{
				this.mReportTimeVariant = value;
				// Flight time maps to "F" and block time to "B"; GetFieldNameForFAACATSource maps
				// those letters back to column field names.
				this.SourceForFAACAT = this.mReportTimeVariant == ReportTime.FlightTime ? "F" : "B";
			}
		}

		public CatClassTime CatClassTimeVariant
		{
			get
			{
				return this.mCatClassTimeVariant;
			}
			set
			{
				this.mCatClassTimeVariant = value;
			}
		}

		public JeppesenReportConfiguration()
		{
			DateRange date = DataModels.Flight.GetLogDateRange();
			this.StartDate = date.MinDate;
			this.EndDate = date.MaxDate;
			this.RecordsPerPage = Setting.NUMBEROFENTRIESPERPAGE;
			this.FromPage = 0;
			this.ToPage = 0;
			this.PrintPagesInReverseOrder = false;
			// Going through the property with false clears CommentsSettings.
			this.PrintComments = false;

			this.MarginLeft = 1.5;
			this.MarginRight = 0.4;
			this.CellPadding = 0.1;
			this.FontSize = "-3";
			this.RowHeight = 0.6;

			this.MinCellWidth = 39;
			this.RemarksColumnWidth = 200;

			// This matches the default variant, since an unset mReportTimeVariant is FlightTime
			// (0).
			this.SourceForFAACAT = "F";
		}

		public void Load()
		{
			this.StartDate = ReportSetting.GetDate("JeppesenStartDate", this.StartDate);
			this.EndDate = ReportSetting.GetDate("JeppesenEndDate", this.EndDate);

			this.RecordsPerPage = ReportSetting.GetInt32("JeppesenEntriesPerPage", this.RecordsPerPage);
			this.FromPage = ReportSetting.GetInt32("JeppesenFromPage", this.FromPage);
			this.ToPage = ReportSetting.GetInt32("JeppesenToPage", this.ToPage);
			this.PrintPagesInReverseOrder = ReportSetting.GetBoolean("JeppesenPrintPagesInReverseOrder", this.PrintPagesInReverseOrder);
			// A stored true passes through the property and adds the comment entries.
			this.PrintComments = ReportSetting.GetBoolean("JeppesenPrintComments", this.PrintComments);

			// When block time is not visible, the stored value is ignored. For example,
			// RECORDBLOCKTIME "NO" with a stored 1 still yields FlightTime and SourceForFAACAT
			// "F".
			this.ReportTimeVariant = (ReportTime)(this.IsReportTimeVisible ? ReportSetting.GetInt32("ReportTimeVariant", 0) : 0);
			this.CatClassTimeVariant = (CatClassTime)ReportSetting.GetInt32("CatClassTimeVariant", 0);

			// Columns appear in the order of these Add calls. FieldSettings is not cleared, so
			// each call to Load appends the full set again.
			this.FieldSettings.Add(new DisplayFieldConfiguration("DATE", "FLIGHTDATE", "Year", "DATE", true));
			this.FieldSettings.Add(new DisplayFieldConfiguration("ACTYPE", "ACTYPE", "Year", "AIRCRAFT MAKE AND MODEL", true));
			this.FieldSettings.Add(new DisplayFieldConfiguration("ACREGISTRATION", "ACREG", "Year", "AIRCRAFT IDENT", true));
			// Both airport entries start deselected, with an empty section and caption.
			this.FieldSettings.Add(new DisplayFieldConfiguration("AIRPORT", "ARRIVALAIRPORT", string.Empty, string.Empty, false));
			this.FieldSettings.Add(new DisplayFieldConfiguration("AIRPORT", "DEPARTUREAIRPORT", string.Empty, string.Empty, false));
			this.FieldSettings.Add(new DisplayFieldConfiguration("ROUTING", "ROUTEVIA", "ROUTE OF FLIGHT", "ROUTING", true));

			// The duration column reads TOTALFLIGHTTIME or BLOCKDURATION, the same names
			// GetFieldNameForFAACATSource returns.
			if (this.ReportTimeVariant == ReportTime.FlightTime)
			{
				this.FieldSettings.Add(new DisplayFieldConfiguration("FLIGHTTIME", "TOTALFLIGHTTIME", string.Empty, "DURATION", true));
			}
			else
			{
				this.FieldSettings.Add(new DisplayFieldConfiguration("FLIGHTTIME", "BLOCKDURATION", string.Empty, "DURATION", true));
			}

			// Category/class field names come from a settings lookup by category label rather than
			// being fixed here.
			this.FieldSettings.Add(new DisplayFieldConfiguration("FLIGHTTIME", Setting.GetFAACATField("ASEL"), "AIRCRAFT CATEGORY AND CLASS", "SINGLE ENGINE LAND", true));
			this.FieldSettings.Add(new DisplayFieldConfiguration("FLIGHTTIME", Setting.GetFAACATField("ASES"), "AIRCRAFT CATEGORY AND CLASS", "SINGLE ENGINE SEA", true));
			this.FieldSettings.Add(new DisplayFieldConfiguration("FLIGHTTIME", Setting.GetFAACATField("AMEL"), "AIRCRAFT CATEGORY AND CLASS", "MULTI ENGINE LAND", true));
			this.FieldSettings.Add(new DisplayFieldConfiguration("FLIGHTTIME", Setting.GetFAACATField("AMES"), "AIRCRAFT CATEGORY AND CLASS", "MULTI ENGINE SEA", true));
			this.FieldSettings.Add(new DisplayFieldConfiguration("FLIGHTTIME", Setting.GetFAACATField("Helicopter"), "AIRCRAFT CATEGORY AND CLASS", "ROTOCRAFT HELICOPTER", true));

			// Only one of glider or turbine is added, chosen by the variant loaded above.
			if (this.CatClassTimeVariant == CatClassTime.GliderTime)
			{
				this.FieldSettings.Add(new DisplayFieldConfiguration("FLIGHTTIME", Setting.GetFAACATField("Glider"), "AIRCRAFT CATEGORY AND CLASS", "GLIDER", true));
			}
			else
			{
				this.FieldSettings.Add(new DisplayFieldConfiguration("FLIGHTTIME", Setting.GetFAACATField("Turbine"), "AIRCRAFT CATEGORY AND CLASS", "TURBINE", true));
			}

			this.FieldSettings.Add(new DisplayFieldConfiguration("POSINTEGER", "DAYLANDINGS", "LANDINGS", "DAY", true));
			this.FieldSettings.Add(new DisplayFieldConfiguration("POSINTEGER", "NIGHTLANDINGS", "LANDINGS", "NIGHT", true));

			this.FieldSettings.Add(new DisplayFieldConfiguration("FLIGHTTIME", "SIMULATORTIME", string.Empty, "SIMULATOR", true));

			this.FieldSettings.Add(new DisplayFieldConfiguration("FLIGHTTIME", "NIGHTTIME", "CONDITIONS OF FLIGHT", "NIGHT", true));
			this.FieldSettings.Add(new DisplayFieldConfiguration("FLIGHTTIME", "ACTUALINSTRUMENT", "CONDITIONS OF FLIGHT", "ACTUAL INSTRUMENT", true));
			this.FieldSettings.Add(new DisplayFieldConfiguration("FLIGHTTIME", "SIMINSTRUMENT", "CONDITIONS OF FLIGHT", "SIMULATED INSTRUMENT (HOOD)", true));
			this.FieldSettings.Add(new DisplayFieldConfiguration("POSINTEGER", "APPROACHES", "CONDITIONS OF FLIGHT", "APPROACHES", true));

			// Piloting-time field names come from a separate settings lookup by label.
			this.FieldSettings.Add(new DisplayFieldConfiguration("FLIGHTTIME", Setting.GetFAATPFField("Cross Country"), "TYPE OF PILOTING TIME", "CROSS COUNTRY", true));
			this.FieldSettings.Add(new DisplayFieldConfiguration("FLIGHTTIME", Setting.GetFAATPFField("Solo"), "TYPE OF PILOTING TIME", "SOLO", true));
			this.FieldSettings.Add(new DisplayFieldConfiguration("FLIGHTTIME", Setting.GetFAATPFField("PIC"), "TYPE OF PILOTING TIME", "PILOT IN COMMAND", true));
			this.FieldSettings.Add(new DisplayFieldConfiguration("FLIGHTTIME", Setting.GetFAATPFField("SIC"), "TYPE OF PILOTING TIME", "SECOND IN COMMAND", true));
			this.FieldSettings.Add(new DisplayFieldConfiguration("FLIGHTTIME", Setting.GetFAATPFField("Dual Received"), "TYPE OF PILOTING TIME", "DUAL RECEIVED", true));
			this.FieldSettings.Add(new DisplayFieldConfiguration("FLIGHTTIME", Setting.GetFAATPFField("as Flight Instructor"), "TYPE OF PILOTING TIME", "AS FLIGHT INSTRUCTOR", true));

			this.FieldSettings.Add(new DisplayFieldConfiguration("ETCTEXT", "ETCTEXT", string.Empty, "REMARKS AND ENDORSEMENTS", true));
		}

		public void Store()
		{
			ReportSetting.SetDate("JeppesenStartDate", this.StartDate);
			ReportSetting.SetDate("JeppesenEndDate", this.EndDate);

			ReportSetting.SetInt32("JeppesenEntriesPerPage", this.RecordsPerPage);
			ReportSetting.SetInt32("JeppesenFromPage", this.FromPage);
			ReportSetting.SetInt32("JeppesenToPage", this.ToPage);
			ReportSetting.SetBoolean("JeppesenPrintPagesInReverseOrder", this.PrintPagesInReverseOrder);
			ReportSetting.SetBoolean("JeppesenPrintComments", this.PrintComments);

			// The enums are stored as integers under keys without the Jeppesen prefix, and Load
			// reads them back under those same keys.
			ReportSetting.SetInt32("ReportTimeVariant", (int)this.ReportTimeVariant);
			ReportSetting.SetInt32("CatClassTimeVariant", (int)this.CatClassTimeVariant);
		}

		public static string GetFieldNameForFAACATSource(string sourceForFAACAT)
		{
			// Any value other than "B", including null, gives TOTALFLIGHTTIME.
			return sourceForFAACAT == "B" ? "BLOCKDURATION" : "TOTALFLIGHTTIME";
		}
	}
}
