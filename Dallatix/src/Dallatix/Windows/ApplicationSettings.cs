using System.Text.RegularExpressions;
using Dallatix.Core;
using TinyIoC;

namespace Dallatix.Classes
{
	/// <summary>
	/// A local copy of the login values with validation and change tracking. It is created from
	/// ApplicationData and only written back by the view's DoSave.
	/// </summary>
	public class ApplicationSettings
	{
		private string mUserEmail;
		private string mUserPassword;
		private readonly Regex mRxEmail = new Regex(@"^\w+([-+.']\w+)*@\w+([-.]\w+)*\.\w+([-.]\w+)*$", RegexOptions.CultureInvariant | RegexOptions.IgnoreCase);
		// 4 to 15 letters, digits, underscores or hyphens.
		private readonly Regex mRxPassword = new Regex(@"^[-_\w]{4,15}$", RegexOptions.CultureInvariant | RegexOptions.IgnoreCase);

		public ApplicationSettings()
		{
			ApplicationData applicationData = TinyIoCContainer.Current.Resolve<ApplicationData>();
			mUserEmail = applicationData.UserEmail;
			mUserPassword = applicationData.UserPassword;
		}

		public string UserEmail
		{
			get { return mUserEmail; }
			set
			{
				// Once set, dirty stays true even if the value is changed back.
				IsDirty = IsDirty || (mUserEmail != value);
				mUserEmail = value;
			}
		}

		public string UserPassword
		{
			get { return mUserPassword; }
			set
			{
				IsDirty = IsDirty || (mUserPassword != value);
				mUserPassword = value;
			}
		}

		public bool IsValidEmail => mRxEmail.IsMatch(mUserEmail);

		public bool IsValidPassword => mRxPassword.IsMatch(mUserPassword);

		public bool IsDirty { get; private set; }
	}
}
