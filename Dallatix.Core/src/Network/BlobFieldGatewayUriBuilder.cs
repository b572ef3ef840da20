using System;
using System.Text;
using System.Security.Cryptography;

namespace Dallatix.Core.Network
{
	/// <summary>
	/// A utility class for building BlobFieldGateway URLs
	/// </summary>
	public class BlobFieldGatewayUriBuilder
	{
		private readonly StringBuilder mStringBuilder;

		/// <summary>
		/// Constructor
		/// </summary>
		public BlobFieldGatewayUriBuilder()
		{
			// The token and a tick-based value are fixed here, so each builder instance yields one
			// URL; create a new builder per request.
			var vApplicationData = TinyIoC.TinyIoCContainer.Current.Resolve<ApplicationData>();

			mStringBuilder = new StringBuilder();
			// The r value changes on every construction, which keeps otherwise identical gateway
			// URLs distinct.
			mStringBuilder.AppendFormat("{0}BlobFieldGateway.aspx?uat={1}&r={2}",
				"https://www.logbookweb.example/",
				vApplicationData.UserAuthenticationToken,
				DateTime.Now.Ticks.ToString());

		}

		/// <summary>
		/// Adds a parameter to the URL/query string
		/// </summary>
		/// <param name="pName">Parameter Name (should match those on the gateway)</param>
		/// <param name="pValue">Parameter Value</param>
		public void AddParameter(string pName, string pValue)
		{
			// Only the value is escaped; the name goes in verbatim, so names must already be
			// URL-safe. Parameters append in call order.
			mStringBuilder.AppendFormat("&{0}={1}",
				pName,
				Uri.EscapeDataString(pValue));
		}
		/// <summary>
		/// Gets the built URL/query string (encoded for use in a URI object)
		/// </summary>
		/// <returns><see cref="string"/> URI encoded (see: <see cref="Uri.EscapeDataString(string)"/> should be used when composing a <see cref="Uri"/> object)</returns>
		public string GetUrlString()
		{
			return this.mStringBuilder.ToString();
		}
		/// <summary>
		/// Gets a <see cref="Uri"/> object representing the built URL/query string
		/// </summary>
		/// <returns><see cref="Uri"/></returns>
		public Uri GetUri()
		{
			// Throws UriFormatException if the built string is not a valid absolute URI.
			return new Uri(GetUrlString(), UriKind.Absolute);
		}

	}
}
