/*
 * Provides HTTP helpers built on HttpWebRequest that return null or false instead of throwing.
 * Post sends form-encoded data with a fixed Basic Authorization header, or a GET when data is
 * null, and decodes the body using the response's Content-Encoding value as the encoding name.
 * PostJson and DownloadFile read the whole body in 65000-byte chunks. PostJson then picks the text
 * encoding by searching the body for a charset declaration, while DownloadFile writes the bytes to
 * disk.
 */
using System;
using System.IO;
using System.Web;
using System.Text;
using System.Windows.Forms;
using System.Net;
using System.Threading;
using DallaTix.Log;

namespace DallaTix
{
	public class iDownload
	{
		//请求Post
		public string Post(string requesturl, string requestdata)
		{
            return reqDownload(requesturl, requestdata);
		}

		//请求JSON
		public string PostJson(string requesturl, string requestdata)
		{
			return reqDownloadJson(requesturl,requestdata);
		}

		//获取页面的编码
		private string getEncoding(byte[] buffer)
		{
			//匹配<meta http-equiv="Content-Type"content="text/html;charset=gb2312">中的gb2312

			string text = Encoding.GetEncoding("gb2312").GetString(buffer);

			// Searches the body decoded as gb2312, then as UTF-8, for "charset=" and reads up to a
			// space, '>' or ';', stripping quotes and slashes; e.g. charset=gb2312"> yields
			// "gb2312". The names "utf8" and "" map to utf-8, and so does no match.
			string bret = "utf-8";

			int n = text.ToLower().IndexOf("charset=");

			if (n == -1)
			{
				text = Encoding.UTF8.GetString(buffer);

				n = text.ToLower().IndexOf("charset=");
			}

			if (n > -1)
			{
				int n1 = n + 8;
				while (true)
				{
					if (text[n1] == ' ' || text[n1] == '>' || text[n1] == ';')
						break;
					n1++;
				}

				bret = text.Substring(n + 8, n1 - n - 8).ToLower().Replace("\"","").Replace("'","").Replace("\\","").Replace("/","");

				if (bret.ToLower() == "utf8")
				{
					bret = "utf-8";
				}
				else if (bret == "")
				{
					bret = "utf-8";
				}
			}

			return bret;
		}

        //HTTP请求
		private string reqDownload(string requesturl, string requestdata)
		{
			// Returns null after logging on any request or read error.
			string web_html = null;

			try
			{
				
				HttpWebRequest request = (HttpWebRequest)WebRequest.Create(requesturl);

				request.UserAgent = "Mozilla/4.0 (compatible; MSIE 6.0; Windows NT 5.0; .NET CLR 1.1.4322)";

				// Every request made through Post carries this fixed Basic Authorization header.
				string EncodedParam = "Basic " + Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes("API_USER:API_PASSWORD"));

                request.Headers.Add(HttpRequestHeader.Authorization, EncodedParam);


				if (requestdata != null)
				{
					request.Method = "POST";
					request.ContentType = "application/x-www-form-urlencoded";

					// ASCII encoding replaces any non-ASCII character with '?'.
					byte[] data = Encoding.ASCII.GetBytes(requestdata);

					request.ContentLength = data.Length;

					Stream xx = request.GetRequestStream();

					xx.Write(data, 0, data.Length);
					xx.Close();
				}

				HttpWebResponse responese = (HttpWebResponse)request.GetResponse();

				// The Content-Encoding header value is used as the encoding name; an empty or
				// missing value means UTF-8.
				string charset = responese.ContentEncoding;

				Stream rp = responese.GetResponseStream();

				if (charset == "" || charset == null)
				{
					charset = "utf-8";
				}

				StreamReader reader = new StreamReader(rp, Encoding.GetEncoding(charset));

				web_html = reader.ReadToEnd();

				responese.Close();
				
				reader.Close();
			}
			catch (Exception ex)
			{
				DallaTix.Log.LogUtility.LogError(ex.Message, null);
			}

			return web_html;
		}

