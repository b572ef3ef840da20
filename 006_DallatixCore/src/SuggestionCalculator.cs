/*
 * Derives suggested values for a flight's duration fields and for its day/night time, takeoff and
 * landing counts. It caches like the approach counter: the constructor and SetDirty null every
 * suggestion and set the dirty flag, and the first property read runs Calculate once. Calculate
 * first walks DataModels.Setting.SFD_Groups, turning each start/end field pair into a duration for
 * a flight, block or duty target. It then takes the first group whose times both convert and asks
 * the flight's route for the day/night split. Any property can return null when nothing supplied
 * its value.
 */
using System;

namespace Dallatix.Core
{
	public class SuggestionCalculator
	{
		public enum SuggestionTypeVariants { None, Day, Night, Duty, Block, Flight };
		/// <summary>
		/// Pairs display text with the kind of value it came from. Calculate uses that kind to
		/// decide whether a later value may replace an earlier fallback.
		/// </summary>
		public class Suggestion
		{
			private SuggestionTypeVariants mSuggestionType;
			private String mText;
			public Suggestion(SuggestionTypeVariants pSuggestionType, String pText)
			{
				this.mSuggestionType = pSuggestionType;
				this.mText = pText;
			}
			public SuggestionTypeVariants SuggestionType
			{
				get { return this.mSuggestionType; }
			}
			public String Text
			{
				get { return this.mText; }
			}
		}
		private DataModels.Flight mFlight;

		/// <summary>
		/// Holds the first duration suggestion found in group order, whatever its kind.
		/// </summary>
		private Suggestion mNonDayNightTimeSuggestion;
		private Suggestion mTotalFlightTimeSuggestion;
		private Suggestion mBlockDurationSuggestion;
		private Suggestion mDutyDurationSuggestion;
		private Suggestion mDayTimeSuggestion;
		private Suggestion mNightTimeSuggestion;
		private Suggestion mDayTakeoffsSuggestion;
		private Suggestion mDayLandingsSuggestion;
		private Suggestion mNightTakeoffsSuggestion;
		private Suggestion mNightLandingsSuggestion;

		private bool mIsDirty;

		public SuggestionCalculator(DataModels.Flight pFlight)
		{
			this.mFlight = pFlight;
			this.ResetAllCalculatedValues();
		}
		public void SetDirty()
		{
			this.ResetAllCalculatedValues();
		}
		public bool IsDirty { get { return this.mIsDirty; } }
		private void ResetAllCalculatedValues()
		{
			this.mNonDayNightTimeSuggestion = null;
			this.mTotalFlightTimeSuggestion = null;
			this.mBlockDurationSuggestion = null;
			this.mDutyDurationSuggestion = null;
			this.mDayTimeSuggestion = null;
			this.mNightTimeSuggestion = null;
			this.mDayTakeoffsSuggestion = null;
			this.mDayLandingsSuggestion = null;
			this.mNightTakeoffsSuggestion = null;
			this.mNightLandingsSuggestion = null;

			this.mIsDirty = true;
		}

		public Suggestion NonDayNightTimeSuggestion
		{
			get
			{
				if (this.mIsDirty)
				{
					this.Calculate();
				}
				return this.mNonDayNightTimeSuggestion;
			}
		}
		public Suggestion TotalFlightTimeSuggestion
		{
			get
			{
				if (this.mIsDirty)
				{
					this.Calculate();
				}
				return this.mTotalFlightTimeSuggestion;
			}
		}

