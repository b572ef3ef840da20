using System.Net.Sockets;
using System.Web;
using ReportEngine;
using Vici.CoolStorage;
using Adapters = Dallatix.Core.Reports.HtmlRenderer.Adapters;
using Entities = Dallatix.Core.Reports.HtmlRenderer.Adapters.Entities;
using System.Drawing.Imaging;
using Vici.Core;
using System.Drawing.Drawing2D;


namespace Dallatix.Core.Reports
{
    /// <summary>
    /// Output format of a rendered report.
    /// </summary>
    public enum RenderFormatVariant
    {
        PlainText = 0,
        Html = 1,
        /// <summary>
        /// HTML for the HTML-to-PDF generator (XfiniumWrap.PdfGenerator): the same value as Html.
        /// </summary>
        PDF = Html
    }
}
