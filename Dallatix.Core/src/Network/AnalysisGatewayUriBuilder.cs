/*
 * Builds a gateway request URL in one growing string: the constructor writes the base address with
 * the resolved user token and a tick count, each AddParameter call appends a pair, and
 * GetUrlString or GetUri read the result.
 */
using System;
using System.Text;

namespace Dallatix.Core.Network
{
	/// <summary>
	/// This class can build URIs targeting the AnalysisGateway.aspx API
	/// on the web server.
	/// </summary>
	public class AnalysisGatewayUriBuilder
	{
		private StringBuilder mStringBuilder;

		public AnalysisGatewayUriBuilder()
		{
			var applicationData = TinyIoC.TinyIoCContainer.Current.Resolve<ApplicationData>();

			mStringBuilder = new StringBuilder();
			mStringBuilder.AppendFormat(
				@"{0}AnalysisGateway.aspx?uat={1}&r={2}",
				"https://www.labweb.example/",
				applicationData.UserAuthenticationToken,
				DateTime.Now.Ticks.ToString()
				);
		}

		public void AddParameter(string pName, string pValue)
		{
			// Only the value is percent-escaped; the name is appended as given, so it must already
			// be URL-safe.
			mStringBuilder.AppendFormat(
				@"&{0}={1}",
				pName,
				Uri.EscapeDataString(pValue)
				);
		}

		public string GetUrlString()
		{
			return mStringBuilder.ToString();
		}

		public Uri GetUri()
		{
			return new Uri(GetUrlString(), UriKind.Absolute);
		}
	}
}