		public Suggestion BlockDurationSuggestion
		{
			get
			{
				if (this.mIsDirty)
				{
					this.Calculate();
				}
				return this.mBlockDurationSuggestion;
			}
		}
		public Suggestion DutyDurationSuggestion
		{
			get
			{
				if (this.mIsDirty)
				{
					this.Calculate();
				}
				return this.mDutyDurationSuggestion;
			}
		}
		public Suggestion DayTimeSuggestion
		{
			get
			{
				if (this.mIsDirty)
				{
					this.Calculate();
				}
				return this.mDayTimeSuggestion;
			}
		}
		public Suggestion NightTimeSuggestion
		{
			get
			{
				if (this.mIsDirty)
				{
					this.Calculate();
				}
				return this.mNightTimeSuggestion;
			}
		}
		public Suggestion DayTakeoffsSuggestion
		{
			get
			{
				if (this.mIsDirty)
				{
					this.Calculate();
				}
				return this.mDayTakeoffsSuggestion;
			}
		}
		public Suggestion DayLandingsSuggestion
		{
			get
			{
				if (this.mIsDirty)
				{
					this.Calculate();
				}
				return this.mDayLandingsSuggestion;
			}
		}
		public Suggestion NightTakeoffsSuggestion
		{
			get
			{
				if (this.mIsDirty)
				{
					this.Calculate();
				}
				return this.mNightTakeoffsSuggestion;
			}
		}
		public Suggestion NightLandingsSuggestion
		{
			get
			{
				if (this.mIsDirty)
				{
					this.Calculate();
				}
				return this.mNightLandingsSuggestion;
			}
		}

