namespace Dallatix.Core.Totals {
    using System;

    /// <summary>
    /// Immutable, normalised choice of what the totals table shows as rows and columns, which field
    /// it totals, and which counting rule it uses.
    /// </summary>
    public class TotalsVariantConfiguration {
        public readonly string RowsSetting;
        public readonly string ColumnsSetting;
        public readonly string FieldSetting;
        public readonly string RuleSetting;

        /// <summary>
        /// All four arguments must be non-null; each is trimmed and upper-cased so comparisons
        /// against the upper-case option names work.
        /// </summary>
        public TotalsVariantConfiguration(string pRowsSetting, string pColumnsSetting, string pFieldSetting, string pRuleSetting) {
            RowsSetting = pRowsSetting.Trim().ToUpperInvariant();
            ColumnsSetting = pColumnsSetting.Trim().ToUpperInvariant();
            FieldSetting = pFieldSetting.Trim().ToUpperInvariant();
            RuleSetting = pRuleSetting.Trim().ToUpperInvariant();
        }
    }
}
