using System.Drawing;
using System.Windows.Forms;

namespace DallaTix
{
    /// <summary>
    /// The waiting note shown while a click on a system signs in again before its address opens.
    /// </summary>
    public class Message : Form
    {
        private readonly Label lblUrl = new Label();

        public Message()
        {
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            Text = "正在登录…";
            ShowInTaskbar = false;
            TopMost = true;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(300, 60);
            PictureBox loading = new PictureBox { Image = SkinConfig.MessageLoading, Bounds = new Rectangle(10, 14, 32, 32) };
            lblUrl.SetBounds(50, 10, 240, 40);
            Controls.Add(loading);
            Controls.Add(lblUrl);
        }

        public void ShowUrl(string url)
        {
            lblUrl.Text = url;
            Show();
        }
    }
}
