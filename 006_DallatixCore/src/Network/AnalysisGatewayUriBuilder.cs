/*
 * Builds an absolute URL for the analysis gateway page. The constructor writes the base address
 * with the user authentication token from ApplicationData and the current tick count, and each
 * AddParameter call then appends one escaped value, in call order.
 */
using System;
using System.Text;

namespace Dallatix.Core.Network
{
    public class AnalysisGatewayUriBuilder
    {
        private System.Text.StringBuilder mStringBuilder;

        public AnalysisGatewayUriBuilder()
        {
            ApplicationData lAppData = TinyIoC.TinyIoCContainer.Current.Resolve<ApplicationData>();
            this.mStringBuilder = new StringBuilder();
            this.mStringBuilder.AppendFormat("{0}AnalysisGateway.aspx?uat={1}&r={2}",
                "https://www.flight-analysis.example/",
                lAppData.UserAuthenticationToken,
                DateTime.Now.Ticks.ToString());
        }

        public void AddParameter(string pName, string pValue)
        {
            // Only the value is escaped; the name is appended as given, so it must already be
            // valid in a query string.
            this.mStringBuilder.AppendFormat("&{0}={1}", pName, Uri.EscapeDataString(pValue));
        }

        public string GetUrlString()
        {
            return this.mStringBuilder.ToString();
        }

        public Uri GetUri()
        {
            return new Uri(this.GetUrlString(), UriKind.Absolute);
        }
    }
}
