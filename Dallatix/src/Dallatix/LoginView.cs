/*
 * Fixed-size dialog that edits the stored account email and password and, once they are saved,
 * moves on to the synchronize view. On load it creates an ApplicationSettings object and fills the
 * page fields from its stored values. The page sends edits through LoginView_SetUserCredentials,
 * which copies them into that settings object and calls TrySave. TrySave is called on a
 * SaveCancelManager constructed with this view as its ISaveCancelManageable. CanSave, IsDirty,
 * DoSave and DoCancel are this class's side of that contract.
 */
using System.Collections.Generic;
using CommonLibrary.Logging;
using Dallatix.Core;
using TinyIoC;

namespace Dallatix
{
    /// <summary>
    /// View LoginView
    /// </summary>
    public class LoginView : BaseWebView, ISaveCancelManageable
    {
        #region Properties

        public override string      Url                         => AssetHelper.LoginViewUrl;

        private Classes.ApplicationSettings     mApplicationSettings;

        private readonly Classes.ViewStyleInfo currentViewStyle = new Classes.ViewStyleInfo (625, 515, WebFormStyle.FixedSizeDialog);
        public override Classes.ViewStyleInfo CurrentViewStyle => currentViewStyle;

        private readonly Classes.SaveCancelManager saveCancelManagerInstance;
        public Classes.SaveCancelManager SaveCancelManagerInstance => saveCancelManagerInstance;

        #endregion Properties

        #region Useful methods

        #endregion Useful methods

        public LoginView (BaseWebForm webForm, bool pIsModal) : base (webForm, pIsModal) =>
            saveCancelManagerInstance = new Classes.SaveCancelManager (this);

        public void LoginView_Loaded () {
            mApplicationSettings    = new Classes.ApplicationSettings ();

            LoginView_InitViewControls ();
        }

        #region Init controls

        /// <summary>
        /// LoginView_InitViewControls -> setting the values and properties of the WebKit controls from the view
        /// </summary>
        private void LoginView_InitViewControls () {
            LoginView_InitUsernameControl (mApplicationSettings.UserEmail);
            LoginView_InitPasswordControl (mApplicationSettings.UserPassword);
        }

        private void LoginView_InitUsernameControl (string pUsername) {
            CallJS ("loginView_InitUsernameControl", new object [] { pUsername });
        }

        private void LoginView_InitPasswordControl (string pPassword) {
            CallJS ("loginView_InitPasswordControl", new object [] { pPassword });
        }
        #endregion Init controls

        public void LoginView_SetUserCredentials () {
            // The page must place the email at index 0 and the password at index 1 before calling.
            // LoginView_Loaded must already have run, so that mApplicationSettings exists.
            string email    = CurrentWebForm.ParametersHolderArray [0].ToString ();
            string password = CurrentWebForm.ParametersHolderArray [1].ToString ();

            mApplicationSettings.UserEmail      = email;
            mApplicationSettings.UserPassword   = password;

            SaveCancelManagerInstance.TrySave ();
        }

        // ISaveCancelManageable

        public string CanSave () {
            // Collects at most one message per field and joins them with <br/> for display in the
            // page. An empty result means the input is valid. For example, an empty email plus a
            // bad password give 'Missing email address<br/>Invalid password'.
            List <string>           listOfErrorMessages = new List <string> ();

            // Only an exactly empty string counts as missing. Any other value goes on to the
            // format check.
            if (mApplicationSettings.UserEmail == string.Empty) {
                listOfErrorMessages.Add ("Missing email address");
            } else if (!mApplicationSettings.IsValidEmail) {
                listOfErrorMessages.Add ("Invalid email format");
            }

            if (mApplicationSettings.UserPassword == string.Empty) {
                listOfErrorMessages.Add ("Missing password");
            } else if (!mApplicationSettings.IsValidPassword) {
                listOfErrorMessages.Add ("Invalid password");
            }

            if (listOfErrorMessages.Count > 0) {
                return (string.Join ("<br/>", listOfErrorMessages.ToArray ()));
            }

            return (string.Empty);
        }

        public void DoSave () {
			ApplicationData             appData = TinyIoCContainer.Current.Resolve<ApplicationData> ();


			// The validated values are copied into the shared ApplicationData before
			// SynchronizeApplicationSettings runs.
			appData.UserEmail               = mApplicationSettings.UserEmail;
            appData.UserPassword            = mApplicationSettings.UserPassword;

            appData.SynchronizeApplicationSettings ();

            // The synchronize view is shown non-modally in the same form.
            new SynchronizeView (CurrentWebForm, false).Show ();
        }

        public bool IsDirty () {
            return (mApplicationSettings.IsDirty);
        }

        public void DoCancel () {}
    }
} // Dallatix
