/*
 * Drives the login screen: it loads the stored email and password into two text fields, mirrors
 * every edit back into a private settings object, and when the synchronize button is clicked it
 * calls TrySave on a SaveCancelManager that was built with this controller. This controller
 * supplies the CanSave, DoSave, IsDirty and DoCancel members for that manager. AwakeFromNib must
 * create the settings object before the TextFieldDelegate, because the delegate copies the
 * settings reference in its constructor. The tags set in InitViewControls are what tell the
 * delegate which setting a field edits. A successful save copies the values into the shared
 * ApplicationData from the TinyIoC container, asks it to synchronize its settings, and replaces
 * the login view with a synchronize explanation view.
 */
using System;
using System.Threading;
using MonoMac.Foundation;
using MonoMac.AppKit;
using System.Text.RegularExpressions;
using Dallatix.Core;
using Dallatix.Core.DataModels;
using Dallatix.Core.Models;
using TinyIoC;

namespace Dallatix
{	
	[Register ("LoginViewController")]
    public class LoginViewController : NSViewController, ISaveCancelManageable
	{        
        /// <summary>
        /// Container that receives the next view after a successful save; nothing in this class
        /// sets it, only the public InitView property does.
        /// </summary>
        NSView mMainView;
        TextFieldDelegate mTextFieldDelegate;
        /// <summary>
        /// Working copy of the email and password, kept apart from ApplicationData until DoSave
        /// copies it across, and shared with mTextFieldDelegate.
        /// </summary>
        private ApplicationSettings mApplicationSettings;
        private SynchronizeExplanationViewController mSynchronizeExplanationViewController;
        private SaveCancelManager mSaveCancelManager;       

		#region Constructors		
		/// <summary>
		/// All three constructors run Initialize, so the login window title is set whichever way
		/// the controller is created.
		/// </summary>
		public LoginViewController (IntPtr handle) : base (handle)
		{
			Initialize ();
		}
		
		[Export ("initWithCoder:")]
		public LoginViewController (NSCoder coder) : base (coder)
		{
			Initialize ();
		}
		
		public LoginViewController () : base ("LoginView", NSBundle.MainBundle)
		{
			Initialize ();
		}
        
        public NSView InitView
        {
            get
            {
                return mMainView;
            }
            set
            {
                mMainView = value;
            }
        }
        #endregion        
        

		/// <summary>
		/// Reaches through AppDelegate.SharedDelegate.InitView, so the app delegate must have
		/// InitView and its window in place before any constructor runs.
		/// </summary>
		void Initialize ()
		{
		    AppDelegate.SharedDelegate.InitView.Window.Title = "Login";
		}
		
        public new LoginView View
		{ 
				get { return (LoginView)base.View; }
		}                
       
		#region override
        /// <summary>
        /// Queues a thread pool item that never returns: once a second it calls ToString on both
        /// text field outlets, for as long as the process lives. It reads the outlets directly, so
        /// it has to start only after they are connected, as it does in AwakeFromNib.
        /// </summary>
        private void StartGSWorkaround()
        {                    
            
            ThreadPool.QueueUserWorkItem((v) =>
                         {                                          
                            while(true)
                            {                                         
                                Thread.Sleep(1000);
                                mEmailText.ToString();
                                mPasswordText.ToString();
                            }                            
                         });

        }

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();
            // Limits the shared init window to a title bar, close and minimize, leaving out
            // resizing.
            AppDelegate.SharedDelegate.InitWindowController.Window.StyleMask = NSWindowStyle.Titled | NSWindowStyle.Closable | NSWindowStyle.Miniaturizable;             
            mApplicationSettings = new ApplicationSettings();            
            // Order matters here: the delegate copies mApplicationSettings in its constructor, so
            // creating it before the settings object would leave it holding null.
            mTextFieldDelegate = new TextFieldDelegate(this);
            mSaveCancelManager = new SaveCancelManager(this, AppDelegate.SharedDelegate.InitWindowController.Window);
            StartGSWorkaround();

