/*
 * Turns rows of a flight log into integer totals per requested value, choosing for each value how
 * to read it from whichever input columns are present. GetFor normalizes the available column
 * names, then ConfigureFunctions drains a work queue of requested ValueNames, calling one
 * Configure_ method per name. Each such method swaps that value's delegate from the zero default
 * to a reader suited to the columns, and records the columns it will need in RequiredFields.
 * Values derived from other values enqueue those inputs, so the inputs get configured too. Callers
 * then load RequiredFields and call the public per-value methods, MinFlightDate and MaxFlightDate
 * once per CSGenericRecord.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Vici.CoolStorage;

namespace Dallatix.Core.LogValues
{
    /// <summary>
    /// An instance's readers and RequiredFields are fixed once GetFor returns; every configuring
    /// method is private, so nothing public reconfigures it.
    /// </summary>
    public class LogValueGetter
    {
        /// <summary>
        /// Trimmed, upper-cased, non-empty input column names that every availability test looks
        /// up. The set does not change after construction, which is what keeps the lazily cached
        /// name arrays below valid.
        /// </summary>
        private HashSet<string> mAvailableInputFieldNames;
        /// <summary>
        /// Columns the caller must load, seeded with FLIGHTDATE and grown by each Configure_ method
        /// that picks a reader. Being a set, a column wanted by several values appears once.
        /// </summary>
        private HashSet<string> mRequiredFields;

        /// <summary>
        /// Work queue of value names still to configure; it may hold duplicates and names already
        /// done, which GetToBeConfigured skips.
        /// </summary>
        private Queue<ValueName> mToBeConfigured;
        /// <summary>
        /// Value names whose Configure_ step has run; it stops a name from being configured twice
        /// and ends the dependency chase.
        /// </summary>
        private HashSet<ValueName> mConfigured;

        /// <summary>
        /// Lazily built subsets of mAvailableInputFieldNames, where null means not computed yet.
        /// The summing readers and Get_CrossCountryTime_1 read these fields directly, so they rely
        /// on the matching property having been read during configuration, which each Configure_
        /// method does before installing such a reader.
        /// </summary>
        private String[] mAvailableCrossCountryInputFieldNames;
        private String[] mAvailableDseDmeNseNmeInputFieldNames;
        private String[] mAvailableDayInputFieldNames;
        private String[] mAvailableNightInputFieldNames;
        private String[] mAvailablePicInputFieldNames;
        private String[] mAvailableSicInputFieldNames;
        private String[] mAvailableDualInputFieldNames;

        /// <summary>
        /// Folds one record into a running minimum. Records whose FLIGHTDATE is null or DBNull
        /// leave the current minimum unchanged.
        /// </summary>
        public DateTime MinFlightDate(DateTime pCurrentMinFlightDate, CSGenericRecord pDataRow)
        {
            DateTime result = pCurrentMinFlightDate;

            // The explicit null test matters for a minimum: Convert.ToDateTime(null) yields
            // DateTime.MinValue, which would otherwise beat every real date.
            if (pDataRow["FLIGHTDATE"] != null && !DBNull.Value.Equals(pDataRow["FLIGHTDATE"]))
            {
                result = Convert.ToDateTime(pDataRow["FLIGHTDATE"]);

                // Keeps whichever date is earlier; on a tie the row date equals the current
                // minimum, so either choice gives the same result.
                if (pCurrentMinFlightDate < result)
                {
                    result = pCurrentMinFlightDate;
                }
            }

            return result;
        }

        /// <summary>
        /// Folds one record into a running maximum, returning the later of the current maximum and
        /// the row's FLIGHTDATE. A DBNull cell leaves the maximum unchanged; a null cell converts
        /// to DateTime.MinValue, which can never exceed the current maximum, so it also leaves it
        /// unchanged.
        /// </summary>
        public DateTime MaxFlightDate(DateTime pCurrentMaxFlightDate, CSGenericRecord pDataRow)
        {
            DateTime result = pCurrentMaxFlightDate;

            if (!DBNull.Value.Equals(pDataRow["FLIGHTDATE"]))
            {
                result = Convert.ToDateTime(pDataRow["FLIGHTDATE"]);

                if (pCurrentMaxFlightDate > result)
                {
                    result = pCurrentMaxFlightDate;
                }
            }

            return result;
        }

        /// <summary>
        /// One reader per value, each defaulting to GetZeroInteger. A value that was never
        /// requested, or whose Configure_ method found none of its columns, keeps this default and
        /// reports 0 for every row rather than failing.
        /// </summary>
        private Func<CSGenericRecord, Int32> mFunctionFor_PicTime = GetZeroInteger;
        private Func<CSGenericRecord, Int32> mFunctionFor_SicTime = GetZeroInteger;
        private Func<CSGenericRecord, Int32> mFunctionFor_InstructorTime = GetZeroInteger;
        private Func<CSGenericRecord, Int32> mFunctionFor_DualTime = GetZeroInteger;
        private Func<CSGenericRecord, Int32> mFunctionFor_FlightEngineerTime = GetZeroInteger;
        private Func<CSGenericRecord, Int32> mFunctionFor_TotalTime = GetZeroInteger;
        private Func<CSGenericRecord, Int32> mFunctionFor_SingleEngineTime = GetZeroInteger;
        private Func<CSGenericRecord, Int32> mFunctionFor_MultiEngineTime = GetZeroInteger;
        private Func<CSGenericRecord, Int32> mFunctionFor_TurbineTime = GetZeroInteger;
        private Func<CSGenericRecord, Int32> mFunctionFor_NightTime = GetZeroInteger;
        private Func<CSGenericRecord, Int32> mFunctionFor_ActualInstrumentTime = GetZeroInteger;
        private Func<CSGenericRecord, Int32> mFunctionFor_SimulatedInstrumentTime = GetZeroInteger;
        private Func<CSGenericRecord, Int32> mFunctionFor_CrossCountryTime = GetZeroInteger;
        private Func<CSGenericRecord, Int32> mFunctionFor_NumOfInstrumentApproaches = GetZeroInteger;
        private Func<CSGenericRecord, Int32> mFunctionFor_DayTakeOffs = GetZeroInteger;
        private Func<CSGenericRecord, Int32> mFunctionFor_NightTakeOffs = GetZeroInteger;
        private Func<CSGenericRecord, Int32> mFunctionFor_NumOfTakeOffs = GetZeroInteger;
        private Func<CSGenericRecord, Int32> mFunctionFor_DayLandings = GetZeroInteger;
        private Func<CSGenericRecord, Int32> mFunctionFor_NightLandings = GetZeroInteger;
        private Func<CSGenericRecord, Int32> mFunctionFor_NumOfLandings = GetZeroInteger;
        private Func<CSGenericRecord, Int32> mFunctionFor_CrossCountryPicTime = GetZeroInteger;
        private Func<CSGenericRecord, Int32> mFunctionFor_CrossCountrySicTime = GetZeroInteger;
        private Func<CSGenericRecord, Int32> mFunctionFor_CrossCountryDualTime = GetZeroInteger;
        private Func<CSGenericRecord, Int32> mFunctionFor_SicOrDualNotPicTime = GetZeroInteger;
        private Func<CSGenericRecord, Int32> mFunctionFor_CheckAirmanTime = GetZeroInteger;
        private Func<CSGenericRecord, Int32> mFunctionFor_PicNotInstructorTime = GetZeroInteger;
        private Func<CSGenericRecord, Int32> mFunctionFor_PicOrInstructorTime = GetZeroInteger;

        /// <summary>
        /// Private, so instances come only from GetFor. Names are trimmed and upper-cased and
        /// blanks are dropped, so a null list or a list of blanks gives an empty set, and names
        /// differing only in case or surrounding spaces collapse into one.
        /// </summary>
        private LogValueGetter(IEnumerable<String> pAvailableInputFieldNames)
        {
            this.mAvailableInputFieldNames =
                new HashSet<String>((pAvailableInputFieldNames ?? new List<String>()).
                    Select(x => (x ?? String.Empty).Trim().ToUpperInvariant()).
                    Where(x => x != string.Empty));

            // FLIGHTDATE is required whatever values are configured, since MinFlightDate and
            // MaxFlightDate read it.
            this.mRequiredFields =
                new HashSet<String>() { "FLIGHTDATE" };

            this.mToBeConfigured = new Queue<ValueName>();
            this.mConfigured = new HashSet<ValueName>();
        }

        /// <summary>
        /// Builds a getter for the given columns and requested values. Duplicate requests are
        /// removed first; a null or empty request list skips configuration entirely, leaving every
        /// value at 0 and RequiredFields holding only FLIGHTDATE. All configuration finishes here,
        /// so RequiredFields is complete when this returns.
        /// </summary>
        public static LogValueGetter GetFor(IEnumerable<String> pAvailableInputFieldNames, IEnumerable<ValueName> pNames)
        {
            LogValueGetter result = new LogValueGetter(pAvailableInputFieldNames);

            ValueName[] aDistinctNames;

            aDistinctNames =
                (pNames ?? new List<ValueName>()).
                    Distinct().
                    ToArray();

            if (aDistinctNames.Length != 0)
            {
                result.ConfigureFunctions(aDistinctNames);
            }

            return result;
        }

        /// <summary>
        /// Applies the same normalization as the constructor, so a probe such as " faatpf___a "
        /// matches a stored FAATPF___A.
        /// </summary>
        private bool IsAvailableInputFieldName(String pFieldName)
        {
            pFieldName = (pFieldName ?? String.Empty).Trim().ToUpperInvariant();

            return this.mAvailableInputFieldNames.Contains(pFieldName);
        }

        /// <summary>
        /// Example: requesting CrossCountryPicTime and PicTime queues both. Configuring
        /// CrossCountryPicTime appends CrossCountryTime and PicTime, so the queue reads PicTime,
        /// CrossCountryTime, PicTime. PicTime and CrossCountryTime are then configured once each,
        /// and the trailing PicTime is skipped as already configured.
        /// </summary>
        private void ConfigureFunctions(ValueName[] pDistinctNames)
        {
            ValueName? anOption;

            mToBeConfigured =
                new Queue<ValueName>(pDistinctNames);

            // The loop ends because each name is marked configured after its step and is never
            // handed out again, AddToBeConfigured refuses configured names, and each step enqueues
            // at most three names, so the queue eventually drains.
            for (anOption = GetToBeConfigured(); anOption != null; anOption = GetToBeConfigured())
            {
                switch (anOption.Value)
                {
                    case ValueName.PicTime:
                        Configure_PicTime();
                        break;
                    case ValueName.SicTime:
                        Configure_SicTime();
                        break;
                    case ValueName.InstructorTime:
                        Configure_InstructorTime();
                        break;
                    case ValueName.DualTime:
                        Configure_DualTime();
                        break;
                    case ValueName.FlightEngineerTime:
                        Configure_FlightEngineerTime();
                        break;
                    case ValueName.TotalTime:
                        Configure_TotalTime();
                        break;
                    case ValueName.SingleEngineTime:
                        Configure_SingleEngineTime();
                        break;
                    case ValueName.MultiEngineTime:
                        Configure_MultiEngineTime();
                        break;
                    case ValueName.TurbineTime:
                        Configure_TurbineTime();
                        break;
                    case ValueName.NightTime:
                        Configure_NightTime();
                        break;
                    case ValueName.ActualInstrumentTime:
                        Configure_ActualInstrumentTime();
                        break;
                    case ValueName.SimulatedInstrumentTime:
                        Configure_SimulatedInstrumentTime();
                        break;
                    case ValueName.CrossCountryTime:
                        Configure_CrossCountryTime();
                        break;
                    case ValueName.NumOfInstrumentApproaches:
                        Configure_NumOfInstrumentApproaches();
                        break;
                    case ValueName.DayTakeOffs:
                        Configure_DayTakeOffs();
                        break;
                    case ValueName.NightTakeOffs:
                        Configure_NightTakeOffs();
                        break;
                    case ValueName.NumOfTakeOffs:
                        Configure_NumOfTakeOffs();
                        break;
                    case ValueName.DayLandings:
                        Configure_DayLandings();
                        break;
                    case ValueName.NightLandings:
                        Configure_NightLandings();
                        break;
                    case ValueName.NumOfLandings:
                        Configure_NumOfLandings();
                        break;
                    case ValueName.CrossCountryPicTime:
                        Configure_CrossCountryPicTime();
                        break;
                    case ValueName.CrossCountrySicTime:
                        Configure_CrossCountrySicTime();
                        break;
                    case ValueName.CrossCountryDualTime:
                        Configure_CrossCountryDualTime();
                        break;
                    case ValueName.SicOrDualNotPicTime:
                        Configure_SicOrDualNotPicTime();
                        break;
                    case ValueName.CheckAirmanTime:
                        Configure_CheckAirmanTime();
                        break;
                    case ValueName.PicNotInstructorTime:
                        Configure_PicNotInstructorTime();
                        break;
                    case ValueName.PicOrInstructorTime:
                        Configure_PicOrInstructorTime();
                        break;
                }

                // Every dequeued name is marked, including any enum value without a case above,
                // which then keeps its zero reader.
                AddConfigured(anOption.Value);
            }

            return;
        }

        /// <summary>
        /// Normalizes like the availability checks and ignores blank names; the set drops repeats.
        /// </summary>
        private void AddRequiredField(String pFieldName)
        {
            pFieldName = (pFieldName ?? String.Empty).Trim().ToUpperInvariant();

            if (pFieldName != String.Empty)
            {
                this.mRequiredFields.Add(pFieldName);
            }
        }

        /// <summary>
        /// A null list adds nothing.
        /// </summary>
        private void AddRequiredField(IEnumerable<String> pFieldNames)
        {
            if (pFieldNames != null)
            {
                foreach (String aFieldName in pFieldNames)
                {
                    AddRequiredField(aFieldName);
                }
            }
        }

        /// <summary>
        /// Returns a fresh array on each read, so callers cannot alter the internal set; the order
        /// is the HashSet's enumeration order, which is not guaranteed.
        /// </summary>
        public String[] RequiredFields
        {
            get
            {
                return mRequiredFields.ToArray();
            }
        }

        /// <summary>
        /// Only names not yet configured are queued; a name already waiting may be queued again,
        /// and GetToBeConfigured skips the extra copies.
        /// </summary>
        private void AddToBeConfigured(ValueName pValueName)
        {
            if (!mConfigured.Contains(pValueName))
            {
                mToBeConfigured.Enqueue(pValueName);
            }
        }

        private void AddToBeConfigured(IEnumerable<ValueName> pValueNames)
        {
            if (pValueNames != null)
            {
                foreach (ValueName aValueName in pValueNames)
                {
                    AddToBeConfigured(aValueName);
                }
            }
        }

        private void AddConfigured(ValueName pValueName)
        {
            this.mConfigured.Add(pValueName);
        }

        /// <summary>
        /// Dequeues until it finds a name not yet configured, discarding stale and duplicate
        /// entries along the way; it returns null once the queue is empty, which ends
        /// ConfigureFunctions.
        /// </summary>
        private ValueName? GetToBeConfigured()
        {
            ValueName? result = null;

            while (mToBeConfigured.Count > 0)
            {
                ValueName nYetToConfig = mToBeConfigured.Dequeue();

                if (!mConfigured.Contains(nYetToConfig))
                {
                    result = nYetToConfig;

                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Static because C# field initializers cannot refer to instance methods, and the delegate
        /// fields above are initialized with it.
        /// </summary>
        private static Int32 GetZeroInteger(CSGenericRecord pDataRow)
        {
            return 0;
        }

        /// <summary>
        /// Prefers the single FAATPF___A column, otherwise sums every characteristic column ending
        /// in INCOMMAND. With neither, PicTime stays 0 and nothing is added to RequiredFields.
        /// </summary>
        private void Configure_PicTime()
        {
            if (IsAvailableInputFieldName("FAATPF___A"))
            {
                mFunctionFor_PicTime = Get_PicTime_1;

                AddRequiredField("FAATPF___A");
            }
            else if (AvailablePicInputFieldNames.Length != 0)
            {
                mFunctionFor_PicTime = Get_PicTime_2;

                AddRequiredField(AvailablePicInputFieldNames);
            }
        }

        /// <summary>
        /// Per-record entry point; the delegate was fixed by GetFor, so every row is read with the
        /// same strategy.
        /// </summary>
        public Int32 PicTime(CSGenericRecord pDataRow)
        {
            return mFunctionFor_PicTime(pDataRow);
        }

        private Int32 Get_PicTime_1(CSGenericRecord pDataRow)
        {
            // Convert.ToInt32 returns 0 for a null cell but throws for DBNull or non-numeric text.
            return Convert.ToInt32(pDataRow["FAATPF___A"]);
        }

        /// <summary>
        /// Sums the INCOMMAND columns; for example, two columns holding 90 and 30 give 120.
        /// </summary>
        private Int32 Get_PicTime_2(CSGenericRecord pDataRow)
        {
            Int32 result = 0;

            foreach (String aPicName in mAvailablePicInputFieldNames)
            {
                result += Convert.ToInt32(pDataRow[aPicName]);
            }

            return result;
        }

        /// <summary>
        /// Same pattern as Configure_PicTime: FAATPF___B alone, else the sum of characteristic
        /// columns ending in COPILOT or P2, else 0.
        /// </summary>
        private void Configure_SicTime()
        {
            if (IsAvailableInputFieldName("FAATPF___B"))
            {
                mFunctionFor_SicTime = Get_SicTime_1;

                AddRequiredField("FAATPF___B");
            }
            else if (AvailableSicInputFieldNames.Length != 0)
            {
                mFunctionFor_SicTime = Get_SicTime_2;

                AddRequiredField(AvailableSicInputFieldNames);
            }
        }

        public Int32 SicTime(CSGenericRecord pDataRow)
        {
            return mFunctionFor_SicTime(pDataRow);
        }

        private Int32 Get_SicTime_1(CSGenericRecord pDataRow)
        {
            return Convert.ToInt32(pDataRow["FAATPF___B"]);
        }

        private Int32 Get_SicTime_2(CSGenericRecord pDataRow)
        {
            Int32 result = 0;

            foreach (String aSicName in mAvailableSicInputFieldNames)
            {
                result += Convert.ToInt32(pDataRow[aSicName]);
            }

            return result;
        }

        /// <summary>
        /// FAATPF___D wins over INSTRUCTORFLYING; both are single columns, so no sum is ever taken
        /// here.
        /// </summary>
        private void Configure_InstructorTime()
        {
            if (IsAvailableInputFieldName("FAATPF___D"))
            {
                mFunctionFor_InstructorTime = Get_InstructorTime_1;

                AddRequiredField("FAATPF___D");
            }
            else if (IsAvailableInputFieldName("INSTRUCTORFLYING"))
            {
                mFunctionFor_InstructorTime = Get_InstructorTime_2;

                AddRequiredField("INSTRUCTORFLYING");
            }
        }

        public Int32 InstructorTime(CSGenericRecord pDataRow)
        {
            return mFunctionFor_InstructorTime(pDataRow);
        }

        private Int32 Get_InstructorTime_1(CSGenericRecord pDataRow)
        {
            return Convert.ToInt32(pDataRow["FAATPF___D"]);
        }

        private Int32 Get_InstructorTime_2(CSGenericRecord pDataRow)
        {
            return Convert.ToInt32(pDataRow["INSTRUCTORFLYING"]);
        }

        /// <summary>
        /// FAATPF___F alone, else the sum of characteristic columns ending in DUAL, else 0.
        /// </summary>
        private void Configure_DualTime()
        {
            if (IsAvailableInputFieldName("FAATPF___F"))
            {
                mFunctionFor_DualTime = Get_DualTime_1;

                AddRequiredField("FAATPF___F");
            }
            else if (AvailableDualInputFieldNames.Length != 0)
            {
                mFunctionFor_DualTime = Get_DualTime_2;

                AddRequiredField(AvailableDualInputFieldNames);
            }
        }

        public Int32 DualTime(CSGenericRecord pDataRow)
        {
            return mFunctionFor_DualTime(pDataRow);
        }

        private Int32 Get_DualTime_1(CSGenericRecord pDataRow)
        {
            return Convert.ToInt32(pDataRow["FAATPF___F"]);
        }

        private Int32 Get_DualTime_2(CSGenericRecord pDataRow)
        {
            Int32 result = 0;

            foreach (String aDualName in mAvailableDualInputFieldNames)
            {
                result += Convert.ToInt32(pDataRow[aDualName]);
            }

            return result;
        }

        /// <summary>
        /// Only one source exists; without FAATPF___I this value stays 0.
        /// </summary>
        private void Configure_FlightEngineerTime()
        {
            if (IsAvailableInputFieldName("FAATPF___I"))
            {
                mFunctionFor_FlightEngineerTime = Get_FlightEngineerTime_1;

                AddRequiredField("FAATPF___I");
            }
        }

        public Int32 FlightEngineerTime(CSGenericRecord pDataRow)
        {
            return mFunctionFor_FlightEngineerTime(pDataRow);
        }

        private Int32 Get_FlightEngineerTime_1(CSGenericRecord pDataRow)
        {
            return Convert.ToInt32(pDataRow["FAATPF___I"]);
        }

        /// <summary>
        /// TOTALFLIGHTTIME is also the base for the single-engine, multi-engine and turbine values
        /// below.
        /// </summary>
        private void Configure_TotalTime()
        {
            if (IsAvailableInputFieldName("TOTALFLIGHTTIME"))
            {
                mFunctionFor_TotalTime = Get_TotalTime_1;

                AddRequiredField("TOTALFLIGHTTIME");
            }
        }

        public Int32 TotalTime(CSGenericRecord pDataRow)
        {
            return mFunctionFor_TotalTime(pDataRow);
        }

        private Int32 Get_TotalTime_1(CSGenericRecord pDataRow)
        {
            return Convert.ToInt32(pDataRow["TOTALFLIGHTTIME"]);
        }

        /// <summary>
        /// Enabled only when TOTALFLIGHTTIME is available; it adds both TOTALFLIGHTTIME and the
        /// aircraft flag column to RequiredFields.
        /// </summary>
        private void Configure_SingleEngineTime()
        {
            if (IsAvailableInputFieldName("TOTALFLIGHTTIME"))
            {
                mFunctionFor_SingleEngineTime = Get_SingleEngineTime_1;

                AddRequiredField(new List<String>() { "TOTALFLIGHTTIME", "AIRCRAFT.ISSINGLE_ENGINE" });
            }
        }

        public Int32 SingleEngineTime(CSGenericRecord pDataRow)
        {
            return mFunctionFor_SingleEngineTime(pDataRow);
        }

        /// <summary>
        /// The full TOTALFLIGHTTIME counts when the flag is true, else 0: total 120 with the flag
        /// true gives 120, with it false gives 0.
        /// </summary>
        private Int32 Get_SingleEngineTime_1(CSGenericRecord pDataRow)
        {
            Int32 result = 0;

            // Convert.ToBoolean treats any nonzero number as true, accepts the strings True and
            // False, and gives false for a null cell.
            if (Convert.ToBoolean(pDataRow["ISSINGLE_ENGINE"]))
            {
                result = Convert.ToInt32(pDataRow["TOTALFLIGHTTIME"]);
            }

            return result;
        }

        /// <summary>
        /// Same scheme as Configure_SingleEngineTime, keyed on the ISMULTI_ENGINE flag.
        /// </summary>
        private void Configure_MultiEngineTime()
        {
            if (IsAvailableInputFieldName("TOTALFLIGHTTIME"))
            {
                mFunctionFor_MultiEngineTime = Get_MultiEngineTime_1;

                AddRequiredField(new List<String>() { "TOTALFLIGHTTIME", "AIRCRAFT.ISMULTI_ENGINE" });
            }
        }

        public Int32 MultiEngineTime(CSGenericRecord pDataRow)
        {
            return mFunctionFor_MultiEngineTime(pDataRow);
        }

        private Int32 Get_MultiEngineTime_1(CSGenericRecord pDataRow)
        {
            Int32 result = 0;

            if (Convert.ToBoolean(pDataRow["ISMULTI_ENGINE"]))
            {
                result = Convert.ToInt32(pDataRow["TOTALFLIGHTTIME"]);
            }

            return result;
        }

        /// <summary>
        /// Same scheme again, keyed on ISTURBINE; the flags are read independently, so one flight
        /// can count toward turbine time and an engine-count value at once.
        /// </summary>
        private void Configure_TurbineTime()
        {
            if (IsAvailableInputFieldName("TOTALFLIGHTTIME"))
            {
                mFunctionFor_TurbineTime = Get_TurbineTime_1;

                AddRequiredField(new List<String>() { "TOTALFLIGHTTIME", "AIRCRAFT.ISTURBINE" });
            }
        }

        public Int32 TurbineTime(CSGenericRecord pDataRow)
        {
            return mFunctionFor_TurbineTime(pDataRow);
        }

        private Int32 Get_TurbineTime_1(CSGenericRecord pDataRow)
        {
            Int32 result = 0;

            if (Convert.ToBoolean(pDataRow["ISTURBINE"]))
            {
                result = Convert.ToInt32(pDataRow["TOTALFLIGHTTIME"]);
            }

            return result;
        }

        /// <summary>
        /// NIGHTTIME alone, else the sum of characteristic columns whose names start with N, else
        /// 0.
        /// </summary>
        private void Configure_NightTime()
        {
            if (IsAvailableInputFieldName("NIGHTTIME"))
            {
                mFunctionFor_NightTime = Get_NightTime_1;

                AddRequiredField("NIGHTTIME");
            }
            else if (AvailableNightInputFieldNames.Length != 0)
            {
                mFunctionFor_NightTime = Get_NightTime_2;

                AddRequiredField(AvailableNightInputFieldNames);
            }
        }

        public Int32 NightTime(CSGenericRecord pDataRow)
        {
            return mFunctionFor_NightTime(pDataRow);
        }

        private Int32 Get_NightTime_1(CSGenericRecord pDataRow)
        {
            return Convert.ToInt32(pDataRow["NIGHTTIME"]);
        }

        /// <summary>
        /// A column counted here can also be counted by another sum, for example one that also ends
        /// in INCOMMAND, because the subsets are filtered independently.
        /// </summary>
        private Int32 Get_NightTime_2(CSGenericRecord pDataRow)
        {
            Int32 result = 0;

            foreach (String aNightName in mAvailableNightInputFieldNames)
            {
                result += Convert.ToInt32(pDataRow[aNightName]);
            }

            return result;
        }

        private void Configure_ActualInstrumentTime()
        {
            if (IsAvailableInputFieldName("ACTUALINSTRUMENT"))
            {
                mFunctionFor_ActualInstrumentTime = Get_ActualInstrumentTime_1;

                AddRequiredField("ACTUALINSTRUMENT");
            }
        }

        public Int32 ActualInstrumentTime(CSGenericRecord pDataRow)
        {
            return mFunctionFor_ActualInstrumentTime(pDataRow);
        }

        private Int32 Get_ActualInstrumentTime_1(CSGenericRecord pDataRow)
        {
            return Convert.ToInt32(pDataRow["ACTUALINSTRUMENT"]);
        }

        private void Configure_SimulatedInstrumentTime()
        {
            if (IsAvailableInputFieldName("SIMINSTRUMENT"))
            {
                mFunctionFor_SimulatedInstrumentTime = Get_SimulatedInstrumentTime_1;

                AddRequiredField("SIMINSTRUMENT");
            }
        }

        public Int32 SimulatedInstrumentTime(CSGenericRecord pDataRow)
        {
            return mFunctionFor_SimulatedInstrumentTime(pDataRow);
        }

        private Int32 Get_SimulatedInstrumentTime_1(CSGenericRecord pDataRow)
        {
            return Convert.ToInt32(pDataRow["SIMINSTRUMENT"]);
        }

        /// <summary>
        /// Enabled when at least one of the three cross-country columns named by
        /// FlightTimeHelper.TPF_FOR is present.
        /// </summary>
        private void Configure_CrossCountryTime()
        {
            if (AvailableCrossCountryInputFieldNames.Length != 0)
            {
                mFunctionFor_CrossCountryTime = Get_CrossCountryTime_1;

                AddRequiredField(AvailableCrossCountryInputFieldNames);
            }
        }

        public Int32 CrossCountryTime(CSGenericRecord pDataRow)
        {
            return mFunctionFor_CrossCountryTime(pDataRow);
        }

        /// <summary>
        /// Takes the largest cross-country column rather than their sum: 60, 45 and 0 give 60, not
        /// 105. Starting from 0 also floors the result at 0 when every cell is negative.
        /// </summary>
        private Int32 Get_CrossCountryTime_1(CSGenericRecord pDataRow)
        {
            Int32 result = 0;

            foreach (String aCrossCountry in mAvailableCrossCountryInputFieldNames)
            {
                result = Math.Max(result, Convert.ToInt32(pDataRow[aCrossCountry]));
            }

            return result;
        }

        /// <summary>
        /// Prefers the NUMINSTRUMENTAPPROACHES total; otherwise it adds NUMPINSTRUMENTAPPROACHES
        /// and NUMNPINSTRUMENTAPPROACHES, but only when both are present, so with just one of the
        /// two the value stays 0.
        /// </summary>
        private void Configure_NumOfInstrumentApproaches()
        {
            if (IsAvailableInputFieldName("NUMINSTRUMENTAPPROACHES"))
            {
                mFunctionFor_NumOfInstrumentApproaches = Get_NumOfInstrumentApproaches_1;

                AddRequiredField("NUMINSTRUMENTAPPROACHES");
            }
            else if (IsAvailableInputFieldName("NUMPINSTRUMENTAPPROACHES") &&
                     IsAvailableInputFieldName("NUMNPINSTRUMENTAPPROACHES"))
            {
                mFunctionFor_NumOfInstrumentApproaches = Get_NumOfInstrumentApproaches_2;

                AddRequiredField(new List<String>() { "NUMPINSTRUMENTAPPROACHES", "NUMNPINSTRUMENTAPPROACHES" });
            }
        }

        public Int32 NumOfInstrumentApproaches(CSGenericRecord pDataRow)
        {
            return mFunctionFor_NumOfInstrumentApproaches(pDataRow);
        }

        private Int32 Get_NumOfInstrumentApproaches_1(CSGenericRecord pDataRow)
        {
            return Convert.ToInt32(pDataRow["NUMINSTRUMENTAPPROACHES"]);
        }

        /// <summary>
        /// Adds the two counts, for example 2 and 1 give 3.
        /// </summary>
        private Int32 Get_NumOfInstrumentApproaches_2(CSGenericRecord pDataRow)
        {
            return
                Convert.ToInt32(pDataRow["NUMPINSTRUMENTAPPROACHES"]) +
                Convert.ToInt32(pDataRow["NUMNPINSTRUMENTAPPROACHES"]);
        }

        /// <summary>
        /// Day and night take-offs and landings each use a single column and are enabled only by
        /// that column.
        /// </summary>
        private void Configure_DayTakeOffs()
        {
            if (IsAvailableInputFieldName("DAYTAKEOFFS"))
            {
                mFunctionFor_DayTakeOffs = Get_DayTakeOffs_1;

                AddRequiredField(new List<String>() { "DAYTAKEOFFS" });
            }
        }

        public Int32 DayTakeOffs(CSGenericRecord pDataRow)
        {
            return mFunctionFor_DayTakeOffs(pDataRow);
        }

        private Int32 Get_DayTakeOffs_1(CSGenericRecord pDataRow)
        {
            return Convert.ToInt32(pDataRow["DAYTAKEOFFS"]);
        }

        private void Configure_NightTakeOffs()
        {
            if (IsAvailableInputFieldName("NIGHTTAKEOFFS"))
            {
                mFunctionFor_NightTakeOffs = Get_NightTakeOffs_1;

                AddRequiredField(new List<String>() { "NIGHTTAKEOFFS" });
            }
        }

        public Int32 NightTakeOffs(CSGenericRecord pDataRow)
        {
            return mFunctionFor_NightTakeOffs(pDataRow);
        }

        private Int32 Get_NightTakeOffs_1(CSGenericRecord pDataRow)
        {
            return Convert.ToInt32(pDataRow["NIGHTTAKEOFFS"]);
        }

        /// <summary>
        /// Requires both DAYTAKEOFFS and NIGHTTAKEOFFS, so with only one present this stays 0 even
        /// though DayTakeOffs or NightTakeOffs can be read. It reads the columns itself rather than
        /// through those values, so they need not be configured.
        /// </summary>
        private void Configure_NumOfTakeOffs()
        {
            if (IsAvailableInputFieldName("DAYTAKEOFFS") &&
                IsAvailableInputFieldName("NIGHTTAKEOFFS"))
            {
                mFunctionFor_NumOfTakeOffs = Get_NumOfTakeOffs_1;

                AddRequiredField(new List<String>() { "DAYTAKEOFFS", "NIGHTTAKEOFFS" });
            }
        }

        public Int32 NumOfTakeOffs(CSGenericRecord pDataRow)
        {
            return mFunctionFor_NumOfTakeOffs(pDataRow);
        }

        private Int32 Get_NumOfTakeOffs_1(CSGenericRecord pDataRow)
        {
            // Day 3 and night 1 give 4.
            return
                Convert.ToInt32(pDataRow["DAYTAKEOFFS"]) +
                Convert.ToInt32(pDataRow["NIGHTTAKEOFFS"]);
        }

        private void Configure_DayLandings()
        {
            if (IsAvailableInputFieldName("DAYLANDINGS"))
            {
                mFunctionFor_DayLandings = Get_DayLandings_1;

                AddRequiredField(new List<String>() { "DAYLANDINGS" });
            }
        }

        public Int32 DayLandings(CSGenericRecord pDataRow)
        {
            return mFunctionFor_DayLandings(pDataRow);
        }

        private Int32 Get_DayLandings_1(CSGenericRecord pDataRow)
        {
            return Convert.ToInt32(pDataRow["DAYLANDINGS"]);
        }

        private void Configure_NightLandings()
        {
            if (IsAvailableInputFieldName("NIGHTLANDINGS"))
            {
                mFunctionFor_NightLandings = Get_NightLandings_1;

                AddRequiredField(new List<String>() { "NIGHTLANDINGS" });
            }
        }

        public Int32 NightLandings(CSGenericRecord pDataRow)
        {
            return mFunctionFor_NightLandings(pDataRow);
        }

        private Int32 Get_NightLandings_1(CSGenericRecord pDataRow)
        {
            return Convert.ToInt32(pDataRow["NIGHTLANDINGS"]);
        }

        /// <summary>
        /// Same rule as Configure_NumOfTakeOffs: both landing columns must be present, otherwise 0.
        /// </summary>
        private void Configure_NumOfLandings()
        {
            if (IsAvailableInputFieldName("DAYLANDINGS") &&
                IsAvailableInputFieldName("NIGHTLANDINGS"))
            {
                mFunctionFor_NumOfLandings = Get_NumOfLandings_1;

                AddRequiredField(new List<String>() { "DAYLANDINGS", "NIGHTLANDINGS" });
            }
        }

        public Int32 NumOfLandings(CSGenericRecord pDataRow)
        {
            return mFunctionFor_NumOfLandings(pDataRow);
        }

        private Int32 Get_NumOfLandings_1(CSGenericRecord pDataRow)
        {
            return
                Convert.ToInt32(pDataRow["DAYLANDINGS"]) +
                Convert.ToInt32(pDataRow["NIGHTLANDINGS"]);
        }

        /// <summary>
        /// Composite values install their reader unconditionally and queue the values they read
        /// from; if those find no columns they return 0, and the composite then computes from
        /// zeros.
        /// </summary>
        private void Configure_CrossCountryPicTime()
        {
            mFunctionFor_CrossCountryPicTime = Get_CrossCountryPicTime_1;

            AddToBeConfigured(new List<ValueName>() { ValueName.CrossCountryTime, ValueName.PicTime });
        }

        public Int32 CrossCountryPicTime(CSGenericRecord pDataRow)
        {
            return mFunctionFor_CrossCountryPicTime(pDataRow);
        }

        /// <summary>
        /// Cross-country time capped by PIC time: cross-country 60 and PIC 45 give 45, and no
        /// cross-country columns give 0.
        /// </summary>
        private Int32 Get_CrossCountryPicTime_1(CSGenericRecord pDataRow)
        {
            return Math.Min(CrossCountryTime(pDataRow), PicTime(pDataRow));
        }

        /// <summary>
        /// Same pattern as CrossCountryPicTime, capping cross-country time by SIC time.
        /// </summary>
        private void Configure_CrossCountrySicTime()
        {
            mFunctionFor_CrossCountrySicTime = Get_CrossCountrySicTime_1;

            AddToBeConfigured(new List<ValueName>() { ValueName.CrossCountryTime, ValueName.SicTime });
        }

        public Int32 CrossCountrySicTime(CSGenericRecord pDataRow)
        {
            return mFunctionFor_CrossCountrySicTime(pDataRow);
        }

        /// <summary>
        /// Cross-country 30 and SIC 50 give 30.
        /// </summary>
        private Int32 Get_CrossCountrySicTime_1(CSGenericRecord pDataRow)
        {
            return Math.Min(CrossCountryTime(pDataRow), SicTime(pDataRow));
        }

        /// <summary>
        /// Same pattern, capping cross-country time by dual time.
        /// </summary>
        private void Configure_CrossCountryDualTime()
        {
            mFunctionFor_CrossCountryDualTime = Get_CrossCountryDualTime_1;

            AddToBeConfigured(new List<ValueName>() { ValueName.CrossCountryTime, ValueName.DualTime });
        }

        public Int32 CrossCountryDualTime(CSGenericRecord pDataRow)
        {
            return mFunctionFor_CrossCountryDualTime(pDataRow);
        }

        private Int32 Get_CrossCountryDualTime_1(CSGenericRecord pDataRow)
        {
            return Math.Min(CrossCountryTime(pDataRow), DualTime(pDataRow));
        }

        /// <summary>
        /// Queues all three inputs because the reader combines SIC, dual and PIC time.
        /// </summary>
        private void Configure_SicOrDualNotPicTime()
        {
            mFunctionFor_SicOrDualNotPicTime = Get_SicOrDualNotPicTime_1;

            AddToBeConfigured(new List<ValueName>() { ValueName.SicTime, ValueName.DualTime, ValueName.PicTime });
        }

        public Int32 SicOrDualNotPicTime(CSGenericRecord pDataRow)
        {
            return mFunctionFor_SicOrDualNotPicTime(pDataRow);
        }

        /// <summary>
        /// SIC time plus the dual time that exceeds PIC time, floored at 0: SIC 0, dual 50, PIC 20
        /// give 30; SIC 10, dual 20, PIC 50 give 10.
        /// </summary>
        private Int32 Get_SicOrDualNotPicTime_1(CSGenericRecord pDataRow)
        {
            return
                SicTime(pDataRow) +
                Math.Max(0, DualTime(pDataRow) - PicTime(pDataRow));
        }

        /// <summary>
        /// Single source FAATPF___0; without it the value stays 0.
        /// </summary>
        private void Configure_CheckAirmanTime()
        {
            if (IsAvailableInputFieldName("FAATPF___0"))
            {
                mFunctionFor_CheckAirmanTime = Get_CheckAirmanTime_1;

                AddRequiredField("FAATPF___0");
            }
        }

        public Int32 CheckAirmanTime(CSGenericRecord pDataRow)
        {
            return mFunctionFor_CheckAirmanTime(pDataRow);
        }

        private Int32 Get_CheckAirmanTime_1(CSGenericRecord pDataRow)
        {
            return Convert.ToInt32(pDataRow["FAATPF___0"]);
        }

        private void Configure_PicNotInstructorTime()
        {
            mFunctionFor_PicNotInstructorTime = Get_PicNotInstructorTime_1;

            AddToBeConfigured(new List<ValueName>() { ValueName.PicTime, ValueName.InstructorTime });
        }

        public Int32 PicNotInstructorTime(CSGenericRecord pDataRow)
        {
            return mFunctionFor_PicNotInstructorTime(pDataRow);
        }

        /// <summary>
        /// PIC time minus instructor time, floored at 0: 90 and 30 give 60, while 30 and 90 give 0.
        /// </summary>
        private Int32 Get_PicNotInstructorTime_1(CSGenericRecord pDataRow)
        {
            return Math.Max(0, PicTime(pDataRow) - InstructorTime(pDataRow));
        }

        private void Configure_PicOrInstructorTime()
        {
            mFunctionFor_PicOrInstructorTime = Get_PicOrInstructorTime_1;

            AddToBeConfigured(new List<ValueName>() { ValueName.PicTime, ValueName.InstructorTime });
        }

        public Int32 PicOrInstructorTime(CSGenericRecord pDataRow)
        {
            return mFunctionFor_PicOrInstructorTime(pDataRow);
        }

        /// <summary>
        /// The larger of the two rather than their sum: 90 and 30 give 90.
        /// </summary>
        private Int32 Get_PicOrInstructorTime_1(CSGenericRecord pDataRow)
        {
            return Math.Max(PicTime(pDataRow), InstructorTime(pDataRow));
        }

        // Available FieldNames

        private String[] AvailableCrossCountryInputFieldNames
        {
            // Computed on first read and then cached. Intersect compares with the set's default
            // string equality, so a name from TPF_FOR matches only if it equals the stored
            // trimmed, upper-case form exactly.
            get
            {
                if (mAvailableCrossCountryInputFieldNames == null)
                {
                    mAvailableCrossCountryInputFieldNames =
                        mAvailableInputFieldNames.
                            Intersect(
                                new List<String>()
                                {
                                    FlightTimeHelper.TPF_FOR("XC"),
                                    FlightTimeHelper.TPF_FOR("XC 50NM"),
                                    FlightTimeHelper.TPF_FOR("XC PART 135")
                                }).
                            ToArray();
                }

                return mAvailableCrossCountryInputFieldNames;
            }
        }

        /// <summary>
        /// The pool that the day, night, PIC, SIC and dual subsets are filtered from: the available
        /// names that FlightTimeHelper.IsRelatedToAircraftCharacteristics accepts.
        /// </summary>
        private String[] AvailableDseDmeNseNmeInputFieldNames
        {
            get
            {
                if (mAvailableDseDmeNseNmeInputFieldNames == null)
                {
                    mAvailableDseDmeNseNmeInputFieldNames =
                        mAvailableInputFieldNames.
                            Where(x => FlightTimeHelper.IsRelatedToAircraftCharacteristics(x)).
                            ToArray();
                }

                return mAvailableDseDmeNseNmeInputFieldNames;
            }
        }

        /// <summary>
        /// Names starting with D; a name can belong to this subset and to a role subset such as the
        /// INCOMMAND one at the same time.
        /// </summary>
        private String[] AvailableDayInputFieldNames
        {
            get
            {
                if (mAvailableDayInputFieldNames == null)
                {
                    mAvailableDayInputFieldNames =
                        AvailableDseDmeNseNmeInputFieldNames.
                            Where(x => x.StartsWith("D")).
                            ToArray();
                }

                return mAvailableDayInputFieldNames;
            }
        }

        /// <summary>
        /// Names starting with N; used by Configure_NightTime when NIGHTTIME is absent.
        /// </summary>
        private String[] AvailableNightInputFieldNames
        {
            get
            {
                if (mAvailableNightInputFieldNames == null)
                {
                    mAvailableNightInputFieldNames =
                        AvailableDseDmeNseNmeInputFieldNames.
                            Where(x => x.StartsWith("N")).
                            ToArray();
                }

                return mAvailableNightInputFieldNames;
            }
        }

        /// <summary>
        /// Names ending in INCOMMAND; used by Configure_PicTime when FAATPF___A is absent.
        /// </summary>
        private String[] AvailablePicInputFieldNames
        {
            get
            {
                if (mAvailablePicInputFieldNames == null)
                {
                    mAvailablePicInputFieldNames =
                        AvailableDseDmeNseNmeInputFieldNames.
                            Where(x => x.EndsWith("INCOMMAND")).
                            ToArray();
                }

                return mAvailablePicInputFieldNames;
            }
        }

        /// <summary>
        /// Either suffix qualifies, so names ending in COPILOT and names ending in P2 are all
        /// summed into SicTime.
        /// </summary>
        private String[] AvailableSicInputFieldNames
        {
            get
            {
                if (mAvailableSicInputFieldNames == null)
                {
                    mAvailableSicInputFieldNames =
                        AvailableDseDmeNseNmeInputFieldNames.
                            Where(x => x.EndsWith("COPILOT") || x.EndsWith("P2")).
                            ToArray();
                }

                return mAvailableSicInputFieldNames;
            }
        }

        /// <summary>
        /// Names ending in DUAL; used by Configure_DualTime when FAATPF___F is absent.
        /// </summary>
        private String[] AvailableDualInputFieldNames
        {
            get
            {
                if (mAvailableDualInputFieldNames == null)
                {
                    mAvailableDualInputFieldNames =
                        AvailableDseDmeNseNmeInputFieldNames.
                            Where(x => x.EndsWith("DUAL")).
                            ToArray();
                }

                return mAvailableDualInputFieldNames;
            }
        }
    }
}
