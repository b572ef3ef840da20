using System.Collections.Generic;
using Vici.CoolStorage;

namespace Dallatix.Core.DataModels
{
    [MapTo("LOG")]
    public partial class Flight : CSObject<Flight, int>, IActionLoggable
    {
        private string mFormattedAircraftDescription;
        private string mFormattedRouteDescription;
        private bool? mHasLogPhotos;
        private bool? mHasLogDocuments;
        public readonly FieldValueCollection FieldValue;
        public readonly FieldTextCollection FieldText;

        /// <summary>
        /// Adds this flight and the objects it links to into a dictionary keyed by GLOBALID, so
        /// that one shared dictionary ends up holding the flight and everything reachable from it.
        /// Pass the same dictionary to every call. A null dictionary makes ContainsKey throw
        /// ArgumentNullException, and so does a null GLOBALID.
        /// </summary>
        public void EnsureListedIn(Dictionary<string, IActionLoggable> pObjectListDictionary)
        {
            // If the key is already present, the method returns without doing anything. A repeat
            // call is harmless, and the recursion stops when a chain of links comes back to this
            // flight. For example, with "F1" already present, the whole body is skipped.
            if (!pObjectListDictionary.ContainsKey(GLOBALID))
            {
                // The flight is stored before any related object is visited. When a related object
                // links back to this flight, the check above then finds "F1" and stops. If this
                // line ran after the recursion, such a loop would recurse without end.
                pObjectListDictionary[GLOBALID] = this;
                // Each link is checked for null so that an unset relation is skipped instead of
                // throwing. Every related object gets the same dictionary, so all entries build up
                // in one place.
                if (DEPARTUREAIRPORT != null) { DEPARTUREAIRPORT.EnsureListedIn(pObjectListDictionary); }
                if (ARRIVALAIRPORT != null) { ARRIVALAIRPORT.EnsureListedIn(pObjectListDictionary); }
                if (ACTYPE != null) { ACTYPE.EnsureListedIn(pObjectListDictionary); }
                if (ACREG != null) { ACREG.EnsureListedIn(pObjectListDictionary); }
                if (NAMEOFPIC != null) { NAMEOFPIC.EnsureListedIn(pObjectListDictionary); }
                if (SIMULATORTYPE != null) { SIMULATORTYPE.EnsureListedIn(pObjectListDictionary); }
                if (NAMEOFP2 != null) { NAMEOFP2.EnsureListedIn(pObjectListDictionary); }
                if (FAACREW___B != null) { FAACREW___B.EnsureListedIn(pObjectListDictionary); }
                if (FAACREW___G != null) { FAACREW___G.EnsureListedIn(pObjectListDictionary); }
                if (AIRLINEFLIGHTNUMBER != null) { AIRLINEFLIGHTNUMBER.EnsureListedIn(pObjectListDictionary); }
                if (FAACREW___A != null) { FAACREW___A.EnsureListedIn(pObjectListDictionary); }
                if (FAACREW___F != null) { FAACREW___F.EnsureListedIn(pObjectListDictionary); }
                if (FAACREW___N != null) { FAACREW___N.EnsureListedIn(pObjectListDictionary); }
                if (FAACREW___J != null) { FAACREW___J.EnsureListedIn(pObjectListDictionary); }
                if (FAACREW___K != null) { FAACREW___K.EnsureListedIn(pObjectListDictionary); }
                if (FAACREW___I != null) { FAACREW___I.EnsureListedIn(pObjectListDictionary); }
                if (FAACREW___C != null) { FAACREW___C.EnsureListedIn(pObjectListDictionary); }
                if (FAACREW___L != null) { FAACREW___L.EnsureListedIn(pObjectListDictionary); }
                if (FAACREW___D != null) { FAACREW___D.EnsureListedIn(pObjectListDictionary); }
                if (FAACREW___E != null) { FAACREW___E.EnsureListedIn(pObjectListDictionary); }
                if (FAACREW___H != null) { FAACREW___H.EnsureListedIn(pObjectListDictionary); }
                if (FAACREW___O != null) { FAACREW___O.EnsureListedIn(pObjectListDictionary); }
                if (NAMEOFP1 != null) { NAMEOFP1.EnsureListedIn(pObjectListDictionary); }
                if (FAACREW___M != null) { FAACREW___M.EnsureListedIn(pObjectListDictionary); }
                // Airline and Schedule are visited in the same way as the airport, aircraft and
                // crew links above.
                if (Airline != null) { Airline.EnsureListedIn(pObjectListDictionary); }
                if (Schedule != null) { Schedule.EnsureListedIn(pObjectListDictionary); }
                if (FAATEX___A != null) { FAATEX___A.EnsureListedIn(pObjectListDictionary); }
                if (FAATEX___B != null) { FAATEX___B.EnsureListedIn(pObjectListDictionary); }
                if (FAATEX___C != null) { FAATEX___C.EnsureListedIn(pObjectListDictionary); }
                if (FAATEX___D != null) { FAATEX___D.EnsureListedIn(pObjectListDictionary); }
                if (FAATEX___E != null) { FAATEX___E.EnsureListedIn(pObjectListDictionary); }
                if (FAATEX___F != null) { FAATEX___F.EnsureListedIn(pObjectListDictionary); }
                if (FAATEX___G != null) { FAATEX___G.EnsureListedIn(pObjectListDictionary); }
                if (FAATEX___H != null) { FAATEX___H.EnsureListedIn(pObjectListDictionary); }
                if (FAATEX___I != null) { FAATEX___I.EnsureListedIn(pObjectListDictionary); }
                if (FAATEX___J != null) { FAATEX___J.EnsureListedIn(pObjectListDictionary); }
                if (FAATEX___K != null) { FAATEX___K.EnsureListedIn(pObjectListDictionary); }
                if (FAATEX___L != null) { FAATEX___L.EnsureListedIn(pObjectListDictionary); }
                if (FAATEX___M != null) { FAATEX___M.EnsureListedIn(pObjectListDictionary); }
                if (FAATEX___N != null) { FAATEX___N.EnsureListedIn(pObjectListDictionary); }
                // This is the last link visited. A new relation must get its own line in this
                // block, or its object will not be added.
                if (FAATEX___O != null) { FAATEX___O.EnsureListedIn(pObjectListDictionary); }
            }
        }
    }
}
