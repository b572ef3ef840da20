/*
 * Names three kinds of time span, numbered 1 to 3, so none is zero.
 */
using System.Windows.Forms;

namespace Dallatix.CustomDataTypes {
    public enum timeSpanType {
        Flight = 1,
        Duty = 2,
        Block = 3
    }

}
