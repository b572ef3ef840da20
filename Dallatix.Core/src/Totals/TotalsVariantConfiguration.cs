namespace Dallatix.Core.Totals {
    using System;

    /// <summary>
    /// The choice of what the totals table shows as rows and columns, which field it totals, and
    /// which counting rule it uses.
    /// </summary>
    public class TotalsVariantConfiguration {
        public string RowsSetting;
        public string ColumnsSetting;
        public string FieldSetting;
        public string RuleSetting;

        public TotalsVariantConfiguration() {
        }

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
