namespace Dallatix.Core.LogFilter
{
    /// <summary>
    /// "State" information about the Filter, including what Tables are used as Filter criteria.
    /// </summary>
    public class FilterNode
    {
        /// <summary>
        /// Starts as an empty array rather than null, so callers can enumerate the tables of a
        /// plain node without a null check.
        /// </summary>
        private string[] mDependsOnTables = new string[0];

        /// <summary>
        /// Subclasses override this to name the tables their SQL refers to; LogicalOperationNode
        /// merges both children's lists.
        /// </summary>
        public virtual string[] DependsOnTables { get { return mDependsOnTables; } }

        /// <summary>
        /// Creates an expression with a Filter and another Filter "And'ed" together.
        /// </summary>
        /// <param name="pRightNode">The Filter to be "And'ed" to this Filter.</param>
        /// <returns>A LogicalOperationNode object containing both Filters with the AND Operator (i.e. 'And'-ing the Right filter).</returns>
        public LogicalOperationNode And(FilterNode pRightNode)
        {
            // None of these combinators build SQL here; the text is produced later by
            // LogicalOperationNode.ToString, which also drops an empty side.
            return new LogicalOperationNode(this, pRightNode, LogicalOperationNode.LogicalOperation.And);
        }

        /// <summary>
        /// Creates an expression with a Filter and another Filter "And-Not'ed" together.
        /// </summary>
        /// <param name="pRightNode">The Filter to be "And-Not'ed" to this Filter.</param>
        /// <returns>A LogicalOperationNode object containing both Filters with the AND_NOT Operator (i.e. 'And'-ing the NOT of the Right filter).</returns>
        public LogicalOperationNode AndNot(FilterNode pRightNode)
        {
            return new LogicalOperationNode(this, pRightNode, LogicalOperationNode.LogicalOperation.AndNot);
        }

        /// <summary>
        /// Creates an expression with a Filter and another Filter "Or'ed" together.
        /// </summary>
        /// <param name="pRightNode">The Filter to be "Or'ed" to this Filter.</param>
        /// <returns>A LogicalOperationNode object containing both Filters with the OR Operator (i.e. 'OR'-ing the Right filter).</returns>
        public LogicalOperationNode Or(FilterNode pRightNode)
        {
            return new LogicalOperationNode(this, pRightNode, LogicalOperationNode.LogicalOperation.Or);
        }

        /// <summary>
        /// Creates an expression with a Filter and another Filter "Or-Not'ed" together.
        /// </summary>
        /// <param name="pRightNode">The Filter to be "Or-Not'ed" to this Filter.</param>
        /// <returns>A LogicalOperationNode object containing both Filters with the OR_NOT Operator (i.e. 'OR'-ing the NOT of the Right filter).</returns>
        public LogicalOperationNode OrNot(FilterNode pRightNode)
        {
            return new LogicalOperationNode(this, pRightNode, LogicalOperationNode.LogicalOperation.OrNot);
        }

        /// <summary>
        /// Returns an empty string by default: it's expected that more specific/inherited classes will override this to return a more specific description.
        /// </summary>
        /// <returns>An empty string.</returns>
        public override string ToString()
        {
            // An empty string means "no condition". Combining nodes treat it as absent and leave
            // out the operator rather than emitting "AND" with nothing beside it.
            return string.Empty;
        }
    }
}
