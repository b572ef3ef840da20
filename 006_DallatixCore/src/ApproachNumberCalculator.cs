/*
 * Counts a flight's approaches by category and by approach type, and caches the result. The
 * constructor and SetDirty zero every total and set the dirty flag. The first property read after
 * that runs Calculate over the flight's Approaches and clears the flag. If the flight's approaches
 * change, the caller must call SetDirty, or the cached counts stay stale.
 */
using System.Collections.Generic;
using System.Linq;

namespace Dallatix.Core
{
	public class ApproachNumberCalculator
	{
		private DataModels.Flight mFlight;

		private int mNUMINSTRUMENTAPPROACHES;
		private int mNUMPINSTRUMENTAPPROACHES;
		private int mNUMNPINSTRUMENTAPPROACHES;
		private int mNUMVISUALAPPROACHES;
		/// <summary>
		/// Maps an approach type ID to the number of approaches of that type. It is rebuilt empty
		/// on each reset because Calculate only ever adds to it.
		/// </summary>
		private Dictionary<int, int> mApproachesByTypeId;
		private IntegerPair[] mTypeNumberPairs;

		private bool mIsDirty;

		public ApproachNumberCalculator(DataModels.Flight pFlight)
		{
			this.mFlight = pFlight;
			this.ResetAllCalculatedValues();
		}
		public void SetDirty()
		{
			this.ResetAllCalculatedValues();
		}
		public bool IsDirty { get { return this.mIsDirty; } }
		private void ResetAllCalculatedValues()
		{
			this.mNUMINSTRUMENTAPPROACHES = 0;
			this.mNUMPINSTRUMENTAPPROACHES = 0;
			this.mNUMNPINSTRUMENTAPPROACHES = 0;
			this.mNUMVISUALAPPROACHES = 0;
			this.mApproachesByTypeId = new Dictionary<int, int>();
			this.mTypeNumberPairs = null;

			this.mIsDirty = true;
		}

		public int NUMINSTRUMENTAPPROACHES
		{
			get
			{
				if (this.mIsDirty)
				{
					this.Calculate();
				}
				return this.mNUMINSTRUMENTAPPROACHES;
			}
		}
		public int NUMPINSTRUMENTAPPROACHES
		{
			get
			{
				if (this.mIsDirty)
				{
					this.Calculate();
				}
				return this.mNUMPINSTRUMENTAPPROACHES;
			}
		}
		public int NUMNPINSTRUMENTAPPROACHES
		{
			get
			{
				if (this.mIsDirty)
				{
					this.Calculate();
				}
				return this.mNUMNPINSTRUMENTAPPROACHES;
			}
		}
		public int NUMVISUALAPPROACHES
		{
			get
			{
				if (this.mIsDirty)
				{
					this.Calculate();
				}
				return this.mNUMVISUALAPPROACHES;
			}
		}
		public IntegerPair[] TypeNumberPairs
		{
			get
			{
				if (this.mIsDirty)
				{
					this.Calculate();
				}
				return this.mTypeNumberPairs;
			}
		}

		/// <summary>
		/// Calculate only increments, so it relies on ResetAllCalculatedValues having zeroed
		/// everything first. A second run without a reset would double every count.
		/// </summary>
		private void Calculate()
		{
			foreach (DataModels.Approach appr in this.mFlight.Approaches)
			{
				if (appr.ApproachType != null)
				{
					// "P" and "N" each add to their own total and to the instrument total; any
					// other value counts as visual. For example, approaches of kind P and N plus
					// one with no type give instrument 2, P 1, NP 1 and visual 1.
					switch (appr.ApproachType.PNPVis)
					{
						case "P":
							this.mNUMPINSTRUMENTAPPROACHES += 1;
							this.mNUMINSTRUMENTAPPROACHES += 1;
							break;
						case "N":
							this.mNUMNPINSTRUMENTAPPROACHES += 1;
							this.mNUMINSTRUMENTAPPROACHES += 1;
							break;
						default:
							this.mNUMVISUALAPPROACHES += 1;
							break;
					}
					this.IncrementApproachNumberForTypeId(appr.ApproachType.ID);
				}
				else
				{
					// An approach with no type is counted as visual and tallied under type ID 7.
					this.mNUMVISUALAPPROACHES += 1;
					this.IncrementApproachNumberForTypeId(7); // Passing 7 is clunky, but fine.
				}
			}
			// Each pair holds Value1 = type ID and Value2 = count. Pairs are ordered by the name
			// GetNameById returns for the ID, not by the ID itself.
			this.mTypeNumberPairs = this.mApproachesByTypeId.Select(kv => new IntegerPair(kv.Key, kv.Value)).OrderBy(p => DataModels.ApproachType.GetNameById(p.Value1)).ToArray();
			this.mIsDirty = false;
		}
		private void IncrementApproachNumberForTypeId(int approachTypeId)
		{
			if (this.mApproachesByTypeId.ContainsKey(approachTypeId))
			{
				this.mApproachesByTypeId[approachTypeId] += 1;
			}
			else
			{
				this.mApproachesByTypeId[approachTypeId] = 1;
			}
		}
	}
}
