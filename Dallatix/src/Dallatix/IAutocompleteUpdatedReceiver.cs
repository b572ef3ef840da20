/*
 * Receives autocomplete text, flagged when editing has ended, plus a tag.
 */
using System;

namespace Dallatix
{
    public interface IAutocompleteUpdatedReceiver
    {
        void AutocompleteUpdated(string pText, bool pIsEditingEnded);
        void SetAutocompleteUpdatedTag(Int32 pTag);
    }
}
