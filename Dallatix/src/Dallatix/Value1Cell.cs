/*
 * NSCell subclass reporting a fixed 400 by 50 cell size and holding the controller given to its
 * constructor, which is null when built without one.
 */
using MonoMac.AppKit;
using MonoMac.Foundation;
using System.Drawing;

namespace Dallatix {
    public class Value1Cell : NSCell {
        private Value1ViewController mValue1ViewController;

        public Value1Cell() {}

        public Value1Cell(Value1ViewController pValue1ViewController) {
            mValue1ViewController = pValue1ViewController;
        }

        public override SizeF CellSize {
            get { return new SizeF(400, 50); }
        }
    }
}
