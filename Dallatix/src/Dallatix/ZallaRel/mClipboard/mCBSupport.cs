/*
 * Adds cut, copy, paste and select-all shortcuts to a text box. It acts on key release while Ctrl
 * is held, and works against the process-wide text in mClipboardLocal rather than the system
 * clipboard.
 */
using Microsoft.VisualBasic;
using System.Windows.Forms;

namespace Dallatix.ZallaRel.mClipboard
{
    public class mCBSupport
    {
        private TextBoxBase tb;
        public mCBSupport(TextBoxBase obj)
        {
            tb = obj;
            // Subscribing in the constructor means shortcuts work from creation on, with one
            // instance for each text box.
            tb.KeyUp += new KeyEventHandler(onkeyup);
        }

        public void onkeyup(object sender, KeyEventArgs e)
        {
            string t;

            if (e.Control == true)
            {
                switch (e.KeyCode)
                {
                    case Keys.X:
                        // cut
                        mClipboardLocal.SetClipboardText(tb.SelectedText);
                        // Clearing the selection after storing it removes the cut text.
                        tb.SelectedText = "";
                        break;
                    case Keys.C:
                    // Ctrl+Insert is treated the same as Ctrl+C.
                    case Keys.Insert:
                        // copy
                        mClipboardLocal.SetClipboardText(tb.SelectedText);
                        break;
                    case Keys.V:
                        // paste
                        if (mClipboardLocal.IsClipboardTextAvailable() == true)
                        {
                            t = mClipboardLocal.GetClipboardText();
                            // Pasting empty stored text leaves the box unchanged.
                            if (t != null && t != "")
                            {
                                if (tb.SelectedText != null && tb.SelectedText != "")
                                {
                                    tb.SelectedText = t;
                                }
                                else
                                {
                                    // Reassigning Text moves the caret, so the position is saved
                                    // first; for example "abc" with the caret at 1 and "XY" stored
                                    // becomes "aXYbc" with the caret at 3.
                                    int pos = tb.SelectionStart;
                                    tb.Text = tb.Text.Insert(pos, t);
                                    tb.SelectionStart = pos + t.Length;
                                }
                            }
                        }
                        break;
                    case Keys.A:
                        // select all
                        tb.SelectAll();
                        break;
                }
            }
        }
    }
}
