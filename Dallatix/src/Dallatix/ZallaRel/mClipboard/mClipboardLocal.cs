/*
 * Holds clipboard text in one static field shared across the process, so copy and paste stay
 * within this application.
 */
using Microsoft.VisualBasic;

namespace Dallatix.ZallaRel.mClipboard
{
    public class mClipboardLocal
    {
        private static string clipboard = "";
        public static void SetClipboardText(string text)
        {
            clipboard = text;
        }
        public static string GetClipboardText()
        {
            return clipboard;
        }
        public static bool IsClipboardTextAvailable()
        {
            return clipboard != null && clipboard != "";
        }
    }
}
