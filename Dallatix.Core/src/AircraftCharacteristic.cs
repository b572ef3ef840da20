/*
 * Builds a tree of named characteristic nodes, each with a field name, a display name, child nodes
 * and alternative spellings. Children are added with AddChild, or through the Children list, which
 * hands out the node's own list.
 */
using System.Collections.Generic;

namespace Dallatix.Core
{
  public class AircraftCharacteristic
  {
    string mFieldName;
    string mDisplayName;
    List<AircraftCharacteristic> mChildren;

    List<string> mAlternativeSpellings;

    /// <summary>
    /// Every field starts empty rather than null, so the Has properties and lists can be read at
    /// once.
    /// </summary>
    public AircraftCharacteristic()
    {
      mFieldName = string.Empty;
      mDisplayName = string.Empty;
      mChildren = new List<AircraftCharacteristic>();
      mAlternativeSpellings = new List<string>();
    }

    public string FieldName
    {
      get
      {
        return mFieldName;
      }
      set
      {
        mFieldName = value;
      }
    }


    public string DisplayName
    {
      get
      {
        return mDisplayName;
      }
      set
      {
        mDisplayName = value;
      }
    }

    public bool HasChildren
    {
      get
      {
        return (mChildren.Count > 0);
      }
    }

    public List<AircraftCharacteristic> Children
    {
      get
      {
        return mChildren;
      }
    }

    public bool HasAlternativeSpellings
    {
      get
      {
        return (mAlternativeSpellings.Count > 0);
      }
    }

    public List<string> AlternativeSpellings
    {
      get
      {
        return mAlternativeSpellings;
      }
    }

    /// <summary>
    /// Replaces any earlier spellings. pInput must not be null. Pieces are trimmed, upper-cased and
    /// blank ones dropped, so " ab | |cd" gives AB and CD.
    /// </summary>
    public void SetAlternativeSpellings(string pInput)
    {
      mAlternativeSpellings = new List<string>();

      var aryTemp = pInput.Split('|');

      foreach (string s in aryTemp)
      {
        string corrected = s.Trim().ToUpperInvariant();

        if (corrected != string.Empty)
        {
          mAlternativeSpellings.Add(corrected);
        }
      } // foreach

    }

    public void AddChild(AircraftCharacteristic pChild)
    {
      mChildren.Add(pChild);
    } // AddChild

  }
}
