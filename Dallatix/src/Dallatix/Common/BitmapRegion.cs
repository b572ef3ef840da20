/*
 * Shapes a Form or a Button to a bitmap. The control is resized to the bitmap and given it as
 * background, then clipped to a region covering every pixel whose color differs from the top-left
 * pixel. The top-left color therefore acts as the transparent key, and a bitmap of a single color
 * yields an empty region. Each horizontal run of non-key pixels becomes one rectangle, and the
 * scan uses GetPixel, so its cost grows with the pixel count.
 */
namespace DallaTix.Common
{
    using System.Windows.Forms;
    using System.Drawing.Drawing2D;
    using System.Drawing;

    /// <summary>
    /// BitmapRegion 。,定义各种 GUI 控件通过蒙板创建复杂内形状的程序片段类。
    /// </summary>
    public class BitmapRegion
    {
        public BitmapRegion() { }

        /// <summary>
        /// 通过一个透过蒙板创建的复杂形状的Bitmap设计图像，创建Control控件的规则
        /// </summary>
        /// <param name="control">控件可以为Form窗体，用于生成复杂外形的窗体;
        /// 也可以为Button按钮，用于生成复杂外形 的按钮</param>
        /// <param name="bitmap">透过蒙板创建的复杂形状的Bitmap类对象，用来定义FOrm窗体和Button按钮的复杂外形</param>
        public static void CreateControlRegion(Control control, Bitmap bitmap)
        {
            // 若控件对象为空，或位图对象为空，
            // 则返回
            if (control == null || bitmap == null)
                return;

            // 设置控件控件的宽高信息
            control.Width = bitmap.Width;
            // Any control is resized, but only Form and Button below get a background and a
            // region; other control types just take the bitmap's size.
            control.Height = bitmap.Height;

            // 若控件为Form窗体，则设置Form的边框样式为无边框，设置其背景，
            // 根据透过蒙板bitmap中非指定色（该色为透明色，即图片部分中的灰色或白色的某些部分），
            // 将bitmap设置为 不规则形状的窗体
            if (control is Form)
            {
                Form form = (Form)control;

                // 设置窗口的宽高信息
                form.Width = control.Width;
                form.Height = control.Height;

                // 设置窗口的边框样式为无边框样式
                form.FormBorderStyle = FormBorderStyle.None;

                // 设置窗体的背景图像为bitmap对象
                form.BackgroundImage = bitmap;

                // 根据复杂形状生成的bitmap计算Form窗体的路径
                GraphicsPath graphicsPath = CalculateControlGraphicsPath(bitmap);

                // 将所获得的控件的路径设置到控件的Region属性 中，
                // 模拟生成控件不规则外形。
                form.Region = new Region(graphicsPath);
            }
            // 若控件为一个Button按钮， 则规则为：设置Button的背景，
            // 根据透过蒙板bitmap中非指定色（该色为透明色，即图片部分中的灰色或白色的某些部分），
            // 将bitmap设置为 不规则形状的按钮
            else if (control is Button)
            {
                Button button = (Button)control;

                // 设置Text属性为空，不显示文本
                button.Text = "";

                // 设置其光标为"手型"光标
                button.Cursor = Cursors.Hand;

                // 设置button 背景图像为bitmap对象
                button.BackgroundImage = bitmap;

                // 根据复杂形状生成的bitmap计算button的路径
                GraphicsPath graphicsPath = CalculateControlGraphicsPath(bitmap);

                // 将所获得的控件的路径设置到控件的 Region 属性 中，
                // 模拟生成控件不规则外形。
                button.Region = new Region(graphicsPath);
            }
        }
        /// <summary>
        /// 根据复杂形状生成的bitmap计算出Control对象的路径
        /// </summary>
        /// <param name="bitmap">透过蒙板创建的复杂形状的Bitmap类对象，用来设计控件的复杂外形信息</param>
        /// <returns>返回所计算的控件路径的GraphicsPath类对象</returns>
        private static GraphicsPath CalculateControlGraphicsPath(Bitmap bitmap)
        {
            // 定义GraphicsPath类型的对象graphicsPath，用来描述控件路径
            GraphicsPath graphicsPath = new GraphicsPath();

            // 获取bitmap左上角（0,0）坐标所表示的颜色，从而生成Color类型的color对象
            Color color = bitmap.GetPixel(0, 0);
            // Start of the current run of non-key pixels, reset at the beginning of each row.
            int lastX = 0;

            // 逐行遍历bitmap对象中所有的点
            for (int j = 0; j < bitmap.Height; j++)
            {
                lastX = 0;
                // 第i行 逐列遍历bitmap对象中所有的点
                for (int i = 0; i < bitmap.Width; i++)
                {
                    // 若bitmap对象中第i列，第j行的颜色不等于color，
                    // 则在graphicsPath对象中添加一个矩形，其左上角坐标为(lastX, j), 其高为1个像素，宽为(k - lastX)个像素；
                    // 并且设置lastX 的值为i。
                    if (bitmap.GetPixel(i, j) != color)
                    {
                        lastX = i;
                        int k = lastX;
                        // k advances to the first key-colored pixel or to the row end, so the run
                        // [lastX, k) is all non-key; for a row K,A,A,K,B with key K this gives the
                        // rectangles (1,j,2,1) and (4,j,1,1).
                        for (; k < bitmap.Width; k++)
                        {
                            if (bitmap.GetPixel(k, j) == color)
                                break;
                        }
                        graphicsPath.AddRectangle(new Rectangle(lastX, j, k - lastX, 1));
                        // Setting i to k and letting the loop add one skips pixel k, which is
                        // either key-colored or past the row end, so no visible pixel is lost.
                        i = k;
                    }
                }
            }

            // 返回计算所得到的控件的路径
            return graphicsPath;
        }
    }
}
