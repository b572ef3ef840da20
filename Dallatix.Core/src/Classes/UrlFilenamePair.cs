/*
 * Pairs a URL with a file name, both stored unchanged and read-only.
 */
namespace Dallatix.Core.Classes
{
    public class UrlFilenamePair
    {

        public readonly string Url;
        public readonly string Filename;

        public UrlFilenamePair(string pUrl, string pFile)
        {
            Url = pUrl;
            Filename = pFile;
        }
    }
}