            InitViewControls();
		}                        

        /// <summary>
        /// Points both fields at the one shared delegate and fills them from the stored settings;
        /// the Tag values are how the delegate later tells the two fields apart.
        /// </summary>
        private void InitViewControls()
        {
            mEmailText.Delegate = mTextFieldDelegate;
            // The tag is the enum cast to int, so Email is 0 and Password is 1; TextFieldDelegate
            // casts it back in Changed and SaveChanges.
            mEmailText.Tag = (int) TextFieldType.Email;
            mEmailText.StringValue = mApplicationSettings.UserEmail;

            mPasswordText.Delegate = mTextFieldDelegate;
            mPasswordText.Tag = (int) TextFieldType.Password;
            mPasswordText.StringValue = mApplicationSettings.UserPassword;

            mWelcomeTextLabel.StringValue = @"Hello and welcome to Dallatix for Mac!" + Environment.NewLine +
                        @"Dallatix for Mac is a companion piece to the DallatixWeb online pilot logbook system.   Dallatix for Mac allows you to log your flight data wherever you are that your Mac happens to be. Your pilot logbook data will synchronize seamlessly between DallatixWeb and Dallatix for Mac.  Additionally, if you have multiple devices, including Macs, PCs, iPhone/iPad devices, and so forth, DallatixWeb will serve as an intermediary for your data as is synchronizes between all the devices where you have a copy of Dallatix installed." + 
                        @"To use Dallatix for Mac, you must have an active account on the DallatixWeb.example online logbook system.   If you don’t yet have an account, please visit www.DallatixWeb.example to get one.";

            // The link button opens the account page through ApplicationHelper and then closes the
            // init window, leaving the login step without saving anything.
            mToDallatixWebSite.Activated += (object e, EventArgs i) =>
                    {
                        ApplicationHelper.OpenUrl_NoDallatixAccount();
                        AppDelegate.SharedDelegate.InitWindowController.Window.Close();
                    };
        }
        #endregion

        #region top level button actions

        /// <summary>
        /// Only starts TrySave; this controller provides CanSave, DoSave, IsDirty and DoCancel for
        /// the manager built in AwakeFromNib.
        /// </summary>
        [Action ("SynchronizeButtonClicked:")]
        void SynchronizeButtonClicked (NSButton sender)
        {
            mSaveCancelManager.TrySave();
        }

        /// <summary>
        /// Detaches the login view before adding the new explanation view to InitView, so the two
        /// never show together; if InitView was never set, the add throws NullReferenceException.
        /// </summary>
        private void ShowSynchronizeExplanationView()
        {
            mSynchronizeExplanationViewController = new SynchronizeExplanationViewController();
            View.RemoveFromSuperview();
            InitView.AddSubview(mSynchronizeExplanationViewController.View);        
        }
        #endregion

        #region ISaveCancelManageable
        /// <summary>
        /// Returns all validation messages joined by newlines, or an empty string when there are
        /// none. Each field yields at most one message, because an empty value is reported as
        /// missing and skips the format check. For example, an empty email with password "ab" gives
        /// "Missing email address" and "Invalid password" on two lines.
        /// </summary>
        public string CanSave()
        {
            System.Collections.Generic.List<string> validationErrors = new System.Collections.Generic.List<string>();
            if (mApplicationSettings.UserEmail == string.Empty)
            {
                validationErrors.Add("Missing email address");
            }
            else
            {
                // Runs only for a non-empty email, so a blank field is reported as missing rather
                // than also as invalid.
                if (!mApplicationSettings.IsValidEmail)
	            {
                    validationErrors.Add("Invalid email format");
	            }
            }

            if (mApplicationSettings.UserPassword == string.Empty)
            {
                validationErrors.Add("Missing password");
            }
            else
            {
                if (!mApplicationSettings.IsValidPassword)
                {
                    validationErrors.Add("Invalid password");
                }
            }
            
            // With a single error, Join returns just that message with no newline; with zero
            // errors, control falls through to the empty string.
            if(validationErrors.Count > 0)
            {
                return string.Join(Environment.NewLine, validationErrors.ToArray());
            }

            return string.Empty;
        }

