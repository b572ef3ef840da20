/*
 * Extends HttpClient to stream a URI's response body into a local file, deleting an existing file
 * first when rewrite is true.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace Dallatix.Core
{
  public static class HttpClientExtensions
  {
    public static async Task DownloadFileTaskAsync(this HttpClient client, Uri uri, string FileName, bool rewrite = true)
    {
      if (rewrite == true  &&  File.Exists(FileName))
      {
        File.Delete(FileName);
      }

      using (var s = await client.GetStreamAsync(uri))
      {
        // CreateNew throws IOException if the file exists, so with rewrite false an existing file
        // makes the call fail.
        using (var fs = new FileStream(FileName, FileMode.CreateNew))
        {
          await s.CopyToAsync(fs);
        }
      }
    }
  }
}
