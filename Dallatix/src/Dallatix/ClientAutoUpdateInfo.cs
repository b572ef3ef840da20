/*
 * Plain settings holder for the update mode, HTTP URL, FTP address, path and credentials, and
 * update XML name; AutoUpdate.ToFile serializes it.
 */
namespace DallaTix
{
   public  class ClientAutoUpdateInfo
    {
       public string UpdateMode { get; set; }

       public string  HttpAutoUpdateUrl { get; set; }

       public string UpdateFTPIP { get; set; }

       public string UpdatePath { get; set; }

       public string UpdateXmlName { get; set; }

       public string FtpUserName { get; set; }

       public string FtpUserPwd { get; set; }
    }
}
