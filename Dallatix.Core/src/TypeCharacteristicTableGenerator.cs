/*
 * Returns an empty string for any list of field names it is given.
 */
using System.Collections.Generic;

namespace Dallatix.Core
{
	public class TypeCharacteristicTableGenerator
	{
		public static string GetTypeChatacteristicTable(List<string> pListOfFieldNames)
		{
			string message = "";
			return message;
		}
	}
}