		private void Calculate()
		{
			// Each group is read as start field, end field, target field name. A group whose times
			// give a negative difference is skipped.
			for (Int32 i = 0; i < DataModels.Setting.SFD_Groups.Length; i++)
			{
				String[] tGroup = DataModels.Setting.SFD_Groups[i];
				Int32 tMinutes = TimeOfDayHelper.DifferenceMinutes(this.mFlight.FieldText[tGroup[0]], this.mFlight.FieldText[tGroup[1]]); // FlightTime
				if (tMinutes < 0)
				{
					continue;
				}
				else
				{
					// If FlightTime is valid (i.e. deltaMinutes non-negative), now evaluate "time type" fieldName
					SuggestionTypeVariants tFlightTimeFieldSuggestionType = SuggestionTypeVariants.None;
					switch (tGroup[2])
					{
						case "TOTALFLIGHTTIME":
							tFlightTimeFieldSuggestionType = SuggestionTypeVariants.Flight;
							break;
						case "BLOCKDURATION":
							tFlightTimeFieldSuggestionType = SuggestionTypeVariants.Block;
							break;
						case "DUTYDURATION":
							tFlightTimeFieldSuggestionType = SuggestionTypeVariants.Duty;
							break;
						default:
							// noop
							break;
					}
					// Groups aimed at any other target field add nothing.
					if (tFlightTimeFieldSuggestionType == SuggestionTypeVariants.None)
					{
						continue;
					}
					else
					{
						Suggestion tSuggestion = new Suggestion(tFlightTimeFieldSuggestionType, FlightTimeHelper.ToFormattedString(tMinutes));
						if (this.mNonDayNightTimeSuggestion == null)
						{
							this.mNonDayNightTimeSuggestion = tSuggestion;
						}
						// A slot filled from its own kind is overwritten by any later group of
						// that kind; other slots take the value only as a fallback. Flight
						// replaces a Duty-based block slot and a Block-based duty slot. Block
						// replaces a Duty-based flight slot. Duty fills only empty slots. For
						// example, Duty 600 min then Block 480 min leaves duty 600, block 480 and
						// flight 480.
						switch (tSuggestion.SuggestionType)
						{
							case SuggestionTypeVariants.Flight:
								this.mTotalFlightTimeSuggestion = tSuggestion;
								if (this.mBlockDurationSuggestion == null || this.mBlockDurationSuggestion.SuggestionType == SuggestionTypeVariants.Duty)
								{
									this.mBlockDurationSuggestion = tSuggestion;
								}
								if (this.mDutyDurationSuggestion == null || this.mDutyDurationSuggestion.SuggestionType == SuggestionTypeVariants.Block)
								{
									this.mDutyDurationSuggestion = tSuggestion;
								}
								break;
							case SuggestionTypeVariants.Block:
								this.mBlockDurationSuggestion = tSuggestion;
								if (this.mTotalFlightTimeSuggestion == null || this.mTotalFlightTimeSuggestion.SuggestionType == SuggestionTypeVariants.Duty)
								{
									this.mTotalFlightTimeSuggestion = tSuggestion;
								}
								if (this.mDutyDurationSuggestion == null)
								{
									this.mDutyDurationSuggestion = tSuggestion;
								}
								break;
							case SuggestionTypeVariants.Duty:
								this.mDutyDurationSuggestion = tSuggestion;
								if (this.mTotalFlightTimeSuggestion == null)
								{
									this.mTotalFlightTimeSuggestion = tSuggestion;
								}
								if (this.mBlockDurationSuggestion == null)
								{
									this.mBlockDurationSuggestion = tSuggestion;
								}
								break;
							default:
								// noop - for None since it's a None we've already excluded this.
								break;
						}
					}
				}
			}
			// We're finding the values of DayTime and NightTime
			Boolean tNightTimeCalculatorHasValues = false;
			DateTime tReportBlockOut = default(DateTime);
			DateTime tReportBlockIn = default(DateTime);
			// The day/night part runs only with a flight and a flight date, since both times are
			// placed on that date.
			if ((this.mFlight != null) && (this.mFlight.FLIGHTDATE != null))
			{
				for (Int32 i = 0; i < DataModels.Setting.SFD_Groups.Length; i++)
				{
					String[] tGroup = DataModels.Setting.SFD_Groups[i];
					Int32 deltaMinutes = -1;
					Int32 tReportBlockMinutes = -1;
					// Only the first group whose two times both convert to minutes after midnight
					// is used, whatever its target field. An end before the start is moved to the
					// next day, so 22:30 to 01:15 spans midnight.
					if (TimeOfDayHelper.TryConvertToMinutesAfterMidnightIfUTC(this.mFlight.FieldText[tGroup[0]], ref deltaMinutes) &&
						TimeOfDayHelper.TryConvertToMinutesAfterMidnightIfUTC(this.mFlight.FieldText[tGroup[1]], ref tReportBlockMinutes))
					{
						tReportBlockOut = ((DateTime)this.mFlight.FLIGHTDATE).Date.AddMinutes(deltaMinutes);
						tReportBlockIn = ((DateTime)this.mFlight.FLIGHTDATE).Date.AddMinutes(tReportBlockMinutes);
						if (tReportBlockIn < tReportBlockOut)
						{
							tReportBlockIn = tReportBlockIn.AddDays(1.0);
						}
						tNightTimeCalculatorHasValues = true;
						break;
					}
				}
			}
			if (tNightTimeCalculatorHasValues)
			{
				Int32 tDayMinutes = 0;
				Int32 tNightMinutes = 0;
				Int32 tDayTakeoffs = 0;
				Int32 tDayLandings = 0;
				Int32 tNightTakeoffs = 0;
				Int32 tNightLandings = 0;
				// The six day/night suggestions are set only when ComputeNightTimeForRoute returns
				// true; otherwise they stay null.
				Earth.Route tRoute = Earth.Route.FromFlight(this.mFlight);
				if (tRoute.ComputeNightTimeForRoute(tReportBlockOut, tReportBlockIn, ref tDayMinutes, ref tNightMinutes, ref tDayTakeoffs, ref tNightTakeoffs, ref tDayLandings, ref tNightLandings))
				{
					this.mDayTimeSuggestion = new Suggestion(SuggestionTypeVariants.Day, FlightTimeHelper.ToFormattedString(tDayMinutes));
					this.mNightTimeSuggestion = new Suggestion(SuggestionTypeVariants.Night, FlightTimeHelper.ToFormattedString(tNightMinutes));
					// Takeoff and landing counts are plain integer text tagged Day or Night.
					this.mDayTakeoffsSuggestion = new Suggestion(SuggestionTypeVariants.Day, tDayTakeoffs.ToString());
					this.mNightTakeoffsSuggestion = new Suggestion(SuggestionTypeVariants.Night, tNightTakeoffs.ToString());
					this.mDayLandingsSuggestion = new Suggestion(SuggestionTypeVariants.Day, tDayLandings.ToString());
					this.mNightLandingsSuggestion = new Suggestion(SuggestionTypeVariants.Night, tNightLandings.ToString());
				}
			}
			// The flag is cleared even when nothing was found, so null results stay cached until
			// SetDirty is called.
			this.mIsDirty = false;
		}
	}
}
