/*
 * Wraps a string-to-string map parsed from JSON. Its indexer returns an empty string for any key
 * the map lacks, or when no map is held.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Dallatix.Core.Classes
{
    public class Prefill
    {

        private Dictionary<string, string> mHolder = null;
        public string this[string key]
        {
            get
            {
                string output = string.Empty;
                if ((mHolder != null) && mHolder.ContainsKey(key))
                    output = mHolder[key];
                return output;
            }
        }


        public Prefill(Dictionary<string, string> pHolder)
        {
            this.mHolder = pHolder;
        }


        public static Prefill FromJson(string pJson)
        {
            pJson = pJson.Trim();
            if (string.IsNullOrEmpty(pJson))
                return null;

            Dictionary<string, string> newHolder = JsonConvert.DeserializeObject<Dictionary<string, string>>(pJson);
            // Empty or whitespace text, a JSON null and an empty object all return null instead of
            // an instance, so callers must check the result.
            if ((newHolder == null) || (newHolder.Keys.Count <= 0))
                return null;

            return new Prefill(newHolder);
        }
    }
}
