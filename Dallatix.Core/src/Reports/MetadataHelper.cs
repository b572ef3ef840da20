/*
 * Reads the report tree from a JSON text constant into ReportTreeNode objects and offers a
 * depth-first flattening of it. A parse failure is swallowed and gives an empty list.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using static Dallatix.Core.Ralrevia.RalreviaHelper;

namespace Dallatix.Core.Reports
{
    public class MetadataHelper
    {
        public static List<ReportTreeNode> GetReportTree()
        {
            var tree = new List<ReportTreeNode>();
            var json = TextConstants.REPORT_TREE_OUTPUT;
            
            try
            {
                tree = JsonConvert.DeserializeObject<List<ReportTreeNode>>(json);
            }
            catch
            {
                //Ignore Exception
            }

            return tree;
        }
        
        /// <summary>
        /// Walks the tree in preorder, so each node comes before its descendants. For A with child
        /// B, B with child C, then D, the order is A, B, C, D. Null input yields nothing.
        /// </summary>
        public static IEnumerable<ReportTreeNode> FlattenTree(IEnumerable<ReportTreeNode> pTree)
        {
            if (pTree != null)
            {
                foreach (var node in pTree)
                {
                    yield return node;

                    if (node.Children != null && node.Children.Any())
                    {
                        foreach (var child in FlattenTree(node.Children))
                            yield return child;
                    }
                }
            }
        }
    }
    
    /// <summary>
    /// Maps the JSON keys to properties. "nodes" holds the children and may be null or empty for a
    /// leaf.
    /// </summary>
    public class ReportTreeNode
    {
        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("type")]
        public string NodeType { get; set; }

        [JsonProperty("status")]
        public string Status { get; set; }

        [JsonProperty("link")]
        public string Link { get; set; }

        [JsonProperty("redirect")]
        public string Redirect { get; set; }

        [JsonProperty("preview")]
        public string Preview { get; set; }

        [JsonProperty("nodes")]
        public List<ReportTreeNode> Children { get; set; }
    }
}
