/*
 * Holds the flights of one duty period in an in-memory list with a selected index, and keeps their
 * flight date and duty start, finish, offsets and duration the same across the list.
 * UpdateDutyTimeFields snapshots the current flight's values into private fields. After the
 * current flight is edited, UpdateFlightDateAndDutyPeriodDataIfNecessary compares it with that
 * snapshot and, on a change, copies its values onto every flight and snapshots again, so the
 * snapshot must be taken before editing. ApplicationData is resolved from the TinyIoC container at
 * construction.
 */
using Dallatix.Core.DataModels;
using System;
using System.Collections.Generic;
using TinyIoC;

namespace Dallatix.Core
{
  #region DutyFlights class

  public class DutyFlights
  {
    ApplicationData mApplicationData;
    List<Flight> mFlightsInDutyPeriod;
    int mSelectedFlightIndex;
    /// <summary>
    /// Snapshot set by UpdateDutyTimeFields, together with mDutyTimeStart and mDutyTimeFinish
    /// below; these act as the old values in the change check.
    /// </summary>
    DateTime? mFlightDate;
    int mDutyTimeStart_DateOffset, mDutyTimeFinish_DateOffset;
    double mDutyDuration;

    public List<Flight> FlightsInDutyPeriod { get { return mFlightsInDutyPeriod; } }
    public int Count { get { return mFlightsInDutyPeriod.Count; } }
    public int SelectedFlightIndex
    {
      get
      {
        // Make sure that selected flight is always actual...
        if (mSelectedFlightIndex >= mFlightsInDutyPeriod.Count)
        {
          // Only an index past the end is pulled back and stored, e.g. 3 with two flights becomes
          // 1; an empty list gives -1, so CurrentFlight needs at least one flight.
          mSelectedFlightIndex = (mFlightsInDutyPeriod.Count - 1);
        }
        return mSelectedFlightIndex;
      }
      set { mSelectedFlightIndex = value; }
    }
    public Flight CurrentFlight { get { return mFlightsInDutyPeriod[SelectedFlightIndex]; } }

    string mDutyTimeStart = String.Empty;
    string mDutyTimeFinish = String.Empty;

    public DutyFlights()
    {
      mApplicationData = TinyIoCContainer.Current.Resolve<ApplicationData>();
      mFlightsInDutyPeriod = new List<Flight>();
    }

    public void AddFlight(Flight pFlight)
    {
      mFlightsInDutyPeriod.Add(pFlight);
    }

    public void RemoveFlightAt(int pIndex)
    {
      mFlightsInDutyPeriod.RemoveAt(pIndex);
    }

    /// <summary>
    /// Snapshots the duty fields from the current flight before the new flight copies from it. The
    /// index is set to Count before the add, so the new flight is selected once it is in the list.
    /// </summary>
    public void AddNewFlight()
    {
      UpdateDutyTimeFields();
      Flight lNewFlight = new Flight();
      // Defaults and record type are set before the copy from the current flight, so any field the
      // copy sets wins over them.
      lNewFlight.LoadConfiguredDefaults();
      lNewFlight.RecordType = mApplicationData.LogbookMode;
      // Fill in certain fields from current flight
      lNewFlight.FillFromFlightWithSameDuty(CurrentFlight);
      // Select new flight...
      mSelectedFlightIndex = Count;
      // Add it to list
      AddFlight(lNewFlight);
    }

    public void SortFlights()
    { 
      // List.Sort is not stable, so flights with equal or missing departure times may change
      // relative order.
      FlightsInDutyPeriod.Sort(FlightsComparer);
    }
    /// <summary>
    /// Flights with no departure time sort first, whichever side the null is on.
    /// </summary>
    static int FlightsComparer(Flight pFlight1, Flight pFlight2)
    {
      if (pFlight1.DEPARTURETIME == null)
      {  // flight1 is "less than" departure is first...
        return (pFlight2.DEPARTURETIME == null) ? 0 : -1;
      }
      else if (pFlight2.DEPARTURETIME == null)
      {
        return 1;
      }
      else
      {
        // Departure times are parsed to doubles so the ordering is numeric, not by string.
        double lFlight1Time = FlightTimeHelper.FromFormattedString(pFlight1.DEPARTURETIME);
        double lFlight2Time = FlightTimeHelper.FromFormattedString(pFlight2.DEPARTURETIME);
        return (lFlight1Time > lFlight2Time) ? 1 : (lFlight1Time < lFlight2Time) ? -1 : 0;
      }
    }

