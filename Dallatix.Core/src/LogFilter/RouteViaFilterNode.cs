/*
 * Restricts LOG rows to those whose XID appears in ROUTEVIA rows with the given AIRPORTID, written
 * as an IN subquery.
 */
namespace Dallatix.Core.LogFilter
{
    internal class RouteViaFilterNode : FilterNode
    {
        protected int  mAirportId;

        public RouteViaFilterNode(int pAirportId)
        {
            mAirportId = pAirportId;
        }

        public override string ToString()
        {
            return "([LOG].XID IN (SELECT XID FROM ROUTEVIA WHERE AIRPORTID=" + mAirportId.ToString() + "))";
        }
    }
}
