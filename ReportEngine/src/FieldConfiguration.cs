/*
 * Describes one report field: where it sits, its caption, name and type. Every string starts
 * empty, so IsCategoryField can call StartsWith on a new instance without a null check.
 */
using System;

namespace ReportEngine
{
	public class FieldConfiguration
	{
		public string Section { get; set; }

		public string SubSection { get; set; }

		public string Caption { get; set; }

		public string FieldName { get; set; }

		public string FieldType { get; set; }

		public bool IsCategoryField => FieldName.StartsWith("FAACAT___");

		public bool HasTotals
		{
			get
			{
				switch (FieldType)
				{
					// Positive integers are totalled, except flight numbers.
					case "POSINTEGER":
						return FieldName != "FLIGHTNUMBER";
					case "FLIGHTTIME":
					case "FLIGHTHOUR":
					case "COMBINEDFLIGHTTIME":
					case "FLIGHTMINUTE":
					case "MONEY":
					case "DISTANCE":
						return true;
					default:
						return false;
				}
			}
		}

		public FieldConfiguration()
		{
			Section = string.Empty;
			SubSection = string.Empty;
			Caption = string.Empty;
			FieldName = string.Empty;
			FieldType = string.Empty;
		}
	}
}
