/*
 * Builds a totals report: it loads and saves per-row and per-column display choices, describes the
 * options a user can pick, and renders a table of formatted totals. GetResultMatrixAsync computes
 * the totals matrix from the saved variant configuration and the parsed filter. The caption
 * loaders and report-data generation both go through GetResultMatrixAsync. LoadReportSettingsAsync
 * must run before GetOptionsDescriptors and StoreReportSettingsAsync, because it fills the caption
 * and settings lists those methods read. Option indexes chosen from the descriptors are positions
 * in those same caption lists and in the field configuration list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Dallatix.Core.DataModels;
using Dallatix.Core.LogFilter;
using Dallatix.Core.LogMatchers;
using Dallatix.Core.Totals;

using ReportEngine;


namespace Dallatix.Core.Reports
{


    public class TotalsReportGenerator : ReportGenerator
    {
        #region Constructors

        /// <summary>
        /// Starts with default options and empty settings lists, then chooses FieldIndex from the
        /// field named by the saved variant.
        /// </summary>
        public TotalsReportGenerator()
            : base()
        {
            this.ReportOptions = new TotalsReportOptions();
            this.rowsSettings = new List<(string, bool)>();
            this.columnsSettings = new List<(string, bool)>();
            this.allTotalDisplayFieldConfigurations = Flight.GetAllTotalDisplayFieldConfigurations(Flight.GetLogFields(), false);
            var variantConfiguration = TotalsSettings.GetVariantConfiguration();
            var totalsDisplayFieldConfiguration = this.allTotalDisplayFieldConfigurations
                .FirstOrDefault(f => f.FieldName.ToUpperInvariant() == variantConfiguration.FieldSetting.ToUpperInvariant());
            // The match ignores case; when no field matches, FieldIndex falls back to 0, the first
            // configuration. For example, a variant field of "Total" matching the third
            // configuration gives 2.
            this.FieldIndex = totalsDisplayFieldConfiguration == null ? 0 : this.allTotalDisplayFieldConfigurations.IndexOf(totalsDisplayFieldConfiguration);
        }

        #endregion



        #region Properties

        /// <summary>
        /// Set only in the constructor, so it reflects the variant at construction time and not a
        /// field saved later by GenerateAsync.
        /// </summary>
        public int FieldIndex { get; }

        #endregion



        #region Methods

        /// <summary>
        /// The generator options must be TotalsGeneratorOptions, or the cast throws. The table is
        /// built first, and that step saves the chosen rows, columns and field into the variant.
        /// </summary>
        public override async Task<string> GenerateAsync(GeneratorOptions generatorOptions)
        {
            var (displayedColumns, displayedTotals) = await this.GetReportDataAsync((TotalsGeneratorOptions)generatorOptions);

            // Read after GetReportDataAsync, so this is the variant that was just saved, and
            // RowSetting matches the layout being rendered.
            var totalVariant = TotalsSettings.GetVariantConfiguration();

            var reportData = new TotalsReportData
            {
                ContactInfo = ReportConfiguration.GetRegistrationInfoBlock(),
                Columns = displayedColumns,
                Rows = displayedTotals
            };

            var totalsReportOptions = (TotalsReportOptions)this.ReportOptions;

            totalsReportOptions.RowSetting = totalVariant.RowsSetting;

            // Logos are gathered only when the options ask for them; otherwise the container is
            // left unset.
            if (totalsReportOptions.DisplayCompanyLogo)
            {
                reportData.AirlineCompanyLogosContainer = this.GetAirlineLogosContainer();
            }

            var totalsReport = new TotalsReport(totalsReportOptions, reportData);

            return await totalsReport.RenderAsync(generatorOptions.ReportPath);
        }

        /// <summary>
        /// Restores the report options, then rebuilds the row and column selection lists from the
        /// captions of a freshly computed totals matrix.
        /// </summary>
        public override async Task LoadReportSettingsAsync()
        {
            var optionsJson = ReportSetting.GetReportSettingLongString("TotalsReport", string.Empty);

            // A missing, empty or whitespace-only stored string yields default options instead of
            // a parse attempt.
            if (string.IsNullOrWhiteSpace(optionsJson))
            {
                this.ReportOptions = new TotalsReportOptions();
            }
            else
            {
                this.ReportOptions = optionsJson.ToReportOptions<TotalsReportOptions>();
            }

            // Computing captions runs a full totals calculation, so loading settings costs as much
            // as one calculation for columns and another for rows.
            this.columnsCaptions = await this.GetColumnsCaptionsAsync();

            // Cleared so that repeated loads replace the list rather than appending duplicate
            // captions.
            this.columnsSettings.Clear();

            foreach (var caption in this.columnsCaptions)
            {
                // A caption with no stored flag defaults to checked. Rows and columns use the same
                // key prefix, so a row and a column with the same caption read and write the same
                // stored flag.
                this.columnsSettings.Add((caption, ReportSetting.GetBoolean("TotalsReport" + caption, true)));
            }

            this.rowsCaptions = await this.GetRowsCaptionsAsync();

            this.rowsSettings.Clear();

            foreach (var caption in this.rowsCaptions)
            {
                this.rowsSettings.Add((caption, ReportSetting.GetBoolean("TotalsReport" + caption, true)));
            }

            PopulateImages();
        }

        /// <summary>
        /// Runs on the thread pool. It saves the options as JSON and one flag per caption, taking
        /// the selection state from the generator options.
        /// </summary>
        public override async Task StoreReportSettingsAsync(GeneratorOptions generatorOptions)
        {
            await Task.Run(() =>
            {
                ReportSetting.SetReportSettingLongString("TotalsReport", this.ReportOptions.ToJson());

                var totalsGeneratorOptions = (TotalsGeneratorOptions)generatorOptions;

                // Store columns settings
                for (var i = 0; i < this.columnsSettings.Count; i++)
                {
                    // SelectedColumns holds positions, not captions. Position i matches
                    // columnsSettings[i] because both lists come from the same captions in the
                    // same order. For example, three columns with {0, 2} selected store true,
                    // false, true.
                    var isChecked = totalsGeneratorOptions.SelectedColumns.Contains(i);

                    ReportSetting.SetBoolean("TotalsReport" + this.columnsSettings[i].caption, isChecked);
                }

                // Store rows settings
                for (var i = 0; i < this.rowsSettings.Count; i++)
                {
                    var isChecked = totalsGeneratorOptions.SelectedRows.Contains(i);

                    ReportSetting.SetBoolean("TotalsReport" + this.rowsSettings[i].caption, isChecked);
                }
            });
        }

        /// <summary>
        /// Replaces the options with values parsed from the JSON, passing the current options
        /// along. It then refreshes the images so they follow the new option values.
        /// </summary>
        public override ReportOptions UpdateReportOptionsFromJson(string json)
        {
            this.ReportOptions = TotalsReportOptions.FromJson(json, (TotalsReportOptions)this.ReportOptions);

            this.PopulateImages();

            return (TotalsReportOptions)this.ReportOptions;
        }

        /// <summary>
        /// Returns the report options' own descriptors first, followed by Rows, Columns and Field.
        /// Each variant carries a position that later comes back in SelectedRows, SelectedColumns
        /// or SelectedFieldIndex.
        /// </summary>
        public override IEnumerable<OptionDescriptor> GetOptionsDescriptors()
        {
            var res = new List<OptionDescriptor>();

            // Variants is a deferred Select, so IsFieldChecked runs when the descriptor is
            // enumerated, not here. rowsCaptions must already be loaded.
            var rowsDescriptor = new MultiSelectOptionDescriptor
            {
                Name = "Rows",
                Title = "Select rows to display",
                Category = ReportOptionCategory.Generator,
                Variants = this.rowsCaptions.Select((r, i) => new Tuple<int, string, bool>(i, r, IsFieldChecked(this.rowsSettings, r))),
            };

            res.Add(rowsDescriptor);

            var columnsDescriptor = new MultiSelectOptionDescriptor
            {
                Name = "Columns",
                Title = "Select columns to display",
                Category = ReportOptionCategory.Generator,
                Variants = this.columnsCaptions.Select((c, i) => new Tuple<int, string, bool>(i, c, IsFieldChecked(this.columnsSettings, c))),
            };

            res.Add(columnsDescriptor);

            // Variant i is allTotalDisplayFieldConfigurations[i], which is how GetReportDataAsync
            // turns SelectedFieldIndex back into a field name.
            var totalsFieldDescriptor = new SingleSelectOptionDescriptor
            {
                Name = "Field",
                Title = "Field",
                Category = ReportOptionCategory.Generator,
                Variants = this.allTotalDisplayFieldConfigurations.Select((f, i) => new Tuple<int, string>(i, f.FormattedName))
            };

            res.Add(totalsFieldDescriptor);

            var reportsOptionDescriptors = this.ReportOptions.GetDescriptors().ToList();
            reportsOptionDescriptors.AddRange(res);

            return reportsOptionDescriptors;
        }



        /// <summary>
        /// A null matrix yields an empty caption list, so no column options or settings are
        /// created.
        /// </summary>
        private async Task<IEnumerable<string>> GetColumnsCaptionsAsync()
        {
            var totalsResult = await this.GetResultMatrixAsync();

            if (totalsResult == null)
            {
                return new List<string>();
            }

            return totalsResult.ColumnCaptions;
        }

        private async Task<IEnumerable<string>> GetRowsCaptionsAsync()
        {
            var totalsResult = await this.GetResultMatrixAsync();

            if (totalsResult == null)
            {
                return new List<string>();
            }

            return totalsResult.RowCaptions;
        }

        /// <summary>
        /// Reads the variant from settings on every call. Any configuration change must be saved
        /// before calling this method.
        /// </summary>
        private async Task<ResultMatrix> GetResultMatrixAsync()
        {
            return await Task.Run(() =>
            {
                var variantConfiguration = TotalsSettings.GetVariantConfiguration();

                // Parse filter expression.
                var (filterExpr, valid) = TotalsCalculator.ParseFilterExpression();

                // Calculate totals.
                var totalsResult = TotalsCalculator.GetResult(filterExpr, variantConfiguration);

                // When the filter parse reports the expression as not valid,
                // ResetAffectedByPriorTotals is called on the result before it is returned.
                if (totalsResult != null && !valid)
                {
                    totalsResult.ResetAffectedByPriorTotals();
                }

                return totalsResult;
            });
        }

        /// <summary>
        /// Produces the header captions and the text rows of the table, keeping only the selected
        /// rows and columns. A sum row is added when every summed cell in each column shares one
        /// type.
        /// </summary>
        private async Task<(IEnumerable<string>, IEnumerable<IEnumerable<string>> totals)> GetReportDataAsync(TotalsGeneratorOptions generatorOptions)
        {
            var reportData = await Task.Run(async () =>
            {
                var variantConfiguration = TotalsSettings.GetVariantConfiguration();

                // The chosen rows, columns and field are saved into the variant before the totals
                // are calculated, because GetResultMatrixAsync reads the variant back from
                // settings. The order matters.
                variantConfiguration = TotalsSettings.SaveVariantConfiguration(
                    generatorOptions.TotalsVariantConfiguration.RowsSetting,
                    generatorOptions.TotalsVariantConfiguration.ColumnsSetting,
                    this.allTotalDisplayFieldConfigurations[generatorOptions.SelectedFieldIndex].FieldName,
                    variantConfiguration.RuleSetting);

                // Called after the save above, so the matrix reflects the rows, columns and field
                // chosen in the generator options.
                var totalsResult = await this.GetResultMatrixAsync();

                if (totalsResult == null)
                {
                    // With no matrix, the header is a single empty cell and there are no rows.
                    return (new List<string> { string.Empty }, new List<IEnumerable<string>>());
                }

                // The cell type comes from per-column types if present, else per-row types, else a
                // single type for all cells, else "POSINTEGER". Callers pass the column index
                // first, as getCellType(j, i).
                Func<int, int, string> getCellType = null;

                if (totalsResult.ColumnTypes != null)
                {
                    getCellType = (i, j) => totalsResult.ColumnTypes[i];
                }
                else if (totalsResult.RowTypes != null)
                {
                    getCellType = (i, j) => totalsResult.RowTypes[j];
                }
                else if (totalsResult.CellType != null)
                {
                    getCellType = (i, j) => totalsResult.CellType;
                }
                else
                {
                    getCellType = (i, j) => "POSINTEGER";
                }

                Func<int, int, bool> getIsZeroMinuteValues = null;

                // When both axes are fields, a cell on the diagonal (column index equals row
                // index) shows "-". Its value is still added to the column sum below.
                if (variantConfiguration.RowsSetting == "FIELDS" && variantConfiguration.ColumnsSetting == "FIELDS")
                {
                    getIsZeroMinuteValues = (i, j) => i == j;
                }

                var totalsDisplayed = new List<double>();

                var typesDisplayed = new List<string>();

                // Create total and type column for the selected columns
                for (var j = 0; j < totalsResult.NbColumns; j++)
                {
                    if (generatorOptions.SelectedColumns.Contains(j))
                    {
                        totalsDisplayed.Add(0);
                        typesDisplayed.Add(string.Empty);
                    }
                }

                var isAdditionNeeded = false;

                // Create totals rows for the selected rows
                var totalsRows = new List<IEnumerable<string>>();

                for (var i = 0; i < totalsResult.NbRows; i++)
                {
                    if (generatorOptions.SelectedRows.Contains(i))
                    {
                        // First cell is the caption of the row
                        var totalsRow = new List<string> { totalsResult.RowCaptions[i] };

                        // l resets for each row so that the k-th selected column always uses
                        // accumulator k.
                        var l = 0;

                        for (var j = 0; j < totalsResult.NbColumns; j++)
                        {
                            if (generatorOptions.SelectedColumns.Contains(j))
                            {
                                var cellType = getCellType(j, i);

                                string formattedValue;

                                if (getIsZeroMinuteValues != null && getIsZeroMinuteValues(j, i))
                                {
                                    formattedValue = "-";
                                }
                                else
                                {
                                    formattedValue = Flight.FormatValue(totalsResult[j, i], cellType);
                                }

                                // The first summed cell in a column fixes that column's type. For
                                // example, selected rows valued 3 and 5, both "POSINTEGER", sum to
                                // 8. Any later cell of a different type is shown but not summed,
                                // and it sets isAdditionNeeded.
                                if (cellType == typesDisplayed[l] || typesDisplayed[l] == string.Empty)
                                {
                                    totalsDisplayed[l] += totalsResult[j, i];

                                    typesDisplayed[l] = cellType;
                                }
                                else
                                {
                                    isAdditionNeeded = true;
                                }

                                l++;

                                totalsRow.Add(formattedValue);
                            }
                        }

                        totalsRows.Add(totalsRow);
                    }
                }

                // A single type mismatch in any column suppresses the whole sum row. If no rows
                // are selected, the row is still added, with zero values and empty types passed to
                // FormatValue.
                if (!isAdditionNeeded)
                {
                    var addedRow = new List<string> { "Total of Selected Row(s)" };

                    for (var j = 0; j < totalsDisplayed.Count; j++)
                    {
                        var cellType = typesDisplayed[j];
                        var totalDisplayed = totalsDisplayed[j];

                        addedRow.Add(Flight.FormatValue(totalDisplayed, cellType));
                    }

                    totalsRows.Add(addedRow);
                }

                // Captions are filtered by the same column positions as the cells. The leading
                // empty caption lines up with the row-caption cell at the start of each row.
                var captions = totalsResult.ColumnCaptions.Where((c, i) => generatorOptions.SelectedColumns.Contains(i)).ToList();

                // First cell is empty for rows headers
                captions.Insert(0, string.Empty);

                return (captions, totalsRows);
            });

            return (reportData.Item1, reportData.Item2);
        }

        /// <summary>
        /// Maps the saved rows and columns settings, compared in upper case, to a report name. For
        /// example, rows "Fields" and columns "Dates" give "TOTALSREPORT_LF_D". A rows or columns
        /// value not listed here leaves the name empty.
        /// </summary>
        public static string GetReportNameByCurrentConfiguration()
        {
            var reportName = string.Empty;
            var variantConfiguration = TotalsSettings.GetVariantConfiguration();
            var rowsSetting = variantConfiguration.RowsSetting.ToUpperInvariant();
            var columnSetting = variantConfiguration.ColumnsSetting.ToUpperInvariant();

            if (rowsSetting == "FIELDS")
            {
                switch (columnSetting)
                {
                    case "DATES":
                        reportName = "TotalsReport_LF_D";
                        break;

                    case "HANDLINGROLES":
                        reportName = "TotalsReport_LF_HR";
                        break;

                    case "HOPCAPACITIES":
                        reportName = "TotalsReport_LF_OC";
                        break;

                    case "FIELDS":
                        reportName = "TotalsReport_LF_LF";
                        break;
                }
            }

            if (rowsSetting == "AIRCRAFTTYPES")
            {
                switch (columnSetting)
                {
                    case "DATES":
                        reportName = "TotalsReport_AT_D";
                        break;

                    case "HANDLINGROLES":
                        reportName = "TotalsReport_AT_HR";
                        break;

                    case "HOPCAPACITIES":
                        reportName = "TotalsReport_AT_OC";
                        break;

                    case "FIELDS":
                        reportName = "TotalsReport_AT_LF";
                        break;
                }
            }

            if (rowsSetting == "AIRCRAFTREGISTRATIONS")
            {
                switch (columnSetting)
                {
                    case "DATES":
                        reportName = "TotalsReport_IA_D";
                        break;

                    case "HANDLINGROLES":
                        reportName = "TotalsReport_IA_HR";
                        break;

                    case "HOPCAPACITIES":
                        reportName = "TotalsReport_IA_OC";
                        break;

                    case "FIELDS":
                        reportName = "TotalsReport_IA_LF";
                        break;
                }
            }

            if (rowsSetting == "AIRCRAFTCHARACTERISTICS")
            {
                switch (columnSetting)
                {
                    case "DATES":
                        reportName = "TotalsReport_AC_D";
                        break;

                    case "HANDLINGROLES":
                        reportName = "TotalsReport_AC_HR";
                        break;

                    case "HOPCAPACITIES":
                        reportName = "TotalsReport_AC_OC";
                        break;

                    case "FIELDS":
                        reportName = "TotalsReport_AC_LF";
                        break;
                }
            }

            if (rowsSetting == "COMPOSITEAC")
            {
                switch (columnSetting)
                {
                    case "DATES":
                        reportName = "TotalsReport_CC_D";
                        break;

                    case "HANDLINGROLES":
                        reportName = "TotalsReport_CC_HR";
                        break;

                    case "HOPCAPACITIES":
                        reportName = "TotalsReport_CC_OC";
                        break;

                    case "FIELDS":
                        reportName = "TotalsReport_CC_LF";
                        break;
                }
            }

            if (rowsSetting == "AIRCRAFTAIRLINES")
            {
                switch (columnSetting)
                {
                    case "DATES":
                        reportName = "TotalsReport_OA_D";
                        break;

                    case "HANDLINGROLES":
                        reportName = "TotalsReport_OA_HR";
                        break;

                    case "HOPCAPACITIES":
                        reportName = "TotalsReport_OA_OC";
                        break;

                    case "FIELDS":
                        reportName = "TotalsReport_OA_LF";
                        break;
                }
            }

            if (rowsSetting == "AIRLINES")
            {
                switch (columnSetting)
                {
                    case "DATES":
                        reportName = "TotalsReport_O_D";
                        break;

                    case "HANDLINGROLES":
                        reportName = "TotalsReport_O_HR";
                        break;

                    case "HOPCAPACITIES":
                        reportName = "TotalsReport_O_OC";
                        break;

                    case "FIELDS":
                        reportName = "TotalsReport_O_LF";
                        break;
                }
            }

            return reportName.ToUpperInvariant();
        }

        #endregion



        #region Fields

        /// <summary>
        /// Kept parallel to the caption lists: entry i pairs caption i with its stored checked
        /// flag.
        /// </summary>
        private List<(string caption, bool isChecked)> rowsSettings;
        private List<(string caption, bool isChecked)> columnsSettings;

        /// <summary>
        /// Null until LoadReportSettingsAsync assigns them; GetOptionsDescriptors enumerates them
        /// directly.
        /// </summary>
        private IEnumerable<string> rowsCaptions;
        private IEnumerable<string> columnsCaptions;

        /// <summary>
        /// The order of this list defines the field positions used by FieldIndex, the Field
        /// descriptor and SelectedFieldIndex.
        /// </summary>
        List<Logbook.DisplayFieldConfiguration> allTotalDisplayFieldConfigurations;

        #endregion
    }
}
