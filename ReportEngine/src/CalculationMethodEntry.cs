/*
 * Describes one candidate method for computing a report field: the field it calculates, the
 * reflected method that does the work, a preference rank, and two lists of input field names it
 * needs. Names in both lists are trimmed, upper-cased, and stripped of blanks and duplicates, so
 * the available field names checked against them must also be upper-case. The lists are stored as
 * deferred LINQ queries over the caller's collections and are evaluated again each time they are
 * enumerated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace ReportEngine
{
    class CalculationMethodEntry
    {
        public string Calculates { get; }
        public MethodInfo CalculationFunction { get; }
        public int OrderOfPreference { get; }

        public IEnumerable<string> DependsOnAllFieldNames { get; }

        public IEnumerable<string> DependsOnAnyOfFieldNames { get; }

        public CalculationMethodEntry(string calculates, IEnumerable<string> dependsOnAllFieldNames, IEnumerable<string> dependsOnAnyOfFieldNames,
                                      MethodInfo calculationFunction, int orderOfPreference)
        {
            Calculates = calculates;
            DependsOnAllFieldNames = (dependsOnAllFieldNames ?? new string[0])
                .Select(x => (x ?? string.Empty).Trim().ToUpperInvariant())
                .Where(x => x != string.Empty)
                .Distinct();
            DependsOnAnyOfFieldNames = (dependsOnAnyOfFieldNames ?? new string[0])
                .Select(x => (x ?? string.Empty).Trim().ToUpperInvariant())
                .Where(x => x != string.Empty)
                .Distinct();
            CalculationFunction = calculationFunction;
            OrderOfPreference = orderOfPreference;
        }

        /// <summary>
        /// Every name in the "all" list and at least one name in the "any" list must be present,
        /// and an empty list imposes no condition; e.g. all={A,B}, any={C,D}: available {A,B,D}
        /// gives true, {A,D} gives false.
        /// </summary>
        public bool IsSatisfyRequirements(HashSet<string> availableInputFieldNames)
        {
            var result = true;
            if (DependsOnAllFieldNames.Any())
            {
                result = DependsOnAllFieldNames.All(x => availableInputFieldNames.Contains(x));
            }
            if (DependsOnAnyOfFieldNames.Any())
            {
                result = result && DependsOnAnyOfFieldNames.Any(x => availableInputFieldNames.Contains(x));
            }
            return result;
        }
    }
}
