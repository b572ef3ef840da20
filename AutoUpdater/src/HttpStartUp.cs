/*
 * Update dialog that shows the version, time and notes from an AutoUpdateInfo and lets the user
 * accept or decline. Accepting stops the running main program and downloads every listed file over
 * HTTP into the program folder on a background thread. Progress reaches the controls through
 * BeginInvoke. After success it starts the program, closes the form and exits. Declining starts
 * the program with the argument "false". Closing the form deletes two temporary XML files.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

namespace AutoUpdater
{
    public partial class HttpStartUp : Form
    {
        /// <summary>
        /// Written on the worker thread once every file has downloaded. It decides whether the
        /// program is restarted.
        /// </summary>
        private bool blSuccess;
        private readonly string UdpateHttpUrl;
        /// <summary>
        /// Fallback executable started after an update when ExcuteFileName contains no ".exe".
        /// </summary>
        private static readonly string strMainProFileName = "DallaTix.exe";
        private AutoUpdateInfo serviceUpdateInfo;

        public HttpStartUp(string udpateHttpUrl, AutoUpdateInfo ui)
        {
            InitializeComponent();
            UdpateHttpUrl = udpateHttpUrl;
            serviceUpdateInfo = ui;
            blSuccess = false;
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            // Windows keeps a running executable's file locked, so the main program is stopped
            // before its files are overwritten.
            KillProcess("DallaTix.exe");

            btnDrop.Enabled = false;
            btnOk.Enabled = false;
            // The designer's client height of 199 hides the progress bar placed at y 227. Raising
            // the form height to 280 reveals it during the download.
            Height = 280;

            new Thread(() =>
            {
                try
                {
                    // Sorts by the position of the first backslash, in descending order, so an
                    // entry like "lib\a.dll" (index 3) comes before "ab\c.dll" (index 2).
                    // Root-level files (index -1) come last.
                    var af = serviceUpdateInfo.FileList.OrderByDescending(s => s.IndexOf("\\"));
                    foreach (string fileInfo in af)
                    {
                        string URL = string.Empty;
                        string fileName = string.Empty;
                        if (fileInfo.StartsWith("\\"))
                        {
                            fileName = fileInfo.Substring(fileInfo.IndexOf("\\"));
                        }
                        else
                        {
                            fileName = fileInfo;
                        }

                        // A trimmed base X/ and the entry "lib\a.dll" give X/DallaTix/lib/a.dll.
                        // The original entry, not fileName, picks the local target.
                        URL = UdpateHttpUrl.TrimEnd('/') + "/DallaTix/" + fileName.Replace("\\", "/");
                        DownloadFileDetail(URL, fileInfo);
                    }
                    blSuccess = true;
                }
                catch (Exception ex)
                {
                    // Rethrows the worker's exception on the UI thread so it surfaces there. The
                    // finally block still runs first.
                    BeginInvoke((MethodInvoker) (() => { throw ex; }));
                }
                finally
                {
                    // Runs on success and failure alike, so the buttons are always enabled again.
                    BeginInvoke((MethodInvoker) (() =>
                    {
                        btnDrop.Enabled = true;
                        btnOk.Enabled = true;
                    }));
                }

                // Reached only after the whole loop succeeds. A failed file leaves blSuccess
                // false, and nothing is started.
                if (blSuccess)
                {
                    if (serviceUpdateInfo.ExcuteFileName.Contains(".exe"))
                        Process.Start(serviceUpdateInfo.ExcuteFileName);
                    else
                        Process.Start(strMainProFileName);
                    BeginInvoke((MethodInvoker) (() =>
                    {
                        Close();
                        Application.Exit();
                    }));
                }
            }) {IsBackground = true}.Start();
        }

        private void KillProcess(string processname)
        {
            // GetProcessesByName expects a name without its extension. The loop confirms the match
            // case-insensitively and kills only the first match, then returns.
            Process[] myproc = Process.GetProcessesByName(Path.GetFileNameWithoutExtension(processname));
            foreach (Process item in myproc)
            {
                //如果有那么杀死该进程 
                if (item.ProcessName.ToLower() + ".exe" == processname.ToLower())
                {
                    for (int i = 0; i < item.Threads.Count; i++)//释放线程
                    {
                        item.Threads[i].Dispose();
                    }
                    item.Kill();
                    return;
                }
            }
        }


        /// <summary>
        /// Streams one URL to its local file in 1024-byte blocks and reports progress as a
        /// percentage of ContentLength.
        /// </summary>
        public void DownloadFile(string URL, string filename)
        {
            float percent = 0;
            string local = GetLocalPath(filename);
            string path = GetDirPath(local);
            //如果文件夹不存在 则会创建文件夹
            if (!Directory.Exists(path))
                Directory.CreateDirectory(path);

            //显示Label
            BeginInvoke((MethodInvoker)(() => { lbDownInfo.Text = "开始下载中..."; }));

            HttpWebRequest Myrq = (HttpWebRequest) WebRequest.Create(URL);
            HttpWebResponse myrp = (HttpWebResponse) Myrq.GetResponse();
            long totalBytes = myrp.ContentLength;
            // The progress bar's maximum is the byte count from ContentLength.
            if (prog != null)
            {
                //为进度条的Maximum 属性赋值：
                BeginInvoke((MethodInvoker) (() => { prog.Maximum = (int) totalBytes; }));
            }

            using (Stream st = myrp.GetResponseStream())
            using (Stream so = new FileStream(local, FileMode.Create))
            {
                long totalDownloadedByte = 0;
                byte[] by = new byte[1024];

                int osize = st.Read(by, 0, by.Length);
                while (osize > 0)
                {
                    totalDownloadedByte = osize + totalDownloadedByte;
                    so.Write(by, 0, osize);

                    if (prog != null)
                    {
                        BeginInvoke((MethodInvoker) (() => { prog.Value = (int) totalDownloadedByte; }));
                    }

                    // The percentage uses the bytes written so far over the total: 512 of 2048
                    // gives 25, shown rounded to two decimals.
                    osize = st.Read(by, 0, by.Length);

                    //计算进度 
                    percent = (float) totalDownloadedByte / (float) totalBytes * 100;
                    Application.DoEvents(); //必须加注这句代码，否则label1将因为循环执行太快而来不及显示信息 

                    BeginInvoke((MethodInvoker)(() =>
                                                    {
                                                        this.lbDownInfo.Text = "正在下载" + filename + ",下载进度为:" +
                                                                               Math.Round(percent, 2) + "%";
                                                        this.lbDownInfo.Refresh();
                                                    }));

                    Application.DoEvents(); //必须加注这句代码，否则label1将因为循环执行太快而来不及显示信息 
                    Thread.Sleep(5);
                }
            }
        }

        /// <summary>
        /// The download path used by the update thread. It creates the target folder, copies the
        /// response in 2048-byte blocks and reports progress in KB on the UI thread.
        /// </summary>
        private void DownloadFileDetail(string URL, string filename)
        {
            string local = GetLocalPath(filename);
            string path = GetDirPath(local);
            //如果文件夹不存在 则会创建文件夹
            if (!Directory.Exists(path))
                Directory.CreateDirectory(path);

            HttpWebRequest httpWebRequest = (HttpWebRequest) WebRequest.Create(URL);
            HttpWebResponse httpWebResponse = (HttpWebResponse) httpWebRequest.GetResponse();
            Stream stream = httpWebResponse.GetResponseStream();
            long totalBytes = httpWebResponse.ContentLength;
            if (prog != null)
            {
                //为进度条的Maximum 属性赋值：
                BeginInvoke((MethodInvoker) (() =>
                {
                    lbDownInfo.Text = "开始下载中...";
                    // HttpWebResponse.ContentLength is -1 when the length is unknown, so the
                    // maximum is clamped to 0.
                    prog.Maximum = (int) Math.Max(totalBytes, 0);
                    prog.Minimum = 0;
                    prog.Visible = true;
                    lbDownInfo.Visible = true;
                }));
            }
            // FileMode.Create overwrites the existing local copy of the file.
            FileStream localFileStream = new FileStream(local, FileMode.Create);
            //分段读取文件写入本地，如此则可以显示下载进度      
            int bufferSize = 2048;
            byte[] bytes = new byte[bufferSize];
            int byteLength;
            long allbye = httpWebResponse.ContentLength;
            int startbye = 0;
            BeginInvoke((MethodInvoker) (() =>
                {
                    prog.Maximum = (int)Math.Max(allbye, 0);
                    prog.Minimum = 0;
                    prog.Visible = true;
                    lbDownInfo.Visible = true;
                }));
            byteLength = stream.Read(bytes, 0, bufferSize);
            while (byteLength > 0)
            {
                localFileStream.Write(bytes, 0, byteLength);
                byteLength = stream.Read(bytes, 0, bufferSize);
                startbye = startbye + byteLength;
                BeginInvoke((MethodInvoker)(() =>
                {
                    // Integer division by 1024: 5000 bytes show as 4 KB.
                    this.lbDownInfo.Text = "已下载:" + startbye / 1024 + "KB/总长度:" + allbye / 1024 + "KB  文件名:" + filename;
                    // ProgressBar.Value may not exceed Maximum, so the count is capped.
                    this.prog.Value = Math.Min(startbye, this.prog.Maximum);
                    this.prog.Refresh();
                    this.lbDownInfo.Refresh();
                }));
                Application.DoEvents(); //必须加注这句代码，否则label1将因为循环执行太快而来不及显示信息 
                // Each block adds at least 5 ms, which slows the transfer.
                Thread.Sleep(5);
            }
            // Hides the bar after each file. The next file shows it again.
            BeginInvoke((MethodInvoker) (() => { 
                prog.Visible = false;
                lbDownInfo.Text = "下载成功!";
            }));
            stream.Close();
            localFileStream.Close();
            httpWebResponse.Close();
        }

        /// <summary>
        /// 获取文件在程序目录下的本地路径，路径不在程序目录内时抛出异常
        /// </summary>
        /// <param name="filename">文件名</param>
        /// <returns></returns>
        private static string GetLocalPath(string filename)
        {
            // The base path keeps exactly one trailing separator, so a sibling folder such as
            // "app2" does not pass the prefix check for "app".
            string basePath = Path.GetFullPath(Application.StartupPath).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string local = Application.StartupPath + Path.DirectorySeparatorChar + filename.Replace('\\', Path.DirectorySeparatorChar);
            // Rejects entries whose resolved path leaves the program folder, such as "..\x.dll".
            if (!Path.GetFullPath(local).StartsWith(basePath, StringComparison.OrdinalIgnoreCase))
                throw new InvalidOperationException("文件路径无效：" + filename);
            return local;
        }

        /// <summary>
        /// 通过文件的路径获取该文件所在的文件夹
        /// </summary>
        /// <param name="filePath">文件路径</param>
        /// <returns></returns>
        public static string GetDirPath(string filePath)
        {
            // Requires index > 0, so a path with no separator, or with one only at index 0, comes
            // back unchanged.
            if (filePath.LastIndexOf(Path.DirectorySeparatorChar) > 0)
                return filePath.Substring(0, filePath.LastIndexOf(Path.DirectorySeparatorChar));
            return filePath;
        }
        
        private void Main_Load(object sender, EventArgs e)
        {
            lbUpdateTime.Text = serviceUpdateInfo.UpdateTime;
            txtUpdate.Text = serviceUpdateInfo.UpdateContent;
            // The window title is the program name without ".exe", followed by the update suffix.
            Text = serviceUpdateInfo.ExcuteFileName.Replace(".exe", "") + "-更新程序";
            lbNewVersion.Text = serviceUpdateInfo.NewVersion;
        }

        private void btnDrop_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show("放弃此次更新，确定要放弃更新吗", "取消更新确定", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                if (serviceUpdateInfo.ExcuteFileName.Contains(".exe"))
                {
                    // Starts the program with "false", appending ".exe" when the configured name
                    // lacks it.
                    Process.Start(serviceUpdateInfo.ExcuteFileName, "false");
                }
                else
                {
                    Process.Start(serviceUpdateInfo.ExcuteFileName + ".exe", "false");
                }
                Close();
                Application.Exit();
            }
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            // Relative paths, resolved against the process's current working directory.
            string localpath = "Temp\\ClientAutoUpdate.xml";
            string localpath2 = "Temp\\AutoUpdateXML.xml";
            if (File.Exists(localpath))
            {
                File.Delete(localpath);
            }
            if (File.Exists(localpath2))
            {
                File.Delete(localpath2);
            }
        }

    }
}
