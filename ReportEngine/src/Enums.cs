/*
 * Declares the fixed option sets that report settings choose from: cover page, page format and
 * orientation, page numbering, measurement units, rounding, sortie counting, totals, page breaks,
 * zero-value display, and where durations and start/finish times come from. Most members carry a
 * System.ComponentModel Description attribute holding a readable label. Some enums give explicit
 * numbers, so reordering their members keeps each number. The others number implicitly from zero,
 * so their values follow declaration order.
 */
using System.Linq;

namespace ReportEngine
{
        using System.ComponentModel;

        /// <summary>
        /// Implicit values: None is 0, Name is 1 and FromSetup is 2. None has no Description
        /// attribute, unlike the other two.
        /// </summary>
        public enum Contact
        {
            None,

            [Description("Name only")]
            Name,

            [Description("Default (from Setup)")]
            FromSetup,
        }

        public enum CountingSorties
        {
            [Description("Count each logged flight record as a 'Sortie'")]
            CountAsSortie = 0,
            /// <summary>
            /// With this setting a record flown A to B to C counts as two sorties. CountAsSortie
            /// counts that same record as one.
            /// </summary>
            [Description("Count each flight leg as a separate sortie (so, A to B to C counts as 2 sorties)")]
            CountAsSeparateSortie = 1,
        }

        public enum CoverPage
        {
            [Description("No Cover Page")]
            NoCoverPage = 0,
            [Description("No Cover Page, but include a blank page as page 1")]
            BlankCoverPage = 1,
            [Description("Include cover page")]
            IncludeCoverPage = 2,
        }

        /// <summary>
        /// Every member is implicitly numbered from zero. The first six run from Default at 0 to
        /// LesserOfFlightOrBlockTimeIgnoreZero at 5.
        /// </summary>
        public enum DurationSource
        {
            Default,
            FlightTime,
            BlockTime,
            GreaterOfFlightOrBlockTime,
            LesserOfFlightOrBlockTime,
            /// <summary>
            /// The unnumbered members below continue from this one's 5: Database is 6, up to
            /// UseFlightDuration at 11. Inserting a member anywhere above shifts all of them.
            /// </summary>
            LesserOfFlightOrBlockTimeIgnoreZero,
            // Members the core's report generators (003) name.
            Database, MaximumFlightAndBlockTime, MinimumButNotZeroFlightAndBlockTime, MinimumFlightAndBlockTime, TimesBefore2021, UseFlightDuration
        }
        public enum FlightTimeRounding
        {
            [Description("Round down (cut off everything after decimal point)")]
            RoundDown = 0,
            [Description("Normal rounding (round up >= .5)")]
            NormalRounding = 1,
            [Description("No rounding (use default flight time format)")]
            NoRounding = 2
        }

        /// <summary>
        /// Custom sits beside the three fixed paper sizes as value 3.
        /// </summary>
        public enum Format
        {
            A4 = 0,
            Letter = 1,
            Legal = 2,
            Custom = 3
        }

        public enum MeasurementUnit
        {
            [Description("DTP points")]
            DTPpoint = 0,
            [Description("Inches (Imperial)")]
            Inches = 1,
            [Description("Millimeters (Metric)")]
            Millimeters = 2,
            [Description("Centimeters (Metric)")]
            Centimeters = 3
        }

        public enum Orientation
        {
            Landscape = 0,
            Portrait = 1
        }

        public enum PageNumber
        {
            [Description("Do not show page number")]
            None = 0,
            [Description("Show only page number")]
            Curent = 1,
            [Description("Show current/total number of pages")]
            CurrentTotal = 2,
        }

        public enum PageNumberPosition
        {
            [Description("Top right")]
            TopRight = 0,
            [Description("Bottom right")]
            BottomRight = 1,
        }

        /// <summary>
        /// Implicitly numbered from Report at 0 to CustomFields at 3.
        /// </summary>
        public enum ReportOptionCategory
        {
            Report,
            Generator,
            CoverPage,
            CustomFields
        }

        /// <summary>
        /// Implicit values run from Step at 0 to StartFinishTimes at 13, so appending keeps the
        /// existing numbers but inserting does not.
        /// </summary>
        public enum ReportOptionType
        {
            Step,
            Margin,
            SingleSelect,
            MultiSelect,
            Toggle,
            PageFormat,
            PilotsSignature,
            Image,
            DateRange,
            FlightSignature,
            Headers,
            CustomFields,
            FlightDuration,
            StartFinishTimes
        }

        public enum StartFinishTimeSource
        {
            Default,
            Flight,
            Block,
            PreferFlight,
            /// <summary>
            /// PreferBlock is 4, so the members below follow on implicitly: Auto is 5,
            /// FormulaFlightDataValues 6, None 7 and UseLogTime 8.
            /// </summary>
            PreferBlock,
            // Members the core's report generators (003) name.
            Auto, FormulaFlightDataValues, None, UseLogTime
        }

        /// <summary>
        /// Data is 0 and the totals kinds follow in declaration order, up to TotalsGrand at 8.
        /// </summary>
        public enum RowType
        {
            Data,
            Totals,
            TotalsPriorThisPage,
            TotalsThisPage,
            TotalsIncludingThisPage,
            TotalsIndex,
            TotalsPicusPriorThisPage,
            TotalsPicusIncludingThisPage,
            TotalsGrand
        }

        public enum StartNewPage
        {
            [Description("Continuous records")]
            ContinuousRecords = 0,
            [Description("Every new month")]
            EveryMonth = 1,
            [Description("Every new year")]
            EveryYear = 2
        }

        public enum TotalsCalculation
        {
            /// <summary>
            /// Default is 0 and has no Description; the two described choices are 1 and 2.
            /// </summary>
            Default,
            [Description("Only filtered flights")]
            OnlyFilteredFlights,
            [Description("Include all previous flights")]
            IncludeAllPreviousFlights
        }

        /// <summary>
        /// Explicit values 0 to 3 fix each display mode's number regardless of member order.
        /// </summary>
        public enum ZeroValues
        {
            [Description("As normal values")]
            Normal = 0,
            [Description("As normal values, but slightly lighter colored")]
            NormalLighter = 1,
            [Description("Don\'t display (leave blank)")]
            DontDisplay = 2,
            [Description("Display as a Dash (-)")]
            Dash = 3
        }
}