        /// <summary>
        /// Copies the checked values into the shared ApplicationData and calls its
        /// SynchronizeApplicationSettings before switching views, so the explanation view appears
        /// only after that call returns.
        /// </summary>
        public void DoSave()
        {
            ApplicationData applicationData = TinyIoCContainer.Current.Resolve<ApplicationData>();
            applicationData.UserEmail = mApplicationSettings.UserEmail;
            applicationData.UserPassword = mApplicationSettings.UserPassword;
            
            applicationData.SynchronizeApplicationSettings();
            
            ShowSynchronizeExplanationView();
        }

        /// <summary>
        /// Sticky: this reports true once either value has ever changed since construction, even if
        /// it was later typed back to the original.
        /// </summary>
        public bool IsDirty()
        {
            return mApplicationSettings.IsDirty;
        }

        /// <summary>
        /// Nothing to undo here, since edits live only in mApplicationSettings until DoSave copies
        /// them out.
        /// </summary>
        public void DoCancel()
        {
        }
        #endregion

        #region Application settings
        /// <summary>
        /// Holds editable copies of the stored email, password and user id, read from
        /// ApplicationData once at construction, together with the validation patterns and a dirty
        /// flag.
        /// </summary>
        private class ApplicationSettings
        {
            private string mUserEmail;
            private string mUserPassword;
            private int mUserId;
            private Regex mRxEmail;
            private Regex mRxPassword;            
            private bool mIsDirty;

            #region Constructor
            public ApplicationSettings()
            {
                ApplicationData applicationData = TinyIoCContainer.Current.Resolve<ApplicationData>();

                mUserEmail = applicationData.UserEmail;
                mUserPassword = applicationData.UserPassword;
                mUserId = applicationData.UserId;                

                mRxEmail = new Regex(@"^\w+([-+.']\w+)*@\w+([-.]\w+)*\.\w+([-.]\w+)*$", RegexOptions.CultureInvariant | RegexOptions.IgnoreCase);
                // The whole value must be 4 to 15 letters, digits, underscores or hyphens:
                // "pilot_01" passes, while "abc" (3 characters) and "my pass" (contains a space)
                // fail.
                mRxPassword = new Regex(@"^[-_\w]{4,15}$", RegexOptions.CultureInvariant | RegexOptions.IgnoreCase);
                                
                mIsDirty = false;
            }
            #endregion

            #region Properties
            public string UserEmail
            {
                set
                {
                    // Once true, the flag stays true; it only turns on when the new value differs.
                    // Example: setting "a" over "a" leaves it false, setting "b" turns it on, and
                    // setting "a" again keeps it on.
                    mIsDirty = mIsDirty || (mUserEmail != value);
                    mUserEmail = value;
                }

                get
                {
                    return mUserEmail;
                }
            }

            public string UserPassword
            {
                set
                {
                    mIsDirty = mIsDirty || (mUserPassword != value);
                    mUserPassword = value;
                }

                get
                {
                    return mUserPassword;
                }
            }

            public int UserId
            {
                get
                {
                    return mUserId;
                }
            }
            #endregion

            #region Validators
            public bool IsValidEmail
            {
                get
                {
                    return mRxEmail.IsMatch(mUserEmail);
                }
            }

            public bool IsValidPassword
            {
                get
                {
                    return mRxPassword.IsMatch(mUserPassword);
                }
            }
            #endregion

            #region IsDirty
            public bool IsDirty
            {
                get
                {
                    return mIsDirty;
                }
            }
            #endregion
        }
        #endregion

