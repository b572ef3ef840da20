/*
 * Describes a flight log record stored in the LOG table through CoolStorage, with references to
 * airports, aircraft, people, text lookups and a schedule. A type-wide saving hook stamps
 * LASTTOUCHED in UTC whenever a changed flight is saved. EnsureListedIn walks the flight and each
 * non-null reference into one dictionary keyed by GLOBALID, adding each object before visiting its
 * references.
 */
namespace Dallatix.Core.DataModels
{
  using System;
  using System.Collections.Generic;
  using Vici.CoolStorage;

  [MapTo("LOG")]
  public partial class Flight : CSObject<Flight, int>, IActionLoggable
  {
    /// <summary>
    /// Both collections are created in the instance constructor with this flight as their owner,
    /// and being readonly they stay bound to that flight for its lifetime.
    /// </summary>
    public readonly Flight.FieldValueCollection FieldValue;
    public readonly Flight.FieldTextCollection FieldText;

    /// <summary>
    /// Used as the dictionary key in EnsureListedIn, so it must be non-null before that call,
    /// because Dictionary throws ArgumentNullException on a null key.
    /// </summary>
    public string GLOBALID { get; set; }

    public Airport DEPARTUREAIRPORT { get; set; }

    public Airport ARRIVALAIRPORT { get; set; }

    public AircraftType ACTYPE { get; set; }

    public Aircraft ACREG { get; set; }

    public Person NAMEOFPIC { get; set; }

    public TextLookup SIMULATORTYPE { get; set; }

    public Person NAMEOFP2 { get; set; }

    public Person FAACREW___B { get; set; }

    public Person FAACREW___G { get; set; }

    public TextLookup AIRLINEFLIGHTNUMBER { get; set; }

    public Person FAACREW___A { get; set; }

    public Person FAACREW___F { get; set; }

    public Person FAACREW___N { get; set; }

    public Person FAACREW___J { get; set; }

    public Person FAACREW___K { get; set; }

    public Person FAACREW___I { get; set; }

    public Person FAACREW___C { get; set; }

    public Person FAACREW___L { get; set; }

    public Person FAACREW___D { get; set; }

    public Person FAACREW___E { get; set; }

    public Person FAACREW___H { get; set; }

    public Person FAACREW___O { get; set; }

    public Person NAMEOFP1 { get; set; }

    public Person FAACREW___M { get; set; }

    public TextLookup Airline { get; set; }

    public Schedule Schedule { get; set; }

    public TextLookup FAATEX___A { get; set; }

    public TextLookup FAATEX___B { get; set; }

    public TextLookup FAATEX___C { get; set; }

    public TextLookup FAATEX___D { get; set; }

    public TextLookup FAATEX___E { get; set; }

    /// <summary>
    /// Written by the saving handler in the static constructor, always as a UTC time, so readers
    /// should not treat it as local time.
    /// </summary>
    public DateTime? LASTTOUCHED { get; set; }

    public Flight()
    {
      // Passing this gives each collection its owning flight at construction, before any caller
      // can reach FieldValue or FieldText.
      this.FieldValue = new Flight.FieldValueCollection(this);
      this.FieldText = new Flight.FieldTextCollection(this);
    }

    /// <summary>
    /// Sets the LastTouched value whenever the flight is saved and has changes.
    /// </summary>
    static Flight()
    {
      // A static constructor runs once per type, so this handler is attached a single time and
      // then fires for every Flight being saved rather than once per instance.
      AnyObjectSaving += (sender, e) =>
      {
        // Only dirty flights get a new timestamp; saving an unchanged flight leaves LASTTOUCHED as
        // it was.
        if (sender.IsDirty)
          sender.LASTTOUCHED = DateTime.UtcNow;
      };
    }


