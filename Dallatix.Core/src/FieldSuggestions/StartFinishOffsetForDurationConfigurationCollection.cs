/*
 * Builds the start/finish minute offsets for the FLIGHT and BLOCK duration sources from stored
 * settings, serializes them as JSON, and looks them up by source name. GetInstance is the only way
 * to obtain an instance, since the constructor is private. It reads a rule setting per source and
 * reads the offset values only when that rule says OFFSET.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Dallatix.Core.DataModels;

namespace Dallatix.Core.FieldSuggestions
{
    public class StartFinishOffsetForDurationConfigurationCollection
    {
        protected List<StartFinishOffsetForDurationConfiguration> mConfigurations;

        private StartFinishOffsetForDurationConfigurationCollection()
        {
            mConfigurations = new List<StartFinishOffsetForDurationConfiguration>();
        }

        internal static StartFinishOffsetForDurationConfigurationCollection GetInstance()
        {
            var instance = new StartFinishOffsetForDurationConfigurationCollection();

            // add FLIGHT and BLOCK
            foreach(var sourceVariantName in new[] { "FLIGHT", "BLOCK" })
            {
                // Setting keys are built by prefixing the source name, e.g. "FLIGHT" +
                // "DURATIONCALCULATION_RULE" gives "FLIGHTDURATIONCALCULATION_RULE".
                string lRuleKey = sourceVariantName + "DURATIONCALCULATION_RULE";
                string lStartOffsetSettingKey = sourceVariantName + "DURATIONCALCULATION_STARTOFFSET";
                string lEndOffsetSettingKey = sourceVariantName + "DURATIONCALCULATION_FINISHOFFSET";

                int startOffset = 0;
                int endOffset = 0;

                // The rule defaults to "NORMAL" and is trimmed and upper-cased before comparing,
                // so " offset " also matches; any other rule keeps both offsets at 0.
                if(Setting.GetSettingValue(lRuleKey, "NORMAL").Trim().ToUpperInvariant() == "OFFSET")
                {
                    startOffset = Setting.GetSettingValueInteger(lStartOffsetSettingKey, 0);
                    endOffset = Setting.GetSettingValueInteger(lEndOffsetSettingKey, 0);
                }

                instance.mConfigurations.Add(new StartFinishOffsetForDurationConfiguration(sourceVariantName, startOffset, endOffset));
            }

            return instance;
        }
        
        /// <summary>
        /// Output has the shape {"configurations":[...]}, where each element is the entry's own
        /// ToJson; with no entries it would be {"configurations":[]}.
        /// </summary>
        public string ToJson()
        {
            // jsonify each confiurations in mConfigurations for the `configurations` key
            return $"{{\"configurations\":[{string.Join(",", mConfigurations.Select(x => x.ToJson()))}]}}"; 
        }

        public StartFinishOffsetForDurationConfiguration GetForSourceName(string pSourceName)
        {
            // A null or blank name returns null; otherwise the first entry whose SourceName equals
            // the trimmed name exactly (case-sensitive) is returned, or null if none matches.
            pSourceName = pSourceName?.Trim() ?? string.Empty;
            if (pSourceName == string.Empty)
                return null;

            foreach (var config in this.mConfigurations)
            {
                if (config.SourceName == pSourceName)
                    return config;
            }

            return null;
        }
    }
}
