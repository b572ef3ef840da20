using System;
using System.Collections.Generic;
using System.Linq;

namespace Dallatix.Core.LogFilter
{
    /// <summary>
    /// "State" information about the LogicalOperation Filter, including left and right Filters/FilterNodes that it was initialized with.
    /// </summary>
    public class LogicalOperationNode : FilterNode
    {
        /// <summary>
        /// AndNot and OrNot negate only the right operand.
        /// </summary>
        public enum LogicalOperation { And, AndNot, Or, OrNot };

        protected FilterNode mLeftNode;
        protected FilterNode mRightNode;
        protected LogicalOperation mOperation;

        /// <summary>
        /// Creates an expression with a "LeftNode" and "RightNode" with a specific "LogicalOperation" applied to it.
        /// For example: LeftNode "And'ed" to the RightNode  will generate an expression like  (" + mLeftNode.ToString() + " AND " + mRightNode.ToString() + ")
        /// </summary>
        /// <param name="pLeftNode">The "Left" Node-Filter to be "'operation'-ed" to / with this Right Node-Filter.</param>
        /// <param name="pRightNode">The "Right" Node-Filter to be "'operation'-ed" to / with this Left Node-Filter.</param>
        /// <param name="pOperation">The logical operation to apply to/combine the TWO FilterNode objects.</param>
        public LogicalOperationNode(FilterNode pLeftNode, FilterNode pRightNode, LogicalOperation pOperation)
        {
            mLeftNode = pLeftNode;
            mRightNode = pRightNode;
            mOperation = pOperation;
        }

        /// <summary>
        /// Returns the SQL expression of the "left" node object, the requested logical operator (AND, AND NOT, OR, OR NOT) and the SQL expression of the "right" node object.
        /// 
        /// Example:
        /// Given the two following nodes and their associated SQL expressions:
        /// 1) TextLookupFilterNode: ([LOG].[NOTEID] IN (SELECT TextLookupID FROM TextLookup WHERE TheText LIKE '%BOB%'))
        /// 2) NotNode: (NOT [LOG].[LOCALID]=200)
        /// 
        /// Then an AND NOT operator produces en expression like:
        /// ([LOG].[NOTEID] IN (SELECT TextLookupID FROM TextLookup WHERE TheText LIKE '%BOB%') AND NOT ([LOG].[LOCALID]=200))
        /// </summary>
        /// <returns>SQL expression for the two nodes and their given logical operation.</returns>
        public override string ToString()
        {
            string lResult = string.Empty;
            string lLeftString = string.Empty;
            string lRightString = string.Empty;

            if (mLeftNode != null)
            {
                // The text is trimmed so that whitespace-only output counts as empty and the side
                // is dropped.
                lLeftString = mLeftNode.ToString().Trim();
            }
            if (mRightNode != null)
            {
                lRightString = mRightNode.ToString().Trim();
            }

            // When both sides are empty, the result is an empty string and no operator is emitted.
            if (lLeftString != string.Empty || lRightString != string.Empty)
            {
                string lOperationString = string.Empty;

                switch (mOperation)
                {
                    case LogicalOperation.And:
                        // With only one side present, that side is returned unchanged with no
                        // operator.
                        lOperationString = (lLeftString != string.Empty && lRightString != string.Empty) ? " AND " : string.Empty;
                        // Under AND, only an inner OR needs grouping, because AND already binds
                        // tighter than OR.
                        lLeftString = WrapInParenthesesForOperations(lLeftString, "OR");
                        lRightString = WrapInParenthesesForOperations(lRightString, "OR");
                        break;
                    case LogicalOperation.AndNot:
                        // When only the right side is present, the result is just "NOT right".
                        // When only the left side is present, the left side is returned unchanged.
                        lOperationString = (lLeftString != string.Empty && lRightString != string.Empty) ? " AND NOT " : (lRightString != string.Empty) ? "NOT " : string.Empty;
                        lLeftString = WrapInParenthesesForOperations(lLeftString, "OR", "AND");
                        // Under NOT, any compound operand is wrapped, so NOT applies to the whole
                        // expression and not just its first term.
                        lRightString = WrapInParenthesesForOperations(lRightString, "OR", "AND");
                        break;
                    case LogicalOperation.Or:
                        // Under OR, nothing is wrapped, because each operand already binds at
                        // least as tightly as OR.
                        lOperationString = (lLeftString != string.Empty && lRightString != string.Empty) ? " OR " : string.Empty;
                        break;
                    case LogicalOperation.OrNot:
                        lOperationString = (lLeftString != string.Empty && lRightString != string.Empty) ? " OR NOT " : (lRightString != string.Empty) ? "NOT " : string.Empty;
                        lLeftString = WrapInParenthesesForOperations(lLeftString, "OR", "AND");
                        lRightString = WrapInParenthesesForOperations(lRightString, "OR", "AND");
                        break;
                }
                
                lResult = lLeftString + lOperationString + lRightString;
            }

            return lResult;
        }

        /// <summary>
        /// This exists mostly to handle operator precedence of the boolean operator; in other words, if the "Left" or "Right" Node Filter expressions contain various logical operators, 
        ///     then the end result SQL expression may not be correct due to operator precedence.  this method is used to group/add parentheses to such expressions where it's probably necessary.
        /// For example, a filter that created an expression like "PIC>0 AND PICUS<=2 OR SPIC>100" would need to be wrapped in parentheses (i.e. "(PIC>0 AND PICUS<=2 OR SPIC>100)" ) 
        ///     to ensure that the boolean logical expression would get parsed correctly and completely... this method would produce an expression like "PIC>0 AND (PICUS<=2 OR SPIC>100)".
        /// </summary>
        /// <param name="pNodeString">SQL expression of FilterNode to test for the presence of the supplied operators (above).</param>
        /// <param name="pOperations">Variable list of Operators to look for in the "Left" or "Right" Node Filter expressions contain.</param>
        /// <returns>A possibly modified Node Filter Expression wrapped in parentheses if such is necessary due to operator precedence.</returns>
        private string WrapInParenthesesForOperations(string pNodeString, params string[] pOperations)
        {
            foreach (string lOperation in pOperations)
            {
                // This is a plain text search for the operator surrounded by spaces, so an
                // operator inside a quoted LIKE value such as '%A OR B%' also causes wrapping.
                // Extra wrapping is harmless.
                if (pNodeString.ToUpperInvariant().Contains(" " + lOperation.ToUpperInvariant() + " "))
                {
                    return "(" + pNodeString + ")";
                }
            }
            return pNodeString;
        }

        public override string[] DependsOnTables
        {
            get
            {
                // Table names are upper-cased and de-duplicated across both sides, and first-seen
                // order is kept.
                List<string> lResult = new List<string>();
                if (mLeftNode != null)
                {
                    foreach (string lTable in mLeftNode.DependsOnTables)
                    {
                        string lUpperTable = lTable.ToUpperInvariant();
                        if (!lResult.Contains(lUpperTable))
                        {
                            lResult.Add(lUpperTable);
                        }
                    }
                }
                if (mRightNode != null)
                {
                    foreach (string lTable in mRightNode.DependsOnTables)
                    {
                        string lUpperTable = lTable.ToUpperInvariant();
                        if (!lResult.Contains(lUpperTable))
                        {
                            lResult.Add(lUpperTable);
                        }
                    }
                }
                return lResult.ToArray();

            }
        }
    }
}
