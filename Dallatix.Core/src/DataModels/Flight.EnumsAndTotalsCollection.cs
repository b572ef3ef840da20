/*
 * Declares two integer-backed enums for Flight, a query helper that lists Flight entries matching
 * a filter tree, and a class that looks up precomputed total strings by position or by field name.
 * Name lookup counts only fields flagged HasTotal, so the totals array is read as holding one
 * entry per such field, in field order.
 */
using System;
using CommonLibrary;
using Vici.CoolStorage;
using Vici.Core;
using Dallatix.Core;
using Dallatix.Core.LogFilter;


namespace Dallatix.Core.DataModels
{  
    public partial class Flight : CSObject<Flight, Int32>, IActionLoggable
	{
      /// <summary>
      /// Values 0 to 3, where MoveUpDown is numerically MoveUp + MoveDown.
      /// </summary>
      public enum MoveOption: int
      {
         Nothing  = 0,
         MoveUp   = 1,
         MoveDown = 2,
         MoveUpDown = 3
      }

        public enum TypeOfRecord : int
        {
           Flight     = 0,
           Schedule    = 1,
           WithPrior   = 2
        }

        public partial class ListEntry 
        {
            #region Static


            /// <summary>
            /// The SQL is the class's base SELECT, then the FROM/WHERE text that FilterEvaluator
            /// derives from filterNode, then the configured ORDER BY.
            /// </summary>
            static public ListEntry[] GetList( FilterNode filterNode ) 
            {
                FilterEvaluator filterEvaluator = new FilterEvaluator(filterNode);
                return CSDatabase.RunQuery<ListEntry>(baseSqlSelectClause + " " + filterEvaluator.GetFromWhere() + " " + Flight.ConfiguredOrderByClauseSql);
            }

            #endregion
        }


        #region Configurable total column Values

        
        public class TotalsCollection
        {
            private LogFieldConfiguration[] mTotalFields;
            private string[] mTotals; 

            public LogFieldConfiguration[] TotalFields 
            {  get { return mTotalFields; } }


            public TotalsCollection( string[] pTotals, LogFieldConfiguration[] pTotalFields) 
            {
                mTotals = pTotals; 
                mTotalFields = pTotalFields; 
            }
            

            /// <summary>
            /// Out-of-range indices, including the -1 that the name lookup returns on a miss, give
            /// an empty string instead of throwing.
            /// </summary>
            public string GetTotal(int pIndex)
            {
               string vOutput = string.Empty;

               if (pIndex >= 0 && pIndex < mTotals.Length)
               {
                  vOutput = mTotals[pIndex]; 
               }

               

               return vOutput;
            }  
                
            public string GetTotal(string pFieldName)
            {
               int vIndex = GetIndexForFieldName(pFieldName);
   
               return GetTotal(vIndex); 
            }    

            
            /// <summary>
            /// Returns the position among fields with HasTotal, not the raw field position.
            /// Example: fields [A(no total), B(total), C(total)] and name "C" give 1, so GetTotal
            /// reads mTotals[1].
            /// </summary>
            private int GetIndexForFieldName(string pFieldName)
            {
               int vOutput = -1;



               int vTotalsIndex = -1;

               for (int vFieldIndex = 0; vFieldIndex < mTotalFields.Length; vFieldIndex++)
               {
                  LogFieldConfiguration vField = mTotalFields[vFieldIndex];

                  // Fields without totals are skipped, so they do not move the totals index.
                  if (vField.HasTotal)
                  {
                     vTotalsIndex++; 
                     if (vField.FieldName == pFieldName)
                     {
                        vOutput = vTotalsIndex; 
                        break; 
                     }  
                  }
               }

               return vOutput; 
            }  
        }

        #endregion

    }
}
