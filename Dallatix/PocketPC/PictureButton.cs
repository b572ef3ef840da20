using System.Windows.Forms;

namespace Dallatix
{
	/// <summary>
	/// A flat button that shows only its BackgroundImage, stretched to its size.
	/// </summary>
	public class PictureButton : Control
	{
		public PictureButton()
		{
			BackgroundImageLayout = ImageLayout.Stretch;
			SetStyle(ControlStyles.Selectable, false);
		}
	}
}
