/*
 * Runs an automatic backup inside a fixed-size dialog and then returns to the main view. Once
 * loaded, it passes the default backup folder to the page script and shows an activity indicator.
 * It then runs the backup check on a background task and, after that task completes, switches to
 * the main view.
 */
using CommonLibrary.Logging;
using Dallatix.Core;
using System;
using System.IO;
using System.Threading.Tasks;

namespace Dallatix
{
    public class AutoBackupView : BaseWebView
    {
        #region Properties

        public override String Url
        {
            get { return AssetHelper.AutoBackupViewUrl; }
        }

        public override String Path
        {
            get { return AssetHelper.AutoBackupViewPath; }
        }

        /// <summary>
        /// Built once per view instance, and CurrentViewStyle returns this same object each time.
        /// </summary>
        private readonly Classes.ViewStyleInfo currentViewStyle = new Classes.ViewStyleInfo(625, 515, WebFormStyle.FixedSizeDialog);
        public override Classes.ViewStyleInfo CurrentViewStyle
        {
            get { return currentViewStyle; }
        }
        #endregion

        #region Constructors

        public AutoBackupView(BaseWebForm webForm, Boolean pIsModal) : base(webForm, pIsModal) { }

        #endregion

        #region Public Methods
        /// <summary>
        /// Control returns to the caller at the first await, and the remaining steps run in order
        /// afterwards.
        /// </summary>
        public async void AutoBackupView_Loaded()
        {
            // Txt - Backup files will be saved to this folder by default
            CallJS("autoBackupView_Initialize", ApplicationHelper.LogbookBackupFolder);

            await Task.Delay(200);

            // Show activity indicator (Txt - Backup in progress)
            ShowActivityIndicator("Backup in progress. Please wait ... ");

            // The indicator is disabled inside this task after the backup call returns.
            await Task.Run(async () =>
            {
                AppDelegate.Instance.CreateAutoBackupIfNeeded();

                DisableActivityIndicator(true);
                await Task.Delay(200);
            });  

            // This line is reached only after the background task finishes, so the view switch
            // follows the backup step.
            AppDelegate.Instance.ShowView(ApplicationView.MainView);
        }
        #endregion

    }
}
