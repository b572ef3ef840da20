/*
 * NSCell subclass that holds its text-field view controller and always reports a fixed cell size
 * of 400 by 50.
 */
using System.Drawing;
using MonoMac.Foundation;
using MonoMac.AppKit;

namespace Dallatix
{
	public class TextFieldCell : NSCell
	{
		private TextFieldViewController mTextFieldViewController;
		
		public TextFieldCell (TextFieldViewController pTextFieldViewController)
		{
			mTextFieldViewController = pTextFieldViewController;
		}
		
		public override SizeF CellSize
		{
			get
			{
				return new SizeF(400 , 50);
			}
		}
	}
}
