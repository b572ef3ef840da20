/*
 * Builds one SQL predicate that tests a boolean column of the AIRCRAFT table against 1 or 0. The
 * constructor maps a few spellings onto fixed column names. ToString emits the predicate.
 * DependsOnTables reports AIRCRAFT so the query that uses the predicate can join that table. IsSet
 * and IsNotSet are shorthands for the present and absent forms.
 */
namespace Dallatix.Core.LogFilter
{
    public class AircraftCharacteristicNode : FilterNode
    {
        /// <summary>
        /// The single table whose columns ToString refers to; returned as is by DependsOnTables.
        /// </summary>
        private string[] mDependsOnTables = new string[] { "AIRCRAFT" };


        protected string mAircraftCharacteristic = string.Empty;
        protected bool mIsPresent = true;

        public AircraftCharacteristicNode(string pAircraftCharacteristic, bool pIsPresent)
        {
            mAircraftCharacteristic = pAircraftCharacteristic;
            // Comparisons are exact and case-sensitive, so any spelling not listed is kept
            // unchanged and used as the column name. For example "single-engine" becomes
            // "isSingle_Engine", while "Single-Engine" stays as given.
            if ((mAircraftCharacteristic == "singleengine") || (mAircraftCharacteristic == "issingleengine") || (mAircraftCharacteristic == "issingle_engine") || (mAircraftCharacteristic == "single_engine") || (mAircraftCharacteristic == "issingle-engine") || (mAircraftCharacteristic == "single-engine"))
            {
                mAircraftCharacteristic = "isSingle_Engine";
            }
            else if ((mAircraftCharacteristic == "multiengine") || (mAircraftCharacteristic == "ismultiengine") || (mAircraftCharacteristic == "isMulti_Engine") || (mAircraftCharacteristic == "multi-engine") || (mAircraftCharacteristic == "multi_engine") || (mAircraftCharacteristic == "ismulti_engine"))
            {
                mAircraftCharacteristic = "isMulti_Engine";
            }
            else if ((mAircraftCharacteristic == "aeroplane") || (mAircraftCharacteristic == "isaeroplane"))
            {
                mAircraftCharacteristic = "isAirplane";
            }
            mIsPresent = pIsPresent;
        }

        public override string ToString()
        {
            string strReturn = string.Empty;
            // An empty characteristic yields an empty string rather than a predicate. Otherwise
            // IsNotSet("aeroplane") gives "([AIRCRAFT].[isAirplane]=0)".
            if (mAircraftCharacteristic != string.Empty)
            {
                strReturn = "([AIRCRAFT].[" + mAircraftCharacteristic + "]" + "=" + (mIsPresent ? "1" : "0") + ")";
            }
            return strReturn;
        }

        public override string[] DependsOnTables
        {
            get { return mDependsOnTables; }
        }

        public static AircraftCharacteristicNode IsSet(string pAircraftCharacteristic) 
        {
            return new AircraftCharacteristicNode(pAircraftCharacteristic, true);
        }
        public static AircraftCharacteristicNode IsNotSet(string pAircraftCharacteristic)
        {
            return new AircraftCharacteristicNode(pAircraftCharacteristic, false);
        }

    }
}
