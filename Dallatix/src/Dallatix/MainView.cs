/*
 * Main resizable window view. When the page loads, it sets the form title from the application
 * version and the user's name.
 */
using Dallatix.Classes;

namespace Dallatix {
    /// <summary>
    /// View MainView (the very first screen the user sees when starting the application)
    /// </summary>
    public class MainView : BaseWebView {
        public override string Url => AssetHelper.MainViewUrl;

        private readonly ViewStyleInfo currentViewStyle = new ViewStyleInfo (BaseWebForm.MainScreenWidth, BaseWebForm.MainScreenHeight, WebFormStyle.SizeableWithMinSize);

        public override ViewStyleInfo CurrentViewStyle => currentViewStyle;

        public MainView (BaseWebForm webForm, bool pIsModal) : base (webForm, pIsModal) { }

        public void MainView_Loaded () {
            string title = string.Empty;
            title = $"Dallatix Pilot Logbook - PC Version {appData.ApplicationVersion} - {appData.FirstName} {appData.LastName}";
            // TrimEnd removes any trailing spaces and dashes. For example, with both names empty,
            // 'PC Version X -  ' ends cleanly at 'X'.
            CurrentWebForm.Text = title.TrimEnd (" - ".ToCharArray ());
        }
    }
} // Dallatix
