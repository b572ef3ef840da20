/*
 * Holds one text-field suggestion: its kind, its text, the receivers to call for filling the field
 * and for toggling a link, and whether it starts out linked. The constructor sets all five values
 * once, and read-only getters expose them afterwards, so an instance never changes. Nulls are kept
 * as given.
 */
using Dallatix.Core;

namespace Dallatix
{
    public class TextFieldSuggestionData
    {
        private SuggestionCalculator.SuggestionTypeVariants mSuggestionType;
        private string mSuggestionText;
        private ISuggestionFillReceiver mSuggestionFillReceiver;
        private ISuggestionLinkToggleReceiver mSuggestionLinkToggleReceiver;
        /// <summary>
        /// Linked state captured at construction. This class has no setter, so a toggle made
        /// through the link receiver does not change it here.
        /// </summary>
        private bool mLinked;
        
        public TextFieldSuggestionData(SuggestionCalculator.SuggestionTypeVariants pSuggestionType,
            string pSuggestionText, ISuggestionFillReceiver pSuggestionFillReceiver, ISuggestionLinkToggleReceiver pSuggestionLinkToggleReceiver, bool pLinked)
        {
            mSuggestionType = pSuggestionType;
            mSuggestionText = pSuggestionText;
            mSuggestionFillReceiver = pSuggestionFillReceiver;
            mSuggestionLinkToggleReceiver = pSuggestionLinkToggleReceiver;
            mLinked = pLinked;
        }
        
        public SuggestionCalculator.SuggestionTypeVariants SuggestionType
        {
            get
            {
                return mSuggestionType;
            }
        }
        
        public string SuggestionText
        {
            get
            {
                return mSuggestionText;
            }
        }

        public ISuggestionFillReceiver SuggestionFillReceiver
        {
            get
            {
                return mSuggestionFillReceiver;
            }
        }

        public ISuggestionLinkToggleReceiver SuggestionLinkToggleReceiver
        {
            get
            {
                return mSuggestionLinkToggleReceiver;
            }
        }

        public bool Linked
        {
            get
            {
                return mLinked;
            }
        }
    }
}
