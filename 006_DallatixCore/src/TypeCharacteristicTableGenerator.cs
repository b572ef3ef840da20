/*
 * GetTypeChatacteristicTable returns an empty string and never reads its list of field names.
 */
using System.Collections.Generic;

namespace Dallatix.Core
{
  public class TypeCharacteristicTableGenerator
  {
    public TypeCharacteristicTableGenerator () {}

    public static string GetTypeChatacteristicTable ( List<string> pListOfFieldNames)
    {
      return "";
    }
  }
}
