using System.Net.Sockets;
using System.Web;
using ReportEngine;
using ReportEngine.Report;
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
        Text = 0,
        Html = 1
    }
}
