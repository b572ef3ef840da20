/*
 * Builds a GDI+ Region from an image by reading its pixels as 32-bit ARGB and adding a 1×1
 * rectangle for each pixel whose alpha counts as visible. An image that is not already a Bitmap is
 * first copied into a new Bitmap. Pixels are read through an unsafe pointer over locked bits, so
 * the project must allow unsafe code.
 */
namespace DallaTix.App_Code
{
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Drawing.Imaging;

    /// <summary>
    /// 图片定义工具类
    /// </summary>
    class PictureUtility
    {

        /// <summary>
        /// 得到Region
        /// </summary>
        /// <param name="Picture">图片</param>
        /// <returns>如果为空,则返回默认的Region</returns>
        public static Region GetRegion(Image Picture)
        {
            // A null image yields null rather than a Region.
            if (null == Picture) return null;
            GraphicsPath path = new GraphicsPath(FillMode.Alternate);
            Bitmap bmp = null;
            if (typeof (Bitmap) == Picture.GetType())
            {
                bmp = (Bitmap) Picture;
            }
            else
            {
                bmp = new Bitmap(Picture);
            }

            GraphicsPath path2 = new GraphicsPath();

            int m_Width = bmp.Width;
            int m_Height = bmp.Height;

            BitmapData bmpData = null;
            try
            {
                // Locking as Format32bppArgb means each row is exactly Width × 4 bytes, so the
                // pointer can step one uint per pixel across rows with no stride padding.
                bmpData = bmp.LockBits(new Rectangle(0, 0, m_Width, m_Height),
                                       ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
                unsafe
                {
                    uint* bmpPtr = (uint*) bmpData.Scan0;
                    for (int i = 0; i < m_Height; i++)
                    {
                        for (int j = 0; j < m_Width; j++)
                        {
                            // The mask keeps the top four bits of the alpha byte, so only alpha of
                            // 16 or more counts as visible: 0x10FFFFFF is added, 0x0FFFFFFF is
                            // not.
                            if ((*bmpPtr & 0xf0000000) != 0)
                            {
                                path2.AddRectangle(new Rectangle(j, i, 1, 1));
                            }
                            bmpPtr++;
                        }
                    }
                }
                bmp.UnlockBits(bmpData);
                bmpData = null;
            }
            catch
            {
                // An exception during the scan is swallowed after unlocking, and the rectangles
                // added so far still become the returned region.
                if (null != bmpData)
                {
                    bmp.UnlockBits(bmpData);
                    bmpData = null;
                }
            }

            var result = new Region(path2);
            path2.Dispose();
            path2 = null;

            return result;

        }
    }
}
