/*
 * Parses a URL query string such as "a=1&b" into a key-value dictionary by splitting on '&' and
 * then on '='.
 */
using System;
using System.Collections.Generic;

namespace Dallatix
{
	public class HtmlUtilities	
	{
        public HtmlUtilities()
        {
        }
        
        public static Dictionary<string, string> GetDictionaryForUrlQuery(string pQuery)
        {
            Dictionary<string, string> Result = new Dictionary<string, string>(); 
            
            if (!String.IsNullOrEmpty(pQuery))
            {
                string[] Splits = pQuery.Split('&');
                
                foreach (string Split in Splits)
                {
                    string[] SplitSplits = Split.Split('=');
                    // A key without '=' maps to an empty string, and text after a second '=' is
                    // dropped. A repeated key, as in "a=1&a=2", makes Add throw.
                    Result.Add(SplitSplits[0], SplitSplits.Length > 1 ? SplitSplits[1] : String.Empty);
                }
            }

            return Result;
        }
	}
}
