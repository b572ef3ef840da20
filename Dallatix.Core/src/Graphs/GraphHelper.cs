/*
 * Serializes the graph result for a variant, computed over the logbook filter's current node, to
 * JSON.
 */
using Dallatix.Core.LogFilter;

namespace Dallatix.Core.Graphs
{
    public class GraphHelper
    {
        public static string GetResultJson(string pGraphVariant)
        {
            var vResult = GraphCalculator.GetResult(LogbookFilter.Instance.FilterNode, pGraphVariant);
            if (vResult != null)
                return vResult.ToJson();
            // A missing result becomes the JSON literal null.
            return "null";
        }
    }
}
