using System.Drawing;
using System.IO;

namespace Dallatix.Core
{
    /// <summary>
    /// Image facts the HTML list generators need to size thumbnails.
    /// </summary>
    public static class HtmlImageHelper
    {
        /// <summary>
        /// Pixel size of the image file at pPath; throws when the file is missing or not an image.
        /// </summary>
        public static Size GetDimensions(string pPath)
        {
            using (var stream = File.OpenRead(pPath))
            using (var image = Image.FromStream(stream, false, false))
            {
                return image.Size;
            }
        }
    }
}
