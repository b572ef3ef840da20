/*
 * Modal web view that shows a block of help text. The caller sets HelpText before showing the
 * view. When the page reports that it has loaded, the stored text is passed to the page's
 * helpView_InsertHelpText function.
 */
using System.Linq;
using CommonLibrary;
using CommonLibrary.Logging;

namespace Dallatix
{
    /// <summary>
    /// View HelpView
    /// </summary>
    internal class HelpView : WebTextView
    {
        #region Properties

        public override string      Url                         => AssetHelper.HelpViewUrl;
        public override string      Path                        => AssetHelper.HelpViewPath;

        private string              mHelpText;
        /// <summary>
        /// Write-only. The value is read only when the page loads, so setting it after that does
        /// not change the text already shown.
        /// </summary>
        public string HelpText {
            set { mHelpText = value; }
        }

        #endregion Properties

        #region Useful methods

        #endregion Useful methods

        public HelpView (BaseWebForm webForm, bool pIsModal) : base (webForm, pIsModal) {}

        public void HelpView_Loaded () {
            InitViewComponents ();
        }

        #region Init controls

        /// <summary>
        /// InitViewComponents -> setting the values and properties of the WebKit controls from the view
        /// </summary>
        private void InitViewComponents () {
            InsertHelpText ();
        }

        #endregion Init controls

        private void InsertHelpText () {
            CallJS ("helpView_InsertHelpText", new object [] { mHelpText });
        }

        public void HelpView_Close () {
            CloseModal ();
        }
    }
} // Dallatix
