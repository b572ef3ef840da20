/*
 * Wraps the progress dialog page as a web view with no behaviour of its own.
 */
namespace Dallatix
{
    public class ProgressDialog : BaseWebView
    {
        public override string Url
        {
            get
            {
                return AssetHelper.ProgressDialogUrl;
            }
        }

        public override string Path
        {
            get
            {
                return AssetHelper.ProgressDialogPath;
            }
        }

        public ProgressDialog(BaseWebForm webForm, bool pIsModal)
            : base(webForm, pIsModal)
        {
        }

        /// <summary>
        /// Empty load callback, so the dialog shows only what its page renders.
        /// </summary>
        public void ProgressDialog_Loaded()
        {
        }
    }
}
