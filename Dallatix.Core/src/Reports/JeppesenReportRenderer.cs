/*
 * Lays the "ReportLines" rows out as a PDF logbook and saves it to a time-stamped file in the
 * given directory, returning its path. Each logical page can span several physical sheets, one for
 * each sheet the header needs, and mPageMatrix holds them per logical page. For each logical page
 * the loop adds the sheets, draws the header, and draws rows until the page's record quota or the
 * footer space runs out. It then draws the certification and footer boxes, three totals rows and a
 * page label on every sheet. recordIndex carries the next undrawn record from one page to the
 * next, and the loop ends once it reaches the clamped end of the requested page range.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Vici.CoolStorage;
using Xfinium.Pdf;
using Xfinium.Pdf.Graphics;
using Dallatix.Core.DataModels;
using Dallatix.Core.Logbook;
using Dallatix.Core.LogFilter;
using System.Globalization;

namespace Dallatix.Core.Reports
{
    public class JeppesenReportRenderer : ReportRenderer
    {
        
        /// <summary>
        /// Supplies paging, margins, page size, field settings and the date range used for totals.
        /// </summary>
        private JeppesenReportConfiguration mConfiguration;
        private PdfFixedDocument mDocument;
        /// <summary>
        /// Outer index is the logical page, inner index is the header sheet number, so a header
        /// cell's Page value selects the physical page it is drawn on.
        /// </summary>
        private List<List<PdfPage>> mPageMatrix;
        private ReportAssistant mReportAssistant;
        private string mDirectory;

        public JeppesenReportRenderer(string pDirectory, JeppesenReportConfiguration pConfiguration, Dictionary<string, CSGenericRecordList> pDataSet)
        {
            mDirectory = pDirectory;
            mConfiguration = pConfiguration;
            // The data set must contain "ReportLines", or the next line fails on the dictionary
            // lookup.
            mDataSet = pDataSet;
            mDocument = new PdfFixedDocument();
            mReportAssistant = new ReportAssistant(mDataSet["ReportLines"],mConfiguration);
            mPageMatrix = new List<List<PdfPage>>();
            
        }

        
        public string RenderReport()
        {
            PdfStringAppearanceOptions sao = new PdfStringAppearanceOptions();
            sao.Brush = new PdfBrush(PdfRgbColor.Black);
            // This font is replaced by plain and italic Helvetica before the footer texts are
            // drawn.
            sao.Font = mReportAssistant.CurrentFont;
            PdfStringLayoutOptions slo = new PdfStringLayoutOptions();
            slo.VerticalAlign = PdfStringVerticalAlign.Middle;
            slo.HorizontalAlign = PdfStringHorizontalAlign.Left;

            int recordsPerPage;
            // A RecordsPerPage of 0 means 15 rows per page. The range arithmetic further down
            // uses the same resolved value.
            if(mConfiguration.RecordsPerPage==0)
            {
                recordsPerPage = 15;
            }
            else
            {
                recordsPerPage = mConfiguration.RecordsPerPage;
            }
            int recordCount =(int)((List<CSGenericRecord>)mDataSet["ReportLines"]).Count;
            int pageCount = recordCount / recordsPerPage;
            
            if (recordCount == 0 || pageCount * recordsPerPage < recordCount)
            {
                pageCount += 1;
            }
            
            mReportAssistant.HeaderBrush = new PdfBrush(PdfRgbColor.White);
            mReportAssistant.SectionFont = new PdfStandardFont(PdfStandardFontFace.HelveticaBold, mConfiguration.FontSizeInPixels);
            
            // Rows start below this header top plus RowHeaderHeight.
            double headerY = mConfiguration.MarginTopInPixels + 15;

            LogbookPdfHeader logbookPdfHeader = new LogbookPdfHeader(mConfiguration, mReportAssistant, headerY);
            
            
            
            int page = 0;
            // The first record of the first requested page, assuming full pages: FromPage 3 with
            // 15 rows per page starts at record 30.
            int recordIndex=(mConfiguration.FromPage-1)*recordsPerPage;
            // One past the last record of ToPage, capped at the record count: ToPage 4 gives 60,
            // or 52 if only 52 records exist.
            int recordsToBePrinted = mConfiguration.ToPage * recordsPerPage;
            if(recordsToBePrinted>=recordCount)
            {
                recordsToBePrinted = recordCount;
            }

            
            // do/while runs at least once, so an empty result or a start beyond the data still
            // yields one page with header and totals.
            do
            {
                mPageMatrix.Add(new List<PdfPage>());
                
                // One physical page per header sheet, so all sheets of a logical page sit next to
                // each other in the document.
                for(int p=0;p<logbookPdfHeader.PageCount;p++)
                {
                    PdfPage aPage =mDocument.Pages.Add();
                    aPage.Width = mConfiguration.PageWidth;
                    aPage.Height = mConfiguration.PageHeight;
                    mPageMatrix[page].Add(aPage);
                }
                
                // Draw indexes this list by each cell's sheet number, so the list must hold
                // PageCount pages.
                logbookPdfHeader.Draw(mPageMatrix[page]);

                int start = recordIndex;
                int limit;

                // limit is the smaller of start plus the per-page quota and the record count. The
                // quota is an upper bound, because the height check below can stop the page
                // earlier.
                if(start + recordsPerPage < recordCount)
                {
                    limit = start + recordsPerPage;
                }
                else
                {
                    limit = recordCount;
                }


                // Three row heights are kept free below the rows, the band where the certification
                // box and the three totals rows are drawn.
                double rowOffsetYheight = mConfiguration.RowHeightInPixels * 3;
                
                double currentY = headerY + mConfiguration.RowHeaderHeight;
                double rowHeight = 0;
                for(int i=start;i<limit;i++)
                {
                    // Moves down by the previous row's height; it is 0 before the first row.
                    currentY += rowHeight;
                    LogbookPdfRow logbookPdfRow = new LogbookPdfRow(mConfiguration, ((List<CSGenericRecord>)mDataSet["ReportLines"])[i], mReportAssistant, currentY);
                    double totalOffsetY = currentY + logbookPdfRow.RowHeight + rowOffsetYheight;
                    double pageBottom = mConfiguration.PageHeight - mConfiguration.MarginBottomInPixels;
                    PdfBrush brush;
                    // Shading follows the absolute record index, so stripes keep alternating
                    // across page breaks.
                    if (i % 2 == 0)
                    {
                        brush = new PdfBrush(PdfRgbColor.White);
                    }
                    else
                    {
                        brush = new PdfBrush(PdfRgbColor.LightGray);
                    }

                    
                    // When a row would run into the reserved footer space, drawing stops early,
                    // unless it is the first row on the page.
                    // recordIndex is not advanced, so that record becomes the first row of the
                    // next page.
                    if (totalOffsetY < pageBottom || i == start)
                    {
                        logbookPdfRow.Draw(mPageMatrix[page], brush);
                        rowHeight = logbookPdfRow.RowHeight;
                    }
                    else
                    {
                        rowHeight = 0;
                        break;

                    }


                    
                    // Advanced only for drawn rows; after the loop it points at the first record
                    // of the next page.
                    recordIndex++;
                }

                ApplicationData data = ApplicationData.Instance;
                // Trim removes the separating space when either name is empty.
                string pilotName = (data.FirstName + " " + data.LastName).Trim();
                sao.Brush = new PdfBrush(PdfRgbColor.Black);
                sao.Font = new PdfStandardFont(PdfStandardFontFace.Helvetica, mConfiguration.FontSizeInPixels);
                slo.HorizontalAlign = PdfStringHorizontalAlign.Left;
                // Uses the remarks column on the last sheet. GetX returns 0 when ETCTEXT is not a
                // header cell, which puts these items at the page's left edge. In both exits from
                // the row loop, currentY + rowHeight is the bottom of the last drawn row, or the
                // header bottom when no row was drawn.
                slo.X = logbookPdfHeader.GetX("ETCTEXT") + 20;
                slo.Y = currentY + rowHeight + 30;
                slo.Width = 400;
                // The blank lines before the underscores leave room for a signature, and the name
                // below is centred across the remarks column 55 pixels under the rows.
                mPageMatrix[page].Last().Graphics.DrawString("I certify that the entries in this log are true.\n\n\n\n___________________________________________", sao, slo);

                slo.HorizontalAlign = PdfStringHorizontalAlign.Center;
                slo.Width = mReportAssistant.GetCellWidth("ETCTEXT");
                slo.Y = currentY + rowHeight + 55;
                slo.X = logbookPdfHeader.GetX("ETCTEXT");
                mPageMatrix[page].Last().Graphics.DrawString(pilotName, sao, slo);
                double rectX = logbookPdfHeader.GetX("ETCTEXT");
                double rectY = currentY + rowHeight;
                double rectWidth = mReportAssistant.GetCellWidth("ETCTEXT");
                double rectHeight = mConfiguration.RowHeightInPixels * 3;
                mPageMatrix[page].Last().Graphics.DrawRectangle(mReportAssistant.Pen, rectX, rectY, rectWidth, rectHeight);

                // The second box runs from the left margin to the right edge of the ROUTEVIA
                // column and is drawn on the first sheet.
                rectX = mConfiguration.MarginLeftInPixels;
                rectY = currentY + rowHeight;
                rectWidth = logbookPdfHeader.GetX("ROUTEVIA") + mReportAssistant.GetCellWidth("ROUTEVIA") - mConfiguration.MarginLeftInPixels;
                rectHeight = mConfiguration.RowHeightInPixels * 3;
                mPageMatrix[page][0].Graphics.DrawRectangle(mReportAssistant.Pen, rectX, rectY, rectWidth, rectHeight);
                slo.HorizontalAlign = PdfStringHorizontalAlign.Left;
                slo.X = mConfiguration.MarginLeftInPixels + 5;
                // Places the footer text 7 pixels above the bottom of the three-row band.
                slo.Y = currentY + rowHeight + (mConfiguration.RowHeightInPixels * 3) - 7;
                sao.Brush = new PdfBrush(PdfRgbColor.Black);
                sao.Font = new PdfStandardFont(PdfStandardFontFace.HelveticaItalic, mConfiguration.FontSizeInPixels);
                mPageMatrix[page][0].Graphics.DrawString("Generated by Dallatix Pilot Logbook", sao, slo);

                // The totals are filtered by the configured dates, written as yyyyMMdd in the
                // invariant culture, not by the page's records alone.
                FilterExpressionParser feparser = new FilterExpressionParser("STARTDATE=" + mConfiguration.StartDate.ToString("yyyyMMdd",CultureInfo.InvariantCulture) + "/ENDDATE=" + mConfiguration.EndDate.ToString("yyyyMMdd",CultureInfo.InvariantCulture), false, true);

                // The list names the columns to total, with their section and caption. The time
                // column depends on ReportTimeVariant, and the sixth category column is either
                // Glider or Turbine.
                List<LogFieldConfiguration> fields = new List<LogFieldConfiguration>();
                fields.Add(new LogFieldConfiguration("FLIGHTDATE", "DATE", "Year", "Date",false));
                fields.Add(new LogFieldConfiguration("ACTYPE", "ACTYPE", "Year", "Aircraft Make and Model",false));
                fields.Add(new LogFieldConfiguration("ACREG", "ACREGISTRATION", "Year", "Aircraft Ident",false));
                fields.Add(new LogFieldConfiguration("ARRIVALAIRPORT", "AIRPORT","","",false));
                fields.Add(new LogFieldConfiguration("DEPARTUREAIRPORT", "AIRPORT", "", "",false));
                fields.Add(new LogFieldConfiguration("ROUTEVIA", "ROUTING", "Route of Flight", "Routing", false));
                
                if (mConfiguration.ReportTimeVariant==JeppesenReportConfiguration.ReportTime.FlightTime)
                {
                    fields.Add(new LogFieldConfiguration("TOTALFLIGHTTIME", "FLIGHTTIME", "", "Total Duration of Flight",true));
                }
                else
                {
                    fields.Add(new LogFieldConfiguration("BLOCKDURATION", "FLIGHTTIME", "", "Total Duration of Flight", true));
                }
                
                fields.Add(new LogFieldConfiguration(Setting.GetFAACATField("ASEL"), "FLIGHTTIME", "Aircraft Category and Class", "Single Engine Land",true));
                fields.Add(new LogFieldConfiguration(Setting.GetFAACATField("ASES"), "FLIGHTTIME", "Aircraft Category and Class", "Single Engine Sea",true));
                fields.Add(new LogFieldConfiguration(Setting.GetFAACATField("AMEL"), "FLIGHTTIME", "Aircraft Category and Class", "Multi Engine Land",true));
                fields.Add(new LogFieldConfiguration(Setting.GetFAACATField("AMES"), "FLIGHTTIME", "Aircraft Category and Class", "Multi Engine Sea",true));
                fields.Add(new LogFieldConfiguration(Setting.GetFAACATField("Helicopter"), "FLIGHTTIME", "Aircraft Category and Class", "Rotocraft Helicopter",true));
                if(mConfiguration.CatClassTimeVariant==JeppesenReportConfiguration.CatClassTime.GliderTime)
                {
                    fields.Add(new LogFieldConfiguration(Setting.GetFAACATField("Glider"), "FLIGHTTIME", "Aircraft Category and Class", "Glider",true));    
                }
                else
                {
                    fields.Add(new LogFieldConfiguration(Setting.GetFAACATField("Turbine"), "FLIGHTTIME", "Aircraft Category and Class", "TURBINE",true));
                }
                
                fields.Add(new LogFieldConfiguration("DAYLANDINGS", "POSINTEGER", "Landings", "Day",true));
                fields.Add(new LogFieldConfiguration("NIGHTLANDINGS", "POSINTEGER", "Landings", "Night",true));
                fields.Add(new LogFieldConfiguration("SIMULATORTIME", "FLIGHTTIME", "", "Flight Simulator",true));
                fields.Add(new LogFieldConfiguration("NIGHTTIME", "FLIGHTTIME", "Conditions Of Flight", "Night",true));
                fields.Add(new LogFieldConfiguration("ACTUALINSTRUMENT", "FLIGHTTIME", "Conditions Of Flight", "Actual Instrument",true));
                fields.Add(new LogFieldConfiguration("SIMINSTRUMENT", "FLIGHTTIME", "Conditions Of Flight", "Simulated Instrument (Hood)",true));
                // All four approach counts are requested; AggregateApproachTotals folds them into
                // a single APPROACHES column.
                fields.Add(new LogFieldConfiguration("NUMINSTRUMENTAPPROACHES", "POSINTEGER", "Conditions Of Flight", "Approaches",true));
                fields.Add(new LogFieldConfiguration("NUMPINSTRUMENTAPPROACHES", "POSINTEGER", "Conditions Of Flight", "Approaches",true));
                fields.Add(new LogFieldConfiguration("NUMNPINSTRUMENTAPPROACHES", "POSINTEGER", "Conditions Of Flight", "Approaches",true));
                fields.Add(new LogFieldConfiguration("NUMVISUALAPPROACHES", "POSINTEGER", "Conditions Of Flight", "Approaches", true));
                fields.Add(new LogFieldConfiguration(Setting.GetFAATPFField("Cross Country"), "FLIGHTTIME", "Type Of Piloting Time", "Cross Country",true));
                fields.Add(new LogFieldConfiguration(Setting.GetFAATPFField("Solo"), "FLIGHTTIME", "Type Of Piloting Time", "Solo",true));
                fields.Add(new LogFieldConfiguration(Setting.GetFAATPFField("PIC"), "FLIGHTTIME", "Type Of Piloting Time", "Pilot In Command",true));
                fields.Add(new LogFieldConfiguration(Setting.GetFAATPFField("SIC"), "FLIGHTTIME", "Type Of Piloting Time", "Second In Command",true));
                fields.Add(new LogFieldConfiguration(Setting.GetFAATPFField("Dual Received"), "FLIGHTTIME", "Type Of Piloting Time", "Dual Received",true));
                fields.Add(new LogFieldConfiguration(Setting.GetFAATPFField("as Flight Instructor"), "FLIGHTTIME", "Type Of Piloting Time", "As Flight Instructor",true));
                fields.Add(new LogFieldConfiguration("ETCTEXT", "ETCTEXT", "", "Remarks And Endorsements",false));

                // The totals cover the records drawn on this page, from its first record on. The
                // code reads the result as [0] forwarded, [1] this page, [2] to date.
                Flight.TotalsCollection[] totalCollectionArray = Flight.GetTotals(mConfiguration.FromPage + page - 1, fields.ToArray(), feparser.FilterNode, true, recordIndex > start ? recordIndex - start : recordsPerPage, mConfiguration.SourceForFAACAT, start);

                // The count passed to GetTotals above is recordIndex - start, the rows drawn on
                // this page (12 rows drawn from record 30 give 12). If no row was drawn, it is
                // recordsPerPage. After this addition currentY is the bottom of the last drawn
                // row.
                currentY += rowHeight;
                
                double xTotals = mConfiguration.MarginLeftInPixels;
                // The rows are drawn in the order this page, forwarded, then to date, one row
                // height apart, which is why the array is read as [1], [0], [2].
                Flight.TotalsCollection totalsCollection = AggregateApproachTotals(totalCollectionArray[1]);
                LogbookPdfTotalsRow pdfTotalsRow = new LogbookPdfTotalsRow(mConfiguration, logbookPdfHeader, totalsCollection, "TOTALS THIS PAGE", mReportAssistant, currentY, xTotals);
                pdfTotalsRow.Draw(mPageMatrix[page]);

                currentY += mConfiguration.RowHeightInPixels;

                
                totalsCollection = AggregateApproachTotals(totalCollectionArray[0]);
                pdfTotalsRow = new LogbookPdfTotalsRow(mConfiguration, logbookPdfHeader, totalsCollection, "AMT.FORWARDED", mReportAssistant, currentY, xTotals);
                pdfTotalsRow.Draw(mPageMatrix[page]);

                currentY += mConfiguration.RowHeightInPixels;


                totalsCollection = AggregateApproachTotals(totalCollectionArray[2]);
                pdfTotalsRow = new LogbookPdfTotalsRow(mConfiguration, logbookPdfHeader, totalsCollection, "TOTALS TO DATE", mReportAssistant, currentY, xTotals);
                pdfTotalsRow.Draw(mPageMatrix[page]);

                sao.Brush = new PdfBrush(PdfRgbColor.White);
                sao.Font = new PdfStandardFont(PdfStandardFontFace.Helvetica, mConfiguration.FontSizeInPixels);

                double pageNumberRectHeight = 18;
                double pageNumberRectWidth = 150;
                // A 150 by 18 black label sits in the page's bottom-right corner, ignoring the
                // margins, with white text.
                double pageNumberRectX = mConfiguration.PageWidth - pageNumberRectWidth;
                double pageNumberRectY = mConfiguration.PageHeight - pageNumberRectHeight;

                slo.X = pageNumberRectX + 10;
                slo.Y = pageNumberRectY + pageNumberRectHeight / 2;
                slo.HorizontalAlign = PdfStringHorizontalAlign.Left;

                for (int i = 0; i < mPageMatrix[page].Count; i++)
                {
                    // The number counts from FromPage, so the second logical page of a run
                    // starting at FromPage 3 is labelled 4; GetPageLetter adds a suffix for each
                    // sheet index.
                    string pageNumberText = string.Format("Page {0}{1}",mConfiguration.FromPage + page,mReportAssistant.GetPageLetter(i));

                    mPageMatrix[page][i].Graphics.DrawRectangle(new PdfBrush(PdfRgbColor.Black), pageNumberRectX, pageNumberRectY, pageNumberRectWidth, pageNumberRectHeight);
                    mPageMatrix[page][i].Graphics.DrawString(pageNumberText, sao, slo);
                }



                page++;
                
            } while (recordIndex < recordsToBePrinted);

            // The name carries the local time down to the second.
            string fileName = string.Format("report-{0}.pdf",DateTime.Now.ToString("yyyyMMddHHmmss"));
            string path =Path.Combine(mDirectory, fileName);
            mDocument.Save(path);

            return path;
        }


        /// <summary>
        /// Returns a totals collection whose four approach fields are replaced by one APPROACHES
        /// field placed where APPROACHES stands in FieldSettings. FieldSettings must contain
        /// APPROACHES, or First throws. That position must not exceed the shortened list's length,
        /// or Insert throws. Only fields with HasTotal add a value.
        /// </summary>
        private Flight.TotalsCollection AggregateApproachTotals(Flight.TotalsCollection pTotalCollection)
        {
            Dictionary<string, string> cell = new Dictionary<string, string>();

            


            foreach( LogFieldConfiguration field in pTotalCollection.TotalFields)
            {
                if(field.HasTotal)
                {
                    switch (field.FieldName)
                    {
                        case "NUMPINSTRUMENTAPPROACHES":
                        case "NUMNPINSTRUMENTAPPROACHES":
                        case "NUMINSTRUMENTAPPROACHES":
                        case "NUMVISUALAPPROACHES":

                            int approachCount = 0;
                            // NUM example: instrument 3, visual 2 and precision 5 give APPROACHES
                            // 5, since precision and non-precision are ignored. PNP example:
                            // precision 1, non-precision 2, visual 2 and instrument 3 give 5. Any
                            // other setting stores 0.
                            switch(Setting.INSTRUMENTAPPROACHESSETTING)
                            {
                                case "NUM":
                                    if (field.FieldName != "NUMPINSTRUMENTAPPROACHES" && field.FieldName != "NUMNPINSTRUMENTAPPROACHES")
                                    {
                                        approachCount = Convert.ToInt32(pTotalCollection.GetTotal(field.FieldName));
                                    }
                                    break;
                                case "PNP":
                                    if (field.FieldName != "NUMINSTRUMENTAPPROACHES")
                                    {
                                        approachCount = Convert.ToInt32(pTotalCollection.GetTotal(field.FieldName));
                                    }
                                        break;
                                    
                            }

                            // Each approach field adds its count to the running APPROACHES cell,
                            // which is created by the first approach field met.
                            if(cell.ContainsKey("APPROACHES"))
                            {
                                approachCount += Convert.ToInt32(cell["APPROACHES"]);
                            }

                            cell["APPROACHES"] = approachCount.ToString();
                            break;
                        default:
                            
                            cell[field.FieldName] = pTotalCollection.GetTotal(field.FieldName);
                            break;
                    }
                }
            }

            // The values follow the dictionary's enumeration order, with APPROACHES placed by the
            // first approach field met.
            var cellValues = from x in (Dictionary<string, string>.ValueCollection)cell.Values select x;

            string[] cellValueArray = cellValues.ToArray();

            List<LogFieldConfiguration> fieldConfigurationList = pTotalCollection.TotalFields.ToList();

            foreach (LogFieldConfiguration field in fieldConfigurationList.Where(x => x.FieldName == "NUMPINSTRUMENTAPPROACHES" || x.FieldName == "NUMNPINSTRUMENTAPPROACHES" || x.FieldName == "NUMINSTRUMENTAPPROACHES" || x.FieldName == "NUMVISUALAPPROACHES").ToList() )
            {
                if(fieldConfigurationList.Contains(field))
                {
                    fieldConfigurationList.Remove(field);
                }
            }

            // The position is taken from FieldSettings, not from the totals field list, so both
            // lists are taken to share column order up to APPROACHES.
            int index = mConfiguration.FieldSettings.IndexOf(mConfiguration.FieldSettings.Where(x => x.FieldName == "APPROACHES").First());

            fieldConfigurationList.Insert(index,new LogFieldConfiguration("APPROACHES", "POSINTEGER", "Conditions Of Flight", "Approaches",true));


            return new Flight.TotalsCollection(cellValueArray,fieldConfigurationList.ToArray());
        }
    }
}