        /// <summary>
        /// Cast to int for NSView.Tag and back in the delegate; adding a field means adding a value
        /// here and a case in both switches in TextFieldDelegate.
        /// </summary>
        public enum TextFieldType
        {
            Email,
            Password,            
        }

        #region TextFieldDelegates
        /// <summary>
        /// One instance serves both fields, tells them apart by Tag, and writes each edit straight
        /// into the controller's ApplicationSettings.
        /// </summary>
        public class TextFieldDelegate : NSTextFieldDelegate
        {
            private LoginViewController mLoginViewController;
            private ApplicationSettings mApplicationSettings;
           
            public TextFieldDelegate(LoginViewController pLoginViewController)
            {
                mLoginViewController = pLoginViewController;
                // Reads the controller's private settings field once, at construction, so if that
                // field is replaced later the change does not reach this delegate.
                mApplicationSettings = mLoginViewController.mApplicationSettings;
            }

            #region NSTextFieldDelegate
            public override void EditingBegan(NSNotification notification)
            {
                
            }

            /// <summary>
            /// Saves again when editing ends; because the setters only mark the settings dirty on a
            /// real change, saving the same text twice has no further effect.
            /// </summary>
            public override void EditingEnded(NSNotification notification)
            {                
                SaveChanges(notification);
            }

            /// <summary>
            /// Runs on each edit: it caps both fields at 255 characters by dropping the last
            /// character when the limit is passed, then saves the result.
            /// </summary>
            public override void Changed(NSNotification notification)
            {
                bool isValidText = true;

                NSTextField textField = (NSTextField)notification.Object;
                string newText = textField.StringValue;
                switch ((TextFieldType)textField.Tag)
                {
                    case TextFieldType.Email:
                        isValidText = newText.Length <= 255;
                        break;
                    case TextFieldType.Password:
                        isValidText = newText.Length <= 255;
                        break;
                }

                // Example: typing a 256th character gives a length of 256, so one character comes
                // off the end, bringing it back to 255 before SaveChanges reads it.
                if (!isValidText)
                {
                    textField.StringValue = textField.StringValue.Remove(textField.StringValue.Length - 1);
                }

                SaveChanges(notification);
            }

            /// <summary>
            /// Shared by Changed and EditingEnded; the notification's Object is the edited field,
            /// and its Tag picks which setting gets written.
            /// </summary>
            private void SaveChanges(NSNotification notification)
            {
                NSTextField textField = (NSTextField)notification.Object;
                // Trims surrounding whitespace before storing, so the stored value can differ from
                // what the field shows, and a field holding only spaces counts as empty in
                // CanSave.
                string newText = textField.StringValue.Trim();
                switch ((TextFieldType)textField.Tag)
                {
                    case TextFieldType.Email:
                        mApplicationSettings.UserEmail = newText;
                        break;
                    case TextFieldType.Password:
                        mApplicationSettings.UserPassword = newText;
                        break;                    
                }
            }
            #endregion
        }
        #endregion        
    
        [Outlet]
        NSTextField mEmailText { get; set; }
        
        [Outlet]
        NSSecureTextField mPasswordText { get; set; }
        
        [Outlet]
        NSTextField mWelcomeTextLabel { get; set; }
        
        [Outlet]
        NSButton mToDallatixWebSite { get; set; }

        /// <summary>
        /// Disposes each connected outlet and clears it, skipping any that is already null, so a
        /// second call does nothing.
        /// </summary>
        private void ReleaseDesignerOutlets()
        {
            if (mEmailText != null)
            {
                mEmailText.Dispose();
                mEmailText = null;
            }
            if (mPasswordText != null)
            {
                mPasswordText.Dispose();
                mPasswordText = null;
            }
            if (mWelcomeTextLabel != null)
            {
                mWelcomeTextLabel.Dispose();
                mWelcomeTextLabel = null;
            }
            if (mToDallatixWebSite != null)
            {
                mToDallatixWebSite.Dispose();
                mToDallatixWebSite = null;
            }
        }
    }
}
