/*
 * NSCell subclass that reports a fixed 400 by 135 cell size and keeps the controller passed to its
 * constructor, which stays null when built without one.
 */
using MonoMac.AppKit;
using MonoMac.Foundation;
using System.Drawing;

namespace Dallatix {
    public class MultiLineCell : NSCell {
        private MultiLineViewController mMultiLineViewController;

        public MultiLineCell() {}

        public MultiLineCell(MultiLineViewController pMultiLineViewController) {
            mMultiLineViewController = pMultiLineViewController;
        }

        public override SizeF CellSize {
            get { return new SizeF(400, 135); }
        }
    }
}