    /// <summary>
    /// Collects this flight and its referenced objects into the shared dictionary, which callers
    /// pass in and reuse across calls so that objects reached from several flights end up there
    /// under a single key.
    /// </summary>
    public void EnsureListedIn(Dictionary<string, IActionLoggable> pObjectListDictionary)
    {
      // A GLOBALID already present means the walk stops here. A second call for the same flight
      // returns at once, and if a dependent's walk leads back to this flight it ends at this
      // check. Because the flight is stored before descending, such a cycle ends instead of
      // recursing forever.
      if (!pObjectListDictionary.ContainsKey(this.GLOBALID))
      {
        // Make sure that we are in the dictionary.
        pObjectListDictionary[this.GLOBALID] = this;

        // Descend into all actionloggable dependents, to make sure all related objects are also marked.
        if (this.DEPARTUREAIRPORT != null) this.DEPARTUREAIRPORT.EnsureListedIn(pObjectListDictionary);
        // Null references are skipped one by one, so a flight with no arrival airport still lists
        // its other dependents.
        if (this.ARRIVALAIRPORT != null) this.ARRIVALAIRPORT.EnsureListedIn(pObjectListDictionary);
        if (this.ACTYPE != null) this.ACTYPE.EnsureListedIn(pObjectListDictionary);
        if (this.ACREG != null) this.ACREG.EnsureListedIn(pObjectListDictionary);
        if (this.NAMEOFPIC != null) this.NAMEOFPIC.EnsureListedIn(pObjectListDictionary);
        if (this.SIMULATORTYPE != null) this.SIMULATORTYPE.EnsureListedIn(pObjectListDictionary);
        if (this.NAMEOFP2 != null) this.NAMEOFP2.EnsureListedIn(pObjectListDictionary);
        if (this.FAACREW___B != null) this.FAACREW___B.EnsureListedIn(pObjectListDictionary);
        if (this.FAACREW___G != null) this.FAACREW___G.EnsureListedIn(pObjectListDictionary);
        if (this.AIRLINEFLIGHTNUMBER != null) this.AIRLINEFLIGHTNUMBER.EnsureListedIn(pObjectListDictionary);
        if (this.FAACREW___A != null) this.FAACREW___A.EnsureListedIn(pObjectListDictionary);
        if (this.FAACREW___F != null) this.FAACREW___F.EnsureListedIn(pObjectListDictionary);
        if (this.FAACREW___N != null) this.FAACREW___N.EnsureListedIn(pObjectListDictionary);
        if (this.FAACREW___J != null) this.FAACREW___J.EnsureListedIn(pObjectListDictionary);
        if (this.FAACREW___K != null) this.FAACREW___K.EnsureListedIn(pObjectListDictionary);
        if (this.FAACREW___I != null) this.FAACREW___I.EnsureListedIn(pObjectListDictionary);
        if (this.FAACREW___C != null) this.FAACREW___C.EnsureListedIn(pObjectListDictionary);
        if (this.FAACREW___L != null) this.FAACREW___L.EnsureListedIn(pObjectListDictionary);
        if (this.FAACREW___D != null) this.FAACREW___D.EnsureListedIn(pObjectListDictionary);
        if (this.FAACREW___E != null) this.FAACREW___E.EnsureListedIn(pObjectListDictionary);
        if (this.FAACREW___H != null) this.FAACREW___H.EnsureListedIn(pObjectListDictionary);
        if (this.FAACREW___O != null) this.FAACREW___O.EnsureListedIn(pObjectListDictionary);
        if (this.NAMEOFP1 != null) this.NAMEOFP1.EnsureListedIn(pObjectListDictionary);
        if (this.FAACREW___M != null) this.FAACREW___M.EnsureListedIn(pObjectListDictionary);
        if (this.Airline != null) this.Airline.EnsureListedIn(pObjectListDictionary);
        if (this.Schedule != null) this.Schedule.EnsureListedIn(pObjectListDictionary);
        if (this.FAATEX___A != null) this.FAATEX___A.EnsureListedIn(pObjectListDictionary);
        if (this.FAATEX___B != null) this.FAATEX___B.EnsureListedIn(pObjectListDictionary);
        if (this.FAATEX___C != null) this.FAATEX___C.EnsureListedIn(pObjectListDictionary);
        if (this.FAATEX___D != null) this.FAATEX___D.EnsureListedIn(pObjectListDictionary);
        // The references are visited in declaration order. When two of them share a GLOBALID, the
        // one visited first keeps the dictionary slot.
        if (this.FAATEX___E != null) this.FAATEX___E.EnsureListedIn(pObjectListDictionary);
      }
    }
  }
}
