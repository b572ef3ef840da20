/*
 * Line dash patterns: Solid is the zero default, and Custom comes last.
 */
namespace Dallatix.Core.Reports.HtmlRenderer.Adapters.Entities
{
    public enum RDashStyle
    {
        Solid = 0,
        Dash = 1,
        Dot = 2,
        DashDot = 3,
        DashDotDot = 4,
        Custom = 5
    }
}
