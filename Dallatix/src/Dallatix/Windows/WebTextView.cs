namespace Dallatix
{
	/// <summary>
	/// Base of the views that only show a text in the page (HelpView).
	/// </summary>
	internal abstract class WebTextView : BaseWebView
	{
		protected WebTextView(BaseWebForm webForm, bool pIsModal) : base(webForm, pIsModal) { }
	}
}
