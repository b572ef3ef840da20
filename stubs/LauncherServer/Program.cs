// Local stand-in of the launcher's auth and update hosts, on 127.0.0.1 (HttpListener).
//  POST .../auth.aspx      sign-in: decodes the DES request of DallaTix.Auth, accepts a name and password listed in
//                          users.txt beside the systems file (lines "name|password") and answers the menu built from
//                          the systems file, or the failure message for any other; DES-encoded with the client's key1.
//  GET  .../log.aspx       the log-in hop a system is opened through: redirects to its "url".
//  GET  /www/update.xml    version and text of the update folder's AutoUpdateXML.xml (404 without a folder).
//  GET  /login_file/AutoUpdateDir/<path>   files of the update folder.
// Usage: LauncherServer.exe [port=8765] [systems file=systems.txt] [update folder: AutoUpdateXML.xml, DallaTix/<files>]
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;
using System.Xml.Linq;

namespace LauncherServer
{
    public static class Program
    {
        const string UpdateBase = "/login_file/AutoUpdateDir/";
        static string systemsFile;
        static string updateDir;

        static void Main(string[] args)
        {
            Start(args.Length > 0 ? int.Parse(args[0]) : 8765,
                args.Length > 1 ? args[1] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "systems.txt"),
                args.Length > 2 ? args[2] : null);
            Thread.Sleep(Timeout.Infinite);
        }

        public static HttpListener Start(int port, string systems, string updates)
        {
            systemsFile = systems;
            updateDir = updates;
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Console.WriteLine("listening on http://127.0.0.1:" + port + "/");
            new Thread(() =>
            {
                while (true)
                {
                    HttpListenerContext context;
                    try
                    {
                        context = listener.GetContext();
                    }
                    catch (Exception)
                    {
                        return;
                    }
                    try
                    {
                        Handle(context);
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex);
                        context.Response.StatusCode = 500;
                    }
                    Console.WriteLine("{0} {1} -> {2}", context.Request.HttpMethod, context.Request.RawUrl, context.Response.StatusCode);
                    context.Response.Close();
                }
            }) { IsBackground = true }.Start();
            return listener;
        }

        static void Handle(HttpListenerContext context)
        {
            string path = context.Request.Url.AbsolutePath;
            if (path.EndsWith("/auth.aspx", StringComparison.OrdinalIgnoreCase))
            {
                string body = new StreamReader(context.Request.InputStream).ReadToEnd();
                Send(context, "text/plain", Encoding.ASCII.GetBytes(SignIn(HttpUtility.ParseQueryString(body))));
            }
            else if (path.EndsWith("/log.aspx", StringComparison.OrdinalIgnoreCase))
            {
                context.Response.Redirect(context.Request.QueryString["url"]);
            }
            else if (path == "/www/update.xml" && updateDir != null)
            {
                XElement info = XElement.Load(Path.Combine(updateDir, "AutoUpdateXML.xml"));
                XElement update = new XElement("update", new XAttribute("version", (string)info.Element("NewVersion")), new XAttribute("text", (string)info.Element("UpdateContent") ?? ""));
                Send(context, "text/xml", Encoding.UTF8.GetBytes(update.ToString()));
            }
            else if (path.StartsWith(UpdateBase) && updateDir != null && File.Exists(Path.Combine(updateDir, path.Substring(UpdateBase.Length))))
            {
                Send(context, "application/octet-stream", File.ReadAllBytes(Path.Combine(updateDir, path.Substring(UpdateBase.Length))));
            }
            else
            {
                context.Response.StatusCode = 404;
            }
        }

        static void Send(HttpListenerContext context, string type, byte[] data)
        {
            context.Response.ContentType = type;
            context.Response.ContentLength64 = data.Length;
            context.Response.OutputStream.Write(data, 0, data.Length);
        }

        // The request key is 8 characters of the user id repeated, from the last digit of the timestamp's seconds on.
        static string SignIn(System.Collections.Specialized.NameValueCollection form)
        {
            string uid = form["uid"] ?? "";
            string timestamp = form["timestamp"] ?? "";
            if (uid == "" || timestamp.Length == 0)
            {
                return "";
            }
            int index = timestamp[timestamp.Length - 1] - '0';
            string key = new StringBuilder().Insert(0, uid, 20).ToString().Substring(index, 8);
            CryptoHelper helper = new CryptoHelper();
            string content = helper.DecryptDes(form["content"], Encoding.ASCII.GetBytes(key), Encoding.ASCII.GetBytes(key));
            string key1 = Field(content, "key1");
            if (key1.Length != 8)
            {
                return "";
            }
            string xml = !File.ReadAllLines(Path.Combine(Path.GetDirectoryName(Path.GetFullPath(systemsFile)), "users.txt"), Encoding.UTF8).Contains(Field(content, "uid") + "|" + Field(content, "pwd"))
                ? "<login><failure><message>用户名或密码错误</message></failure></login>"
                : "<login><success><session>" + Guid.NewGuid().ToString("N") + "</session><system>" + Menu() + "</system></success></login>";
            return HttpUtility.UrlEncode(helper.EncryptDes(xml, Encoding.ASCII.GetBytes(key1), Encoding.ASCII.GetBytes(key1)));
        }

        static string Field(string json, string name)
        {
            Match match = Regex.Match(json, "\"" + name + "\":\"([^\"]*)\"");
            return match.Success ? match.Groups[1].Value : "";
        }

        // systems file: one system a line, "environment|group|name|address".
        static string Menu()
        {
            var systems = File.ReadAllLines(systemsFile, Encoding.UTF8).Select(l => l.Split('|')).Where(p => p.Length == 4).ToList();
            StringBuilder xml = new StringBuilder();
            foreach (var env in systems.GroupBy(p => p[0]))
            {
                xml.Append("<item><groupName>" + SecurityElement.Escape(env.Key) + "</groupName><items>");
                foreach (var group in env.GroupBy(p => p[1]))
                {
                    xml.Append("<item><groupName>" + SecurityElement.Escape(group.Key) + "</groupName><systemList>");
                    foreach (var p in group)
                    {
                        xml.Append("<item><projectName>" + SecurityElement.Escape(p[2]) + "</projectName><projectLink>" + SecurityElement.Escape(p[3]) + "</projectLink></item>");
                    }
                    xml.Append("</systemList></item>");
                }
                xml.Append("</items></item>");
            }
            return xml.ToString();
        }
    }
}
