/*
 * Holds the look of the UI as public static fields with built-in defaults: colours, fonts, font
 * sizes, bitmaps and the login form name. InitConfig can replace them from a skin XML file chosen
 * at runtime. It reads Skin\SkinType.xml to learn the skin name and loads Skin\<name>.xml. It then
 * uses reflection to match every public static field to a child node of SkinConfig with the same
 * name, converting the node text by the field's type. Bitmaps are fetched by name from the
 * Resources class through GetPicture. Any read of a field before InitConfig runs gets the default.
 */
using System;
using System.Reflection;
using System.Drawing;
using DallaTix.Properties;
using System.Windows.Forms;
using System.IO;
using System.Xml;
using System.Globalization;

namespace DallaTix
{
    /// <summary>
    /// 皮肤配置类
    /// </summary>
    internal class SkinConfig
    {
        /// <summary>
        /// 读取皮肤配置信息
        /// </summary>
        /// <returns></returns>
        public static bool InitConfig()
        {
            try
            {
                XmlDocument xml = new XmlDocument();
                string filepath = Path.Combine(Application.StartupPath, @"Skin\SkinType.xml");

                //配置文件
                xml.Load(filepath);
                // The trimmed text of the SkinType root names the file: a value of Blue loads
                // Skin\Blue.xml. A missing SkinType root makes SelectSingleNode return null, and
                // the resulting exception reaches the outer catch.
                filepath = Path.Combine(Application.StartupPath, @"Skin\" + xml.SelectSingleNode("SkinType").InnerText.Trim() + ".xml");
                xml.Load(filepath);

                Type type = typeof(SkinConfig);
                // Every public static field takes part. A new field needs a matching non-empty
                // node in each skin file, or InitConfig returns false. Node names must match field
                // names exactly, including letter case.
                FieldInfo[] fields = type.GetFields(BindingFlags.Static | BindingFlags.Public);
                // Reflection gives no fixed field order, so which fields are already updated when
                // a later one fails is not predictable.
                foreach (FieldInfo field in fields)
                {
                    XmlNode node = xml.SelectSingleNode("SkinConfig/" + field.Name);
                    // This check runs before the type is examined, so even a field of an unhandled
                    // type needs a node. Fields handled before a failing one have already been
                    // overwritten and keep their new values.
                    if (node == null || string.IsNullOrEmpty(node.InnerText))
                    {
                        MessageBox.Show(string.Format("皮肤配置文件格式错误：节点 {0} 的值为空或null", field.Name));
                        return false;
                    }
                    // Matching is on the full type name. Convert.ToSingle parses with the invariant
                    // culture, so "10.5" reads the same under every locale.
                    switch (field.FieldType.ToString())
                    {
                        // Only these four field types are converted. A field of any other type
                        // keeps its default.
                        case "System.String":
                            field.SetValue(null, node.InnerText.Trim());
                            break;
                        case "System.Single":
                            // For example, node text 10.5 sets a size of 10.5f. Text that is not a
                            // number throws FormatException and ends the loop in the catch.
                            field.SetValue(null, Convert.ToSingle(node.InnerText.Trim(), CultureInfo.InvariantCulture));
                            break;
                        case "System.Drawing.Bitmap":
                            // The node text is a Resources property name, such as Star_Normal, the
                            // image behind UCMenuItem_Star_Normal's default.
                            field.SetValue(null, GetPicture(node.InnerText.Trim()));
                            break;
                        case "System.Drawing.Color":
                            // ColorTranslator.FromHtml reads #RRGGBB hex, so #2B9BED gives red 43,
                            // green 155, blue 237. It also accepts known colour names.
                            field.SetValue(null, ColorTranslator.FromHtml(node.InnerText.Trim()));
                            break;
                        default:
                            break;
                    }
                }
                // True means every field had a node and converted without error.
                return true;
            }
            catch (Exception ex)
            {
                MessageBox.Show("皮肤配置文件格式错误：" + ex.Message);
                // A missing file or a bad conversion lands here and returns false, and fields set
                // before the failure stay changed.
                return false;
            }
        }

        /// <summary>
        /// 从资源文件的图片信息
        /// </summary>
        /// <param name="ResourcesName"></param>
        /// <returns></returns>
        private static Bitmap GetPicture(string ResourcesName)
        {
            try
            {
                // The generated Resources properties are internal static, hence NonPublic. A name
                // that matches no property makes GetProperty return null, so GetValue throws and
                // the catch reports the missing name.
                PropertyInfo property = typeof(Resources).GetProperty(ResourcesName, BindingFlags.Static | BindingFlags.NonPublic);
                // A property that exists but is not a Bitmap yields null through the as cast, and
                // InitConfig then stores null in the field.
                Bitmap bp = property.GetValue(null, null) as Bitmap;
                return bp;
            }
            catch
            {
                // The caught exception is dropped, and only the resource name reaches InitConfig's
                // message.
                throw new Exception(string.Format("资源文件中找不到名称为{0}的图片", ResourcesName));
            }
        }

        #region 配置信息

        #region 登录界面
        /// <summary>
        /// 登录窗口类型
        /// </summary>
        public static string LoginFormName = "LoginForm_Common";
        /// <summary>
        /// 登录窗口--复选框 已选中
        /// </summary>
        public static Bitmap Login_Checkbox_Checked = Resources.Login_Checkbox_Checked;
        /// <summary>
        /// '登录窗口--复选框 未选中
        /// </summary>
        public static Bitmap Login_Checkbox_Unchecked = Resources.Login_Checkbox_Unchecked;

        #endregion

        #region MenuForm

        /// <summary>
        /// 窗体背景图片
        /// </summary>
        public static Bitmap PopupForm_BackgroundImage = Resources.MenuForm_Background;

        /// <summary>
        /// 顶部栏背景色
        /// </summary>
        public static Color pnlTop_BackColor = ColorTranslator.FromHtml("#2B9BED");
        /// <summary>
        /// 搜索栏背景色
        /// </summary>
        public static Color btnSearch_BackColor = ColorTranslator.FromHtml("#2D9BED");
        /// <summary>
        /// 搜索按钮图片
        /// </summary>
        public static Bitmap btnSearch_Image = Resources.Button_Menu_Search;

        /// <summary>
        /// 搜索提示文字背景色
        /// </summary>
        public static Color lblCover_BackColor = ColorTranslator.FromHtml("#2D9BED");
        /// <summary>
        /// 搜索提示文字前景色
        /// </summary>
        public static Color lblCover_ForeColor = ColorTranslator.FromHtml("#FFF1E6");
        /// <summary>
        /// 搜索提示文字字体
        /// </summary>
        public static string lblCover_Font_FamilyName = "微软雅黑";
        /// <summary>
        /// 搜索提示文字字体大小
        /// </summary>
        public static float lblCover_Font_Size = 10f;

        /// <summary>
        /// 搜索框背景色
        /// </summary>
        public static Color txtSearch_BackColor = ColorTranslator.FromHtml("#2B9BED");
        /// <summary>
        /// 搜索框前景色
        /// </summary>
        public static Color txtSearch_ForeColor = ColorTranslator.FromHtml("#FFFFFF");
        /// <summary>
        /// 搜索框字体
        /// </summary>
        public static string txtSearch_Font_FamilyName = "微软雅黑";
        /// <summary>
        /// 搜索框字体大小
        /// </summary>
        public static float txtSearch_Font_Size = 10f;

        /// <summary>
        /// 标签字体
        /// </summary>
        public static string LabelEx_Font_FamilyName = "微软雅黑";
        /// <summary>
        /// 标签字体大小
        /// </summary>
        public static float LabelEx_Font_Size = 9f;

        /// <summary>
        /// 标签正常状态背景色
        /// </summary>
        public static Color LabelEx_NormalBackColor = ColorTranslator.FromHtml("#FFFFFF");
        /// <summary>
        /// 标签选中状态背景色
        /// </summary>
        public static Color LabelEx_FocusedBackColor = ColorTranslator.FromHtml("#178FE9");
        /// <summary>
        /// 标签前景色
        /// </summary>
        public static Color LabelEx_ForeColor = ColorTranslator.FromHtml("#EDF4FA");
        /// <summary>
        /// 标签正常状态图片
        /// </summary>
        public static Bitmap LabelEx_NormalImage = Resources.Settings_Tab_Normal;
        /// <summary>
        /// 标签选中状态图片
        /// </summary>
        public static Bitmap LabelEx_FocusedImage = Resources.Settings_Tab_Focused;

        /// <summary>
        /// 栏背景色
        /// </summary>
        public static Color panel_BackColor = ColorTranslator.FromHtml("#EDF4FA");
        /// <summary>
        /// 栏分割线颜色
        /// </summary>
        public static Color panel_Spliter = ColorTranslator.FromHtml("#D7D8DC");

        /// <summary>
        /// 菜单正常状态图片 
        /// </summary>
        public static Bitmap groupMenuItem_NormalImage = Resources.Settings_DropDown;
        /// <summary>
        /// 菜单选中状态图片
        /// </summary>
        public static Bitmap groupMenuItem_FocusedImage = Resources.Settings_Collapsed;

        /// <summary>
        /// 客户端菜单背景色
        /// </summary>
        public static Color groupUCMenuItem_MouseMove_BackColor = ColorTranslator.FromHtml("#F8FBFF");

        /// <summary>
        /// 菜单字体
        /// </summary>
        public static string UCMenuItem_Font_FamilyName = "微软雅黑";
        /// <summary>
        /// 菜单字体大小
        /// </summary>
        public static float UCMenuItem_Font_Size = 9f;
        /// <summary>
        /// 鼠标移到上面时背景色
        /// </summary>
        public static Color UCMenuItem_MouseMove_BackColor = ColorTranslator.FromHtml("#CDE4F6");
        /// <summary>
        /// 鼠标移到上面时文本颜色
        /// </summary>
        public static Color UCMenuItem_MouseMove_ForeColor = ColorTranslator.FromHtml("#178FE9");
        /// <summary>
        /// 鼠标离开时背景色
        /// </summary>
        public static Color UCMenuItem_MouseLeave_BackColor = ColorTranslator.FromHtml("#EDF4FA");
        /// <summary>
        /// 鼠标离开时文本颜色
        /// </summary>
        public static Color UCMenuItem_MouseLeave_ForeColor = ColorTranslator.FromHtml("#000000");

        /// <summary>
        /// 收藏按钮正常状态图片
        /// </summary>
        public static Bitmap UCMenuItem_Star_Normal = Resources.Star_Normal;
        /// <summary>
        /// 收藏按钮选中状态图片
        /// </summary>
        public static Bitmap UCMenuItem_Star_Focused = Resources.Star_Focused;

        /// <summary>
        /// 设置工具栏背景色
        /// </summary>
        public static Color ucSettings_BackColor = ColorTranslator.FromHtml("#F6F6F6");
        /// <summary>
        /// 菜单字体
        /// </summary>
        public static string UCSettingsMenuItem_Font_FamilyName = "微软雅黑";
        /// <summary>
        /// 菜单字体大小
        /// </summary>
        public static float UCSettingsMenuItem_Font_Size = 9f;

        /// <summary>
        /// 菜单列表背景色
        /// </summary>
        public static Color pnlSettings_BackColor = ColorTranslator.FromHtml("#EDF4FA");

        /// <summary>
        /// 菜单浏览器选项正常状态图标
        /// </summary>
        public static Bitmap menuBrowser_NormalImage = Resources.Settings_DropDown;
        /// <summary>
        /// 菜单浏览器选项选中状态图标
        /// </summary>
        public static Bitmap menuBrowser_FocusedImage = Resources.Settings_Collapsed;

        /// <summary>
        /// 菜单自动登录选项未选中状态图标
        /// </summary>
        public static Bitmap menuAutoLogin_NormalImage = Resources.Settings_Checkbox_Unchecked;
        /// <summary>
        /// 菜单自动登录选项选中状态图标
        /// </summary>
        public static Bitmap menuAutoLogin_FocusedImage = Resources.Settings_Checkbox_Checked;

        /// <summary>
        /// 浏览器选择列表背景色
        /// </summary>
        public static Color browsers_BackColor = ColorTranslator.FromHtml("#FCFDFF");
        /// <summary>
        /// 浏览器未选中状态图片
        /// </summary>
        public static Bitmap browsers_NormalImage = Resources.Settings_Radio_UnChecked;
        /// <summary>
        /// 浏览器已选中状态图片
        /// </summary>
        public static Bitmap browsers_FocusedImage = Resources.Settings_Radio_Checked;

        /// <summary>
        /// 退出按钮背景色
        /// </summary>
        public static Color btnExit_BackColor = ColorTranslator.FromHtml("#C4DFF7");
        /// <summary>
        /// 退出按钮前景色
        /// </summary>
        public static Color btnExit_ForeColor = ColorTranslator.FromHtml("#178EEB");
        /// <summary>
        /// 退出按钮字体
        /// </summary>
        public static string btnExit_Font_FamilyName = "微软雅黑";
        /// <summary>
        /// 退出按钮字体大小
        /// </summary>
        public static float btnExit_Font_Size = 9f;

        #endregion
        #region 公共信息
        /// <summary>
        /// 公共---------- 加载动画 正方形 图片
        /// </summary>
        public static Bitmap MessageLoading = Resources.loading;
        #endregion


        /// <summary>
        /// All members are static; creating an instance neither reads skin files nor changes any
        /// field.
        /// </summary>
        public SkinConfig()
        {
        }



        #endregion
    }
}
