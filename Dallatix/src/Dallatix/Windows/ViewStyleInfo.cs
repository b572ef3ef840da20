namespace Dallatix.Classes
{
	/// <summary>
	/// The size and window style a full-window view gives the form (BaseWebForm.SetFormAppearance).
	/// </summary>
	public class ViewStyleInfo
	{
		public ViewStyleInfo(int pWidth, int pHeight, WebFormStyle pViewStyle)
		{
			Width = pWidth;
			Height = pHeight;
			ViewStyle = pViewStyle;
		}

		public int Width { get; }
		public int Height { get; }
		public WebFormStyle ViewStyle { get; }

		/// <summary>
		/// Views with no style of their own: the main window size, leaving the border as it is.
		/// </summary>
		public static ViewStyleInfo GenericViewStyle => new ViewStyleInfo(BaseWebForm.MainScreenWidth, BaseWebForm.MainScreenHeight, WebFormStyle.Sizeable);
	}
}
