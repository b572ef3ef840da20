/*
 * Font style flags that combine with bitwise OR; for example, Bold | Italic is 3, and Regular (0)
 * means none are set.
 */
using System;



namespace Dallatix.Core.Reports.HtmlRenderer.Adapters.Entities
{
    [Flags]
    public enum RFontStyle
    {
        Regular = 0,
        Bold = 1,
        Italic = 2,
        Underline = 4,
        Strikeout = 8
    }
}
