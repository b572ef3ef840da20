using System;
using System.Text;

using TinyIoC;

namespace Dallatix.Core.Network
{
    /// <summary>
    /// This class provides support for generating a URI for invoking the <see cref="UserFileGateway"/> Web Page.  This
    /// Web Page requires various inputs and allows callers to supply those inputs so as to retrieve certain
    /// file content.
    /// </summary>
    public class UserFileGatewayUriBuilder
    {
        #region	Private Members - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -
        private StringBuilder	mStringBuilder;

        #endregion	Private Members - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - 

        #region	Constructions - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -

        /// <summary>
        /// Initialize this instance.
        /// </summary>
        public UserFileGatewayUriBuilder()
        {
            ApplicationData lAppData	= TinyIoCContainer.Current.Resolve< ApplicationData >();
            
            mStringBuilder	= new StringBuilder();
            // The ticks value changes the URL on each build; the base URL ends in a slash so the
            // page name is appended directly. The token goes in unescaped.
            mStringBuilder.AppendFormat( "{0}UserFileGateway.aspx?uat={1}&r={2}", "https://www.flightlogbook.example/", lAppData.UserAuthenticationToken, DateTime.Now.Ticks.ToString() );
        }

        #endregion	Constructions - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -

        #region	Public - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -

        /// <summary>
        /// Add an argument to the <see cref="UserFileGateway"/> Web Page's call.
        /// </summary>
        /// <param name="pName"></param>
        /// <param name="pValue"></param>
        public void AddParameter( string pName, string pValue )
        {
            // Only the value is escaped; the name is inserted as given. A null value makes
            // EscapeDataString throw.
            mStringBuilder.AppendFormat( "&{0}={1}", pName, Uri.EscapeDataString( pValue ) );
        }

        public string GetUrlString()
        {
            return	mStringBuilder.ToString();
        }

        public Uri GetUri()
        {
            // Throws UriFormatException if the assembled string is not a valid absolute URI.
            return	new Uri( GetUrlString(), UriKind.Absolute );
        }

        #endregion	Public - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - 

    }
}
