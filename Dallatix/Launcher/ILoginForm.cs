namespace DallaTix
{
    /// <summary>
    /// What Main reports to the login form: the sign-in result, a log-out and a newer version.
    /// </summary>
    public interface ILoginForm
    {
        void ShowSucceed(string message);

        void ShowError(string message);

        void ResetLog();

        void SetUpdate(string version, bool forced, string text);
    }
}