        //获取Json数据
		private string reqDownloadJson(string requesturl, string requestdata)
		{
			// Posts JSON, or sends a GET when requestdata is null; any error returns null without
			// logging.
			try
			{
				HttpWebRequest request = (HttpWebRequest)WebRequest.Create(requesturl);

				request.UserAgent = "Mozilla/4.0 (compatible; MSIE 6.0; Windows NT 5.0; .NET CLR 1.1.4322)";

				if (requestdata != null)
				{
					request.Method = "POST";
					request.ContentType = "application/json";

					byte[] data = Encoding.ASCII.GetBytes(requestdata);

					request.ContentLength = data.Length;

					Stream xx = request.GetRequestStream();

					xx.Write(data, 0, data.Length);
					xx.Close();
				}

				// A fresh container is created per request, so cookies are not carried between
				// calls.
				request.CookieContainer = new CookieContainer();
				
				HttpWebResponse responese = (HttpWebResponse)request.GetResponse();

				string charset = responese.ContentEncoding;

				Stream rp = responese.GetResponseStream();

				BinaryReader reader = new BinaryReader(rp);
				
				int srcLen = 0;
				
				byte[] src = null;
				byte[] dest = null;

				// ReadBytes returns a shorter array only at the end of the stream, so the loop
				// appends full chunks and the block after it appends the last partial one; e.g.
				// 130500 bytes gives two 65000-byte chunks, then 500.
				byte[] buffer = reader.ReadBytes(65000);

				if (buffer != null)
				{
					while (buffer.Length == 65000)
					{
						if (src == null)
						{
							dest = new byte[65000];

							srcLen = 0;
						}
						else
						{
							dest = new byte[src.Length + 65000];

							Array.Copy(src, dest, src.Length);

							srcLen = src.Length;
						}

						Array.Copy(buffer, 0, dest, srcLen, 65000);

						src = null;
						src = new byte[dest.Length];

						Array.Copy(dest, src, dest.Length);

						dest = null;

						buffer = reader.ReadBytes(65000);

						if (buffer == null)
						{
							break;
						}
					}
				}

				if (buffer != null)
				{
					if (src == null)
					{
						dest = new byte[buffer.Length];

						srcLen = 0;
					}
					else
					{
						dest = new byte[src.Length + buffer.Length];

						Array.Copy(src, dest, src.Length);

						srcLen = src.Length;
					}

					Array.Copy(buffer, 0, dest, srcLen, buffer.Length);

					src = null;
					src = new byte[dest.Length];

					Array.Copy(dest, src, dest.Length);

					dest = null;
				}

				responese.Close();
				
				reader.Close();
				
				if (src == null)
				{
					return null;
				}

				string text = null;
				
				// Without a Content-Encoding value the charset is found in the body by
				// getEncoding.
				if (charset == "" || charset == null)
				{
					charset = getEncoding(src);
				}

				text = Encoding.GetEncoding(charset).GetString(src);

				return text;
			}
			catch (Exception)
			{
				return null;
			}
		}

        //下载文件
		public bool DownloadFile(string fileurl, string filename)
		{
			// Downloads fileurl with no Authorization header and returns false on any error.
			try
			{
				HttpWebRequest request = (HttpWebRequest)WebRequest.Create(fileurl);

				request.UserAgent = "Mozilla/4.0 (compatible; MSIE 6.0; Windows NT 5.0; .NET CLR 1.1.4322)";
                request.Timeout = 60 * 1000; // 60 seconds

				HttpWebResponse responese = (HttpWebResponse)request.GetResponse();

				Stream rp = responese.GetResponseStream();

				BinaryReader reader = new BinaryReader(rp);
				
				int srcLen = 0;
				
				byte[] src = null;
				byte[] dest = null;

				byte[] buffer = reader.ReadBytes(65000);

				if (buffer != null)
				{
					// Uses the same chunked read as reqDownloadJson.
					while (buffer.Length == 65000)
					{
						if (src == null)
						{
							dest = new byte[65000];

							srcLen = 0;
						}
						else
						{
							dest = new byte[src.Length + 65000];

							Array.Copy(src, dest, src.Length);

							srcLen = src.Length;
						}

						Array.Copy(buffer, 0, dest, srcLen, 65000);

						src = null;
						src = new byte[dest.Length];

						Array.Copy(dest, src, dest.Length);

						dest = null;

						buffer = reader.ReadBytes(65000);

						if (buffer == null)
						{
							break;
						}
					}
				}

				if (buffer != null)
				{
					if (src == null)
					{
						dest = new byte[buffer.Length];

						srcLen = 0;
					}
					else
					{
						dest = new byte[src.Length + buffer.Length];

						Array.Copy(src, dest, src.Length);

						srcLen = src.Length;
					}

					Array.Copy(buffer, 0, dest, srcLen, buffer.Length);

					src = null;
					src = new byte[dest.Length];

					Array.Copy(dest, src, dest.Length);

					dest = null;
				}
				
				responese.Close();
				
				reader.Close();

				if (src == null)
				{
					return false;
				}
				
				// Overwrites any existing file; true is returned only after the write.
				File.WriteAllBytes(filename, src);

				return true;
			}
			catch
			{
				return false;
			}
		}
	}
}