    public void UpdateDutyTimeFields()
    {
      mFlightDate = CurrentFlight.FLIGHTDATE;
      mDutyTimeStart = CurrentFlight.DUTYTIMESTART;
      mDutyTimeStart_DateOffset = CurrentFlight.DUTYTIMESTART_DATEOFFSET;
      mDutyTimeFinish = CurrentFlight.DUTYTIMEFINISH;
      mDutyTimeFinish_DateOffset = CurrentFlight.DUTYTIMEFINISH_DATEOFFSET;
      mDutyDuration = CurrentFlight.DUTYDURATION;
    }
    /// <summary>
    /// Decides whether the duty period changed, then pushes the new values to all flights. Duration
    /// is written on update but never compared, so a duration change alone triggers nothing.
    /// </summary>
    void UpdateFlightDateAndDutyPeriodDataIfNecessary(DateTime? pOldFlightDate, string pOldDutyTimeStart, int pOldDutyTimeStart_DateOffset, string pOldDutyTimeFinish, int pOldDutyTimeFinish_DateOffset, double pOldDutyDuration,
                                                      DateTime? pNewFlightDate, string pNewDutyTimeStart, int pNewDutyTimeStart_DateOffset, string pNewDutyTimeFinish, int pNewDutyTimeFinish_DateOffset, double pNewDutyDuration)
    {
      bool lUpdateDutyPeriodData = false;

      // Null becomes empty, and spacing and case are ignored, so ' 0800' and '0800' are equal; the
      // normalized forms are what get written.
      pOldDutyTimeStart = (pOldDutyTimeStart ?? String.Empty).Trim().ToUpperInvariant();
      pOldDutyTimeFinish = (pOldDutyTimeFinish ?? String.Empty).Trim().ToUpperInvariant();
      pNewDutyTimeStart = (pNewDutyTimeStart ?? String.Empty).Trim().ToUpperInvariant();
      pNewDutyTimeFinish = (pNewDutyTimeFinish ?? String.Empty).Trim().ToUpperInvariant();

      // Test if flight date has to be set, or updated in all flights of duty period...
      if (pOldFlightDate != null  &&  pNewFlightDate != null)
      {
        // Dates are compared after adding offsets, so a date change can cancel out: old 10th with
        // offsets 1/1 gives 11th/11th, new 11th with 0/0 gives the same, and only the time strings
        // then decide.
        DateTime lOldDutyTimeStart = pOldFlightDate.Value.Date.AddDays(pOldDutyTimeStart_DateOffset);
        DateTime lOldDutyTimeFinish = pOldFlightDate.Value.Date.AddDays(pOldDutyTimeFinish_DateOffset);
        DateTime lNewDutyTimeStart = pNewFlightDate.Value.Date.AddDays(pNewDutyTimeStart_DateOffset);
        DateTime lNewDutyTimeFinish = pNewFlightDate.Value.Date.AddDays(pNewDutyTimeFinish_DateOffset);

        if (lOldDutyTimeStart != lNewDutyTimeStart  ||  lOldDutyTimeFinish != lNewDutyTimeFinish)
        {
          lUpdateDutyPeriodData = true;
        }
        else if (pOldDutyTimeStart != pNewDutyTimeStart  ||  pOldDutyTimeFinish != pNewDutyTimeFinish)
        {
          lUpdateDutyPeriodData = true;
        }
      }
      else if (pOldFlightDate == null  &&  pNewFlightDate == null)
      {
        if (pOldDutyTimeStart != pNewDutyTimeStart  ||  pOldDutyTimeFinish != pNewDutyTimeFinish)
        {
          lUpdateDutyPeriodData = true;
        }      
      }
      else
      {
        // Exactly one date is null, meaning a date was set or cleared; that always counts as a
        // change.
        lUpdateDutyPeriodData = true;
      }
      // Now update every flight...
      if (lUpdateDutyPeriodData)
      {
        // Every flight, the current one included, receives the new date and duty values.
        foreach (Flight lFlight in FlightsInDutyPeriod)
        {
          // Set flight date of all flights...
          if (pNewFlightDate != null)
            lFlight.FLIGHTDATE = pNewFlightDate;
          else
            lFlight.FLIGHTDATE = null;

          // Update duty period data of all flights...
          lFlight.DUTYTIMESTART = pNewDutyTimeStart;
          lFlight.DUTYTIMESTART_DATEOFFSET = pNewDutyTimeStart_DateOffset;
          lFlight.DUTYTIMEFINISH = pNewDutyTimeFinish;
          lFlight.DUTYTIMEFINISH_DATEOFFSET = pNewDutyTimeFinish_DateOffset;
          lFlight.DUTYDURATION = pNewDutyDuration;
        }
        // Re-snapshot so the next check compares against the values just written.
        UpdateDutyTimeFields();
      }
    }
    /// <summary>
    /// Compares the last snapshot with CurrentFlight. Without an earlier UpdateDutyTimeFields call
    /// the snapshot holds a null date and empty strings, so a current flight with a date always
    /// triggers an update.
    /// </summary>
    public void UpdateFlightDateAndDutyPeriodDataIfNecessary()
    {
      UpdateFlightDateAndDutyPeriodDataIfNecessary(mFlightDate, mDutyTimeStart, mDutyTimeStart_DateOffset, mDutyTimeFinish, mDutyTimeFinish_DateOffset, mDutyDuration,
                                                   CurrentFlight.FLIGHTDATE, CurrentFlight.DUTYTIMESTART, CurrentFlight.DUTYTIMESTART_DATEOFFSET, CurrentFlight.DUTYTIMEFINISH, CurrentFlight.DUTYTIMEFINISH_DATEOFFSET, CurrentFlight.DUTYDURATION);
    }
  }

  /// <summary>
  /// Mutable pair with public fields; the parameterless constructor starts from an empty string and
  /// zero.
  /// </summary>
  public class StringAndInteger
  {
    public string StringValue;
    public int IntegerValue;

    public StringAndInteger()
    {
      StringValue = String.Empty;
      IntegerValue = 0;
    }
    public StringAndInteger(string pStringValue, int pIntegerValue)
    {
      StringValue = pStringValue;
      IntegerValue = pIntegerValue;
    }
  }
  #endregion
}
