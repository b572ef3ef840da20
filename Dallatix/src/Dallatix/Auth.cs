/*
 * Builds the form-encoded request bodies sent to the login server, one for registration and one
 * for login verification. Both DES-encrypt the ComputerInfo.Info text under an 8-character key
 * that GetKey cuts from the code or uid using the current second. The code or uid and the
 * timestamp are sent in plain text beside the cipher. GetAuthString also fills key1 and key2 with
 * fresh values, which the caller reads right after the call.
 */
using System;
using System.Text;
using System.Web;
using DallaTix.Log;

namespace DallaTix
{
	public class Auth
	{
		//登录URL
		private const string serverpath = "http://auth.example/auth.aspx";
		
		
		/// <summary>
		/// Replaced with 8 hex characters from a new GUID on every GetAuthString call, and sent
		/// inside the encrypted content.
		/// </summary>
		public string key1;				//secret key 1
		public string key2;				//secret key 2

        public string GetRegisterString(string code)
        {
            DateTime date = DateTime.Now;
            string key = GetKey(code, date);

            CryptoHelper helper = new CryptoHelper();

            string content = ComputerInfo.Info;

            content = helper.EncryptDes(content, Encoding.ASCII.GetBytes(key), Encoding.ASCII.GetBytes(key));

            // Here the encrypted content goes into the body without URL encoding, unlike in
            // GetAuthString.
            content = String.Format("platform_flag=pc&action=reg&code={0}&timestamp={1}&content={2}", code, date.ToString("yyyy-MM-dd-hh:mm:ss"), content);

            return content;
            
        }

		public string GetAuthString(string uid, string pwd, string email)
		{
			string reqString = string.Empty;

			try
			{
				DateTime timestamp = DateTime.Now;

				string key = GetKey(uid, timestamp);

				string content = ComputerInfo.Info;
				
				key1 = Guid.NewGuid().ToString().Replace("-", "").Substring(0, 8);
				key2 = Guid.NewGuid().ToString().Replace("-", "").Substring(0, 8);

				// Adds the credentials and both keys as JSON fields by replacing the closing
				// brace, so every "}" in the info text receives them.
				content = content.Replace("}", String.Format(",\"uid\":\"{0}\",\"pwd\":\"{1}\",\"key1\":\"{2}\",\"key2\":\"{3}\",\"email\":\"{4}\"}}", uid, pwd, key1, key2, email));


				CryptoHelper helper = new CryptoHelper();

				reqString = helper.EncryptDes(content, Encoding.ASCII.GetBytes(key), Encoding.ASCII.GetBytes(key));

				reqString = String.Format("platform_flag=pc&action=ver&uid={0}&timestamp={1}&content={2}", uid, timestamp.ToString("yyyy-MM-dd-hh:mm:ss"), HttpUtility.UrlEncode(reqString));
			}
			catch(Exception ex)
			{
				// On failure the error is logged and an empty string is returned.
				DallaTix.Log.LogUtility.LogError(ex.Message, null);
			}

			return reqString;
		}

		/// <summary>
		/// Takes the last digit of the seconds (0-9) as an offset into the code repeated 20 times
		/// and returns 8 characters; e.g. code "abc" at second 37 gives offset 7 and "bcabcabc". An
		/// empty code makes Substring throw.
		/// </summary>
		private string GetKey(string code, DateTime time)
		{
			string strsecond = time.Second.ToString();

			int index = Convert.ToInt32(strsecond.Substring(strsecond.Length - 1, 1));
			
			code = RepeatString(code, 20);
			return code.Substring(index, 8);
		}
		
		private string RepeatString(string source, int count)
		{


			return new StringBuilder().Insert(0, source, count).ToString();

		}
	}
}
