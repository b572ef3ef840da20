/*
 * Makes sure the Winmgmt (WMI) service is running before WMI queries are made. StartService reads
 * the service state. When the service is stopped, stopping, paused or pausing, it sets the start
 * type to automatic through a hidden cmd.exe running sc. It then starts the service and waits up
 * to 60 seconds for it to run. Failures are logged and reported as false.
 */
using System;
using System.ServiceProcess;
using System.Diagnostics;
using DallaTix.Log;

namespace DallaTix
{
    public class SetWinService
    {
        /// <summary>
        /// 启动Winmgmt服务
        /// </summary>
        /// <returns></returns>
        public static bool StartService()
        {
            try
            {
                ServiceController psc = new ServiceController("Winmgmt");
                // A running or starting service is left alone and counts as success.
                if (psc.Status.Equals(ServiceControllerStatus.Stopped) || psc.Status.Equals(ServiceControllerStatus.StopPending)
                    || psc.Status.Equals(ServiceControllerStatus.Paused) || psc.Status.Equals(ServiceControllerStatus.PausePending))
                {
                    // If cmd cannot be started, the service is left untouched and false is
                    // returned.
                    if (!RunCmd("sc config Winmgmt start= auto"))
                        return false;
                    psc.Start();
                    //等待60秒看服务是否启动，如果启动退出循环
                    psc.WaitForStatus(ServiceControllerStatus.Running, new TimeSpan(0, 0, 60));
                    
                }
                return true;
            }
            catch (NotImplementedException)
            {
                return true;
            }
            catch (Exception err)
            {
                LogUtility.LogError(err.Message);
                return false;
            }
        }

        /// <summary>
        /// 启动cmd
        /// </summary>
        /// <param name="command"></param>
        /// <returns></returns>
        private static bool RunCmd( string command)
        {
            try
            {
                Process proc = new Process();
                proc.StartInfo.FileName = "cmd.exe";              //启动进程文件名
                proc.StartInfo.Arguments = "/c " + command;       //启动进程参数         
                proc.StartInfo.UseShellExecute = false;          //不使用进程外壳启动
                proc.StartInfo.RedirectStandardInput = true;     //重定向输入流
                proc.StartInfo.RedirectStandardOutput = true;    //重定向输出流
                proc.StartInfo.RedirectStandardError = true;     //重定向错误流
                proc.StartInfo.CreateNoWindow = true;            //不创建新窗口
                proc.Start();                                    //启动进程    
                // Reading the output to its end waits for cmd to close it, so sc has finished
                // before true is returned, whatever its exit code.
                proc.StandardOutput.ReadToEnd();      //读取命令运行结果
                return true;
            }
            catch (Exception ex)
            {
                LogUtility.LogError(string.Format("启动cmd执行命令失败：{0}", ex.Message));
                return false;
            }
        }
    }

}
