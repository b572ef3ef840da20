/*
 * Holds suggestion values keyed by source, source variant (DAY/NIGHT/TOTAL) and value variant
 * (TIME/LANDING/TAKEOFF), each with a changed flag, plus two extra detail values. The static name
 * lists on Suggestion define these key dimensions. ToJson walks the lists to build nested JSON by
 * hand and appends the extra details through Json.NET. GetSuggestion reads one entry and applies
 * the configuration's hop capacity and handling role filters.
 */
using Dallatix.Core.Extensions;
using Dallatix.Core.Utilities;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Dallatix.Core.DataModels;

namespace Dallatix.Core.FieldSuggestions
{
    public class Suggestion
    {
        public string Text { get; private set; }
        public bool Changed { get; private set; }

        public Suggestion(string pText, bool pChanged)
        {
            Text = pText;
            Changed = pChanged;
        }
        /// <summary>
        /// Without an explicit flag a suggestion counts as changed.
        /// </summary>
        public Suggestion(string pText) : this(pText, true) { }
        

        /// <summary>
        /// Source names are taken once, at type initialization, from the names in
        /// StartFinishDurationVariant.List.
        /// </summary>
        public static IReadOnlyList<string> SourceNames { get; } = StartFinishDurationVariant.List.Select(x => x.Name).ToArray();

        public static IReadOnlyList<string> SourceVariantNames { get; } = new[]
        {
            "DAY",
            "NIGHT",
            "TOTAL"
        };
        
        public static IReadOnlyList<string> ValueVariantNames { get; } = new[] { "TIME", "LANDING", "TAKEOFF" };
    }

    /// <summary>
    /// Output shape:
    /// {"SOURCE":{"DAY":{"TIME":{"value":...,"changed":...},...},...},...,"EXTRA_DETAILS":{...}}.
    /// </summary>
    public class SuggestionCollection : MultikeyDictionary<string, string, string, Suggestion>
    {
        public string ToJson()
        {
            var builder = new StringBuilder();
            bool first = true;
            bool first2 = true;
            bool first3 = true;


            builder.Append("{");
            // for each source
            foreach (var sourceName in Suggestion.SourceNames)
            {
                // Each nesting level has its own first-flag, and it is reset after its inner loop
                // closes, so commas only separate siblings.
                if (first)
                    first = false;
                else
                    builder.Append(",");
                builder.AppendFormat("\"{0}\":{{", sourceName);

                // for each source variant
                foreach (var sourceVariantName in Suggestion.SourceVariantNames)
                {
                    if (first2)
                        first2 = false;
                    else
                        builder.Append(",");

                    builder.AppendFormat("\"{0}\":{{", sourceVariantName);
                    // for each value variant
                    foreach (var valueVariantName in Suggestion.ValueVariantNames)
                    {
                        if (first3)
                            first3 = false;
                        else
                            builder.Append(",");

                        builder.AppendFormat("\"{0}\":{{", valueVariantName);

                        // actual data

                        var s = this[sourceName, sourceVariantName, valueVariantName];

                        // Text is written without quotes, so it appears as a raw JSON token: a
                        // numeric text such as "45" becomes the number 45, and null text becomes
                        // JSON null.
                        var textAsJson = s.Text ?? "null";
                        builder.AppendFormat("\"value\":{0},", textAsJson);

                        var changed = s.Changed ? "true" : "false";
                        builder.AppendFormat("\"changed\":{0}", changed);

                        builder.Append("}");
                    }

                    builder.Append("}");
                    first3 = true;
                }

                builder.Append("}");
                first2 = true;
            }
            
            // extra details
            builder.Append(",");
            // Json.NET emits only the opted-in members, giving hopCapacity and handlingRole
            // objects, each with value and changed.
            builder.AppendFormat("\"EXTRA_DETAILS\":{0}", JsonConvert.SerializeObject(this.ExtraDetails, Formatting.None));

            builder.Append("}");

            return builder.ToString();
        }

        public Suggestion GetSuggestion(FieldSuggestionConfiguration pConfiguration)
        {
            // With no filters configured, the stored suggestion is returned as is.
            var returnValue = this[pConfiguration.SourceName, pConfiguration.SourceVariantName, pConfiguration.ValueVariantName];

            bool hasConstraints = false;
            bool constraintsChanged = false;
            bool meetConstraints = true;

            var hopCapacityFilter = pConfiguration.HopCapacities;
            // A filter is active only when its list is non-empty; its Changed flag is then ORed
            // into the result.
            if (hopCapacityFilter.Any())
            {
                hasConstraints = true;
                constraintsChanged = constraintsChanged || this.ExtraDetails.HopCapacity.Changed;
                // The constraint fails when the value is null or not in the list.
                if (!(this.ExtraDetails.HopCapacity.Value.HasValue && hopCapacityFilter.Contains(this.ExtraDetails.HopCapacity.Value.Value)))
                    meetConstraints = false;
            }
            
            var handlingRoleFilter = pConfiguration.HandlingRoles;
            if (handlingRoleFilter.Any())
            {
                hasConstraints = true;
                constraintsChanged = constraintsChanged || this.ExtraDetails.HandlingRole.Changed;
                if (!(this.ExtraDetails.HandlingRole.Value.HasValue && handlingRoleFilter.Contains(this.ExtraDetails.HandlingRole.Value.Value)))
                    meetConstraints = false;
            }

            if (hasConstraints)
            {
                // A failed constraint turns non-null text into "0" while null text stays null;
                // e.g. HopCapacities {1,2} with value 3 turns "45" into "0".
                returnValue = new Suggestion(
                    (returnValue.Text != null && !meetConstraints) ? "0" : returnValue.Text,
                    returnValue.Changed || constraintsChanged);
            }

            return returnValue;
        }

        public ExtraDetails ExtraDetails { get; private set; } = new ExtraDetails();
    }

    /// <summary>
    /// Data type for the suggestion, which contains both value and the changed flag.
    /// </summary>
    /// <typeparam name="T">Type of the value, such as nullable int</typeparam>
    [JsonObject(MemberSerialization.OptIn)]
    public class Suggestion<T>
    {
        [JsonProperty("value")]
        public T Value { get; private set; }

        [JsonProperty("changed")]
        public bool Changed { get; private set; }

        public Suggestion(T pValue, bool pChanged)
        {
            Value = pValue;
            Changed = pChanged;
        }
    }

    [JsonObject(MemberSerialization.OptIn)]
    public class ExtraDetails
    {
        [JsonProperty("hopCapacity")]
        public Suggestion<int?> HopCapacity { get; set; } = new Suggestion<int?>(null, false);
        
        [JsonProperty("handlingRole")]
        public Suggestion<int?> HandlingRole { get; set; } = new Suggestion<int?>(null, false);
    }
}
