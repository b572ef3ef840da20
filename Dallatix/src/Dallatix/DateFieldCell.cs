/*
 * Reports a cell size equal to the current bounds of the view owned by the DateFieldViewController
 * passed in.
 */
using System.Drawing;
using MonoMac.AppKit;

namespace Dallatix
{
    public class DateFieldCell : NSCell
    {
        private DateFieldViewController mDateFieldViewController;

        public DateFieldCell()
        {
        }

        public DateFieldCell(DateFieldViewController pDateFieldViewController)
        {
            mDateFieldViewController = pDateFieldViewController;
        }

        public override SizeF CellSize
        {
            get
            {
                // The size is read on each request, so frame changes made by the controller show
                // up here.
                var height = mDateFieldViewController.View.Bounds.Height;
                var width = mDateFieldViewController.View.Bounds.Width;
                return new SizeF(width, height);
            }
        }
    }
}
