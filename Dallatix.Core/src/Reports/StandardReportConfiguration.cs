/*
 * Holds the options for a standard logbook report and for a totals generator, and copies the
 * report options to and from the ReportSetting store. The constructor fills in defaults. Load then
 * reads each stored value, passing the field's current value as the fallback, so any key that was
 * never saved keeps its default. Store writes the values back under the same keys. Stored integers
 * become enum members through switches that send unknown numbers to one default member. Load
 * rebuilds the per-field selection list each time from Flight's total display field
 * configurations.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dallatix.Core.DataModels;
using Dallatix.Core.Logbook;
using Dallatix.Core.Totals;

namespace Dallatix.Core.Reports
{
   /// <summary>
   /// Report options kept as public fields. Call Load after construction to replace the defaults
   /// with saved values.
   /// </summary>
   public class StandardReportConfiguration : ReportConfiguration
   {
      /// <summary>
      /// Members are numbered implicitly from 0 (Day) to 3 (Year). Store writes that number under
      /// "GroupByDate". Load maps 1, 2 and 3 back to members and any other stored number to Day.
      /// </summary>
      public enum GroupByVariant
      {
         Day,
         Week,
         Month,
         Year
      }


      /// <summary>
      /// Left is 0, Center is 1 and Right is 2. Load maps a stored 0 or 2 directly and reads any
      /// other number, such as 7, as Center.
      /// </summary>
      public enum HorizontalAlignVariant
      {
         Left,
         Center,
         Right
      }


      /// <summary>
      /// Stored as its implicit number under "ReportType". Load reads 1 to 3 back as ByAircraft,
      /// CareerSummary and Flights, and any other value as ByDate.
      /// </summary>
      public enum TypeVariant
      {
         ByDate,
         ByAircraft,
         CareerSummary,
         Flights
      }


      public TypeVariant ReportType;

      public GroupByVariant GroupBy;

      public DateTime StartDate;

      public DateTime EndDate;

      public bool DisplayDateRange;

      public bool DisplayAircraftTypes;

      public bool DisplayAircraftRegistrations;

      public bool GroupByAircraftGroup;

      public bool GroupByAircraftType;

      public bool GroupByAircraftRegistration;

      public bool DisplayZeroField;

      public bool DisplayGrandTotals;

      public bool DisplayGenerationDate;

      /// <summary>
      /// Load keeps only two values: a stored 1 gives Monday and any other number gives Sunday.
      /// Store writes the DayOfWeek number, so Sunday (0) and Monday (1) round-trip, while a saved
      /// Saturday (6) reloads as Sunday.
      /// </summary>
      public DayOfWeek WeekStart;


      public bool DisplayPilotInfo;

      public HorizontalAlignVariant PilotAlign;

      public string PilotInfo;

      public bool PilotInfoNameInBold;

      /// <summary>
      /// Kept as a string. Both Load and Store pass it through ValidateFontSizeString.
      /// </summary>
      public string PilotInfoFontSize;

      public bool DisplaySignature;

      public string Signature;


      /// <summary>
      /// Empty after construction and filled by Load. Each entry's Selected flag is persisted under
      /// that entry's FieldName.
      /// </summary>
      public List<Logbook.DisplayFieldConfiguration> FieldSettings;

      // Constructors
      public StandardReportConfiguration()
      {
         DateTime Today = DataManager.TodayAsUnspecifiedKind();

         ReportType = TypeVariant.ByDate;
         GroupBy = GroupByVariant.Day;
         StartDate = Today;
         EndDate = Today;
         DisplayDateRange = false;

         DisplayAircraftTypes = false;
         DisplayAircraftRegistrations = false;
         GroupByAircraftGroup = false;
         GroupByAircraftType = true;
         GroupByAircraftRegistration = false;

         DisplayZeroField = false;
         DisplayGrandTotals = true;
         DisplayGenerationDate = true;
         WeekStart = DayOfWeek.Sunday;

         DisplayPilotInfo = true;
         PilotAlign = HorizontalAlignVariant.Center;
         PilotInfo = string.Empty;
         PilotInfoNameInBold = true;
         PilotInfoFontSize = "0";
         DisplaySignature = true;

         FieldSettings = new List<Logbook.DisplayFieldConfiguration>();
      }


      public void Load(bool pIncludeAutoCalculatedFields = false)
      {
         // The fallback is the current value, so a missing key leaves the constructor default in
         // place.
         switch (ReportSetting.GetInt32("ReportType", (int)ReportType))
         {
            case 1:
               ReportType = TypeVariant.ByAircraft;
               break;
            case 2:
               ReportType = TypeVariant.CareerSummary;
               break;
            case 3:
               ReportType = TypeVariant.Flights;
               break;
            default:
               ReportType = TypeVariant.ByDate;
               break;
         }

         switch (ReportSetting.GetInt32("GroupByDate", (int)GroupBy))
         {
            case 1:
               GroupBy = GroupByVariant.Week;
               break;
            case 2:
               GroupBy = GroupByVariant.Month;
               break;
            case 3:
               GroupBy = GroupByVariant.Year;
               break;
            default:
               GroupBy = GroupByVariant.Day;
               break;
         }

         StartDate = ReportSetting.GetDate("StartDate", StartDate);
         EndDate = ReportSetting.GetDate("EndDate", EndDate);
         DisplayDateRange = ReportSetting.GetBoolean("DisplayDateRange", DisplayDateRange);

         DisplayAircraftTypes = ReportSetting.GetBoolean("DisplayAircraft", DisplayAircraftTypes);
         DisplayAircraftRegistrations = ReportSetting.GetBoolean("DisplayRegistration", DisplayAircraftRegistrations);
         // Showing registrations forces aircraft types on, even when "DisplayAircraft" was saved
         // as false.
         if (DisplayAircraftRegistrations)
         {
            DisplayAircraftTypes = true;
         }
         GroupByAircraftGroup = ReportSetting.GetBoolean("GroupByAirGroup", GroupByAircraftGroup);
         GroupByAircraftType = ReportSetting.GetBoolean("GroupByAirType", GroupByAircraftType);
         GroupByAircraftRegistration = ReportSetting.GetBoolean("GroupByAirReg", GroupByAircraftRegistration);

         DisplayZeroField = ReportSetting.GetBoolean("DisplayZero", DisplayZeroField);
         DisplayGrandTotals = ReportSetting.GetBoolean("DisplayGrandTotal", DisplayGrandTotals);
         DisplayGenerationDate = ReportSetting.GetBoolean("ChkGenDate", DisplayGenerationDate);
         if (ReportSetting.GetInt32("WeekStart", (int)WeekStart) == 1)
         {
            WeekStart = DayOfWeek.Monday;
         }
         else
         {
            WeekStart = DayOfWeek.Sunday;
         }

         DisplayPilotInfo = ReportSetting.GetBoolean("DisplayPilotInfo", DisplayPilotInfo);
         switch (ReportSetting.GetInt32("PilotAlign", (int)PilotAlign))
         {
            case 0:
               PilotAlign = HorizontalAlignVariant.Left;
               break;
            case 2:
               PilotAlign = HorizontalAlignVariant.Right;
               break;
            default:
               PilotAlign = HorizontalAlignVariant.Center;
               break;
         }
         // Taken from GetRegistrationInfoBlock rather than from a ReportSetting key, and Store
         // never writes it.
         PilotInfo = ReportConfiguration.GetRegistrationInfoBlock();
         PilotInfoNameInBold = ReportSetting.GetBoolean("FirstBold", PilotInfoNameInBold);
         PilotInfoFontSize = ValidateFontSizeString(ReportSetting.GetString("PilotTextSize", PilotInfoFontSize));
         DisplaySignature = ReportSetting.GetBoolean("DisplaySignature", DisplaySignature);
         // The constructor never assigns Signature, so on a new instance the fallback for a
         // missing key is null.
         Signature = ReportSetting.GetString("SignatureLine", Signature);

         // Names of the additional auto-calculated log fields, gathered into a set so the lookup
         // below is a hash check.
         var namesOfForcedAutoCalculatedFields = new HashSet<string>(Flight.GetAdditionalAutoCalculatedLogFields(Flight.GetLogFields(null, false)).Select(x => x.FieldName).ToList());
         // Each field's selection is read under its own FieldName. When no value is saved, the
         // field defaults to selected unless its name is in the forced set above. For example, a
         // field named in that set starts unselected and every other field starts selected.
         // pIncludeAutoCalculatedFields decides whether Flight includes auto-calculated fields in
         // the list at all.
         FieldSettings = Flight.GetAllTotalDisplayFieldConfigurations(null, pIncludeAutoCalculatedFields)
                               .Select(x => new Logbook.DisplayFieldConfiguration(x.FieldType,
                                                                                  x.FieldName,
                                                                                  x.Section,
                                                                                  x.Caption,
                                                                                  ReportSetting.GetBoolean(x.FieldName, !namesOfForcedAutoCalculatedFields.Contains(x.FieldName))))
                               .ToList();
      }


      /// <summary>
      /// Writes every option Load reads, except PilotInfo, using the same keys, so a Store followed
      /// by a Load on a new instance restores the values.
      /// </summary>
      public void Store()
      {
         ReportSetting.SetInt32("ReportType", (int)ReportType);
         ReportSetting.SetInt32("GroupByDate", (int)GroupBy);
         ReportSetting.SetDate("StartDate", StartDate);
         ReportSetting.SetDate("EndDate", EndDate);
         ReportSetting.SetBoolean("DisplayDateRange", DisplayDateRange);

         ReportSetting.SetBoolean("DisplayAircraft", DisplayAircraftTypes);
         ReportSetting.SetBoolean("DisplayRegistration", DisplayAircraftRegistrations);
         ReportSetting.SetBoolean("GroupByAirGroup", GroupByAircraftGroup);
         ReportSetting.SetBoolean("GroupByAirType", GroupByAircraftType);
         ReportSetting.SetBoolean("GroupByAirReg", GroupByAircraftRegistration);

         ReportSetting.SetBoolean("DisplayZero", DisplayZeroField);
         ReportSetting.SetBoolean("DisplayGrandTotal", DisplayGrandTotals);
         ReportSetting.SetBoolean("ChkGenDate", DisplayGenerationDate);
         ReportSetting.SetInt32("WeekStart", (int)WeekStart);

         ReportSetting.SetBoolean("DisplayPilotInfo", DisplayPilotInfo);
         ReportSetting.SetInt32("PilotAlign", (int)PilotAlign);
         ReportSetting.SetBoolean("FirstBold", PilotInfoNameInBold);
         // The size is validated again here because the public field may have been changed since
         // Load.
         ReportSetting.SetString("PilotTextSize", ValidateFontSizeString(PilotInfoFontSize));
         ReportSetting.SetBoolean("DisplaySignature", DisplaySignature);
         ReportSetting.SetString("SignatureLine", Signature);

         // Only the fields currently in FieldSettings are written. If Load was never called, the
         // list is empty and no field keys are touched.
         foreach (Logbook.DisplayFieldConfiguration Field in FieldSettings)
         {
            ReportSetting.SetBoolean(Field.FieldName, Field.Selected);
         }
      }
   }


   /// <summary>
   /// Options handed to the totals generator.
   /// </summary>
   public class TotalsGeneratorOptions : GeneratorOptions
   {
      /// <summary>
      /// There is no initializer, so this stays null until it is assigned. Because it is a set, a
      /// repeated column number is kept only once.
      /// </summary>
      public HashSet<int> SelectedColumns { get; set; }


      /// <summary>
      /// Like SelectedColumns, this is null until assigned and holds each row number at most once.
      /// </summary>
      public HashSet<int> SelectedRows { get; set; }


      public int SelectedFieldIndex { get; set; }


      /// <summary>
      /// Starts as the saved totals variant; the generator takes the rows and columns from it.
      /// </summary>
      public TotalsVariantConfiguration TotalsVariantConfiguration { get; set; } = TotalsSettings.GetVariantConfiguration();
   }
}
