// Local stand-in of the product's web services, on 127.0.0.1 (HttpListener). The main program reaches it when its
// service setting (environment variable DALLATIX_SERVICE_URL, see Dallatix.Core.Network.ServiceAddress) holds this
// server's address: every address the code builds keeps its path and query and loses its host.
//  Sign-in (a plain stand-in): SignIn.aspx (POST action=signup|signin, email, password) keeps accounts; the wizard
//    pages (Wizards/*.htm) are plain pages that call the program's wizard functions.
//  Licence and subscription: always unpaid. DataExchangeGateway.aspx?action=presync answers the demo state (both
//    expiry dates 1980-01-01, the demo flight limit, the server time), or a FailureMessage for an unknown account;
//    DallatixSubscriptionStatusHandler.aspx?action=get_purchase_options lists products nobody has bought.
//  Maps: DallatixClientSupportHandler.aspx makes map jobs from the account's logbook here (MapJobs).
//  Sync: DallatixSync/DataHandler.aspx?action=sync[&syncmode=dataimport] applies the request (gzipped XML) to the
//    account's own SQLite logbook (LogbookStore) and answers the whole logbook, gzipped; 403 for wrong credentials.
//    action=blobfield{up,down}loadnegotiation and filenegotiation, BlobFieldGateway.aspx and UserFileGateway.aspx
//    (token uat) store and return blob fields and user files.
//  Currency: AnalysisGateway.aspx (token uat) answers the analysis groups and computes an analysis from the
//    account's synced flights (AnalysisGateway).
//  Content and master databases: RalreviaGateway.aspx answers no update (empty); DownloadMaster[Aircraft]Db.aspx
//    answers NO to "&ca=yes", else the database made from the core's schema, gzipped.
//  OffsiteBackupGateway.aspx?action=listbackups|putbackup|getbackup keeps five backup safes an account.
//  UserInfoUpdate/UserInfo/: a plain account information page.
// Usage: mono DallatixWeb.exe [port=8766] [data folder=./DallatixWebData]
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;
using System.Xml;

namespace DallatixWeb
{
    public static class Program
    {
        public const int DemoFlightLimit = 10;
        public const int OffsiteSafes = 5;
        const int DownloadChunk = 16384;
        static readonly object mLock = new object();
        static string mDataFolder;

        static void Main(string[] args)
        {
            Start(args.Length > 0 ? int.Parse(args[0]) : 8766, args.Length > 1 ? args[1] : "DallatixWebData");
            Thread.Sleep(Timeout.Infinite);
        }

        public static HttpListener Start(int port, string dataFolder)
        {
            mDataFolder = Directory.CreateDirectory(dataFolder).FullName;
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Console.WriteLine("listening on http://127.0.0.1:" + port + "/, data in " + mDataFolder);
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
                    ThreadPool.QueueUserWorkItem(_ => Serve(context));
                }
            }) { IsBackground = true }.Start();
            return listener;
        }

        static void Serve(HttpListenerContext context)
        {
            try
            {
                try
                {
                    lock (mLock)
                    {
                        Handle(context);
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex);
                    context.Response.StatusCode = 500;
                }
                Console.WriteLine("{0} {1} -> {2}", context.Request.HttpMethod, context.Request.RawUrl, context.Response.StatusCode);
                context.Response.Close();
            }
            catch (Exception ex)
            {
                // The listener may already have answered (e.g. 411) and closed the response.
                Console.WriteLine(ex.Message);
            }
        }

        static void Handle(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            string path = request.Url.AbsolutePath.TrimStart('/');
            string action = request.QueryString["action"] ?? string.Empty;
            string page = path.ToLowerInvariant().Replace("dallatixsync/", string.Empty).TrimEnd('/');
            switch (page)
            {
                case "signin.aspx":
                    var form = HttpUtility.ParseQueryString(new StreamReader(request.InputStream).ReadToEnd());
                    // The page posts from the program's copy of it (a file), so another origin.
                    context.Response.AddHeader("Access-Control-Allow-Origin", "*");
                    string error = SignIn(form["action"], (form["email"] ?? string.Empty).Trim(), form["password"] ?? string.Empty);
                    SendText(context, "application/json", error == null ? "{\"result\":\"OK\"}" : "{\"result\":\"ERROR\",\"message\":\"" + error + "\"}");
                    return;
                case "dataexchangegateway.aspx":
                    SendText(context, "text/xml", Presync(FindAccount(a => SimpleEncode(a.Email) == request.QueryString["ud"])));
                    return;
                case "dallatixsubscriptionstatushandler.aspx":
                    SendText(context, "application/json", Pages.PurchaseOptions);
                    return;
                case "dallatixclientsupporthandler.aspx":
                    MapJobs.Handle(context, FindAccountByToken(request.QueryString["uat"]), mDataFolder);
                    return;
                case "datahandler.aspx":
                    DataHandler(context, action);
                    return;
                case "analysisgateway.aspx":
                    AnalysisGateway.Handle(context, FindAccountByToken(request.QueryString["uat"]));
                    return;
                case "blobfieldgateway.aspx":
                case "userfilegateway.aspx":
                    Gateway(context, action);
                    return;
                case "ralreviagateway.aspx":
                    Send(context, "application/octet-stream", new byte[0]);
                    return;
                case "downloadmasterdb.aspx":
                case "downloadmasteraircraftdb.aspx":
                    if (request.QueryString["ca"] == "yes")
                        SendText(context, "text/plain", "NO");
                    else
                        Send(context, "application/octet-stream", Gzip(LogbookStore.MakeDatabase(page.Contains("aircraft") ? "master_aircraft" : "master")));
                    return;
                case "offsitebackupgateway.aspx":
                    Offsite(context, action);
                    return;
                case "userinfoupdate/userinfo":
                    SendText(context, "text/html", Pages.AccountInfo);
                    return;
            }
            string wizard = page.StartsWith("wizards/") ? Pages.Wizard(page.Substring(8), "http://" + request.Url.Authority + "/") : null;
            if (wizard != null)
                SendText(context, "text/html", wizard);
            else
                context.Response.StatusCode = 404;
        }

        #region Accounts

        public class Account
        {
            public int Id;
            public string Email;
            public string Password;
            public string Folder => Directory.CreateDirectory(Path.Combine(mDataFolder, "u" + Id)).FullName;
        }

        static string AccountsFile => Path.Combine(mDataFolder, "accounts.txt");

        // accounts.txt: one account a line, "id<TAB>email<TAB>password".
        static List<Account> Accounts()
        {
            if (!File.Exists(AccountsFile)) return new List<Account>();
            return File.ReadAllLines(AccountsFile).Select(l => l.Split('\t')).Where(f => f.Length == 3)
                .Select(f => new Account { Id = int.Parse(f[0]), Email = f[1], Password = f[2] }).ToList();
        }

        static Account FindAccount(Func<Account, bool> match)
        {
            return Accounts().FirstOrDefault(match);
        }

        /// <summary>The account whose token (uat) is MXMEncoder("email=password"), or null.</summary>
        static Account FindAccountByToken(string uat)
        {
            return FindAccount(a => MXMEncode(a.Email + "=" + a.Password) == uat);
        }

        /// <summary>Sign-up makes the account (or accepts the same e-mail and password again); sign-in checks them. Null when it went through.</summary>
        static string SignIn(string action, string email, string password)
        {
            if (email == string.Empty || password == string.Empty || email.Contains("\t") || password.Contains("\t"))
                return "Please enter your e-mail address and password.";
            Account account = FindAccount(a => string.Equals(a.Email, email, StringComparison.OrdinalIgnoreCase));
            if (account == null && action == "signup")
            {
                int id = Accounts().Select(a => a.Id).DefaultIfEmpty(1000).Max() + 1;
                File.AppendAllText(AccountsFile, id + "\t" + email + "\t" + password + "\n");
                return null;
            }
            if (account == null) return "No account exists for this e-mail address.";
            return account.Password == password ? null : "The password is not correct.";
        }

        /// <summary>The account the IDENTIFICATION section names, when its password (SimpleEncode) matches.</summary>
        static Account Identify(XmlDocument document)
        {
            string email = document.SelectSingleNode("/*/IDENTIFICATION/USER/EMAIL")?.InnerText.Trim() ?? string.Empty;
            string password = document.SelectSingleNode("/*/IDENTIFICATION/USER/ENCRYPTEDPASSWORD")?.InnerText.Trim() ?? string.Empty;
            return FindAccount(a => string.Equals(a.Email, email, StringComparison.OrdinalIgnoreCase) && SimpleEncode(a.Password) == password);
        }

        #endregion

        #region Licence

        /// <summary>The demo state: nobody has paid, so both expiry dates are 1980-01-01 (the program's demo mark).</summary>
        static string Presync(Account account)
        {
            var xml = new StringBuilder("<?xml version=\"1.0\" encoding=\"utf-8\"?><presync>");
            if (account == null)
            {
                xml.Append(Element("FailureMessage", "No account exists for this e-mail address. Please sign up first."));
            }
            else
            {
                xml.Append(Element("MXMUserId", MXMEncode(account.Id.ToString(CultureInfo.InvariantCulture))));
                xml.Append(Element("DallatixExpires", "19800101")).Append(Element("DallatixWebExpires", "19800101"));
                foreach (string field in new[] { "FirstName", "LastName", "Company", "Address", "Phone", "Fax", "FastSpringSubscriptionManagementUrl", "FastSpringSubscriptionNextChargeDate", "FailureMessage" })
                    xml.Append(Element(field, string.Empty));
                xml.Append(Element("FreeDemoAccountLogNbLimit", DemoFlightLimit.ToString(CultureInfo.InvariantCulture)));
            }
            xml.Append(Element("CurrentDateTime", DateTime.Now.ToString("yyyyMMddHHmmss", CultureInfo.InvariantCulture)));
            return xml.Append("</presync>").ToString();
        }

        static string Element(string name, string value)
        {
            return "<" + name + ">" + System.Security.SecurityElement.Escape(value) + "</" + name + ">";
        }

        #endregion

        #region Sync

        static void DataHandler(HttpListenerContext context, string action)
        {
            XmlDocument document = new XmlDocument { XmlResolver = null };
            document.Load(new MemoryStream(ReadBody(context.Request)));
            Account account = Identify(document);
            if (account == null)
            {
                context.Response.StatusCode = 403;
                return;
            }
            var store = new LogbookStore(account.Folder);
            switch (action)
            {
                case "sync":
                    Send(context, "application/octet-stream", Gzip(store.Synchronize(document, context.Request.QueryString["syncmode"] == "dataimport")));
                    return;
                case "blobfielduploadnegotiation":
                    // The server asks for the blob fields it lacks or holds in another version.
                    SendXml(context, "BLOBFIELDUPLOADNEGOTIATION", "NEEDBLOBFIELDS", document.SelectNodes("/*/HAVEBLOBFIELDS/BLOBFIELD").Cast<XmlElement>()
                        .Where(b => store.BlobHash(Text(b, "TABLENAME"), Text(b, "FIELDNAME"), Text(b, "GLOBALID")) != Text(b, "HASHSTRING").ToUpperInvariant())
                        .Select(b => new[] { "TABLENAME", Text(b, "TABLENAME"), "FIELDNAME", Text(b, "FIELDNAME"), "GLOBALID", Text(b, "GLOBALID") }));
                    return;
                case "blobfielddownloadnegotiation":
                    // The server offers the blob fields it holds that the program lacks or holds in another version.
                    SendXml(context, "BLOBFIELDDOWNLOADNEGOTIATION", "HAVEBLOBFIELDS", document.SelectNodes("/*/NEEDBLOBFIELDS/BLOBFIELD").Cast<XmlElement>()
                        .Where(b => store.BlobHash(Text(b, "TABLENAME"), Text(b, "FIELDNAME"), Text(b, "GLOBALID")) is string hash && hash != string.Empty && hash != Text(b, "HASHSTRING").ToUpperInvariant())
                        .Select(b => new[] { "TABLENAME", Text(b, "TABLENAME"), "FIELDNAME", Text(b, "FIELDNAME"), "GLOBALID", Text(b, "GLOBALID") }));
                    return;
                case "filenegotiation":
                    var answer = new XmlDocument();
                    answer.LoadXml("<FILENEGOTIATION><HAVEFILES/><NEEDFILES/></FILENEGOTIATION>");
                    foreach (XmlElement file in document.SelectNodes("/*/NEEDFILES/FILE"))
                    {
                        string stored = store.UserFile(Text(file, "UNIQUENAME"));
                        if (stored != null)
                            AddItem(answer, "HAVEFILES", "FILE", "UNIQUENAME", Text(file, "UNIQUENAME"), "EXTENSION", Path.GetExtension(stored).TrimStart('.'));
                    }
                    foreach (XmlElement file in document.SelectNodes("/*/HAVEFILES/FILE"))
                    {
                        if (store.UserFile(Text(file, "UNIQUENAME")) == null)
                            AddItem(answer, "NEEDFILES", "FILE", "UNIQUENAME", Text(file, "UNIQUENAME"));
                    }
                    SendText(context, "text/xml", answer.OuterXml);
                    return;
            }
            context.Response.StatusCode = 404;
        }

        /// <summary>BlobFieldGateway and UserFileGateway: the token uat is MXMEncoder("email=password") of an account.</summary>
        static void Gateway(HttpListenerContext context, string action)
        {
            var query = context.Request.QueryString;
            Account account = FindAccountByToken(query["uat"]);
            if (account == null)
            {
                context.Response.StatusCode = 403;
                return;
            }
            var store = new LogbookStore(account.Folder);
            byte[] data = null;
            switch (action)
            {
                case "getblobfield":
                    data = store.GetBlob(query["tablename"], query["fieldname"], query["globalid"]);
                    break;
                case "putblobfield":
                    store.PutBlob(query["tablename"], query["fieldname"], query["globalid"], ReadBody(context.Request));
                    data = new byte[0];
                    break;
                case "getfile":
                    string file = store.UserFile(query["uniquename"]);
                    data = file == null ? null : File.ReadAllBytes(file);
                    break;
                case "putfile":
                    data = store.PutUserFile(query["uniquename"], query["extension"] ?? string.Empty, ReadBody(context.Request)) ? new byte[0] : null;
                    break;
            }
            if (data == null)
                context.Response.StatusCode = 404;
            else
                Send(context, "application/octet-stream", data.Length == 0 ? data : Gzip(data));
        }

        static string Text(XmlElement parent, string name)
        {
            return parent.SelectSingleNode(name)?.InnerText.Trim() ?? string.Empty;
        }

        static void SendXml(HttpListenerContext context, string root, string list, IEnumerable<string[]> items)
        {
            var answer = new XmlDocument();
            answer.LoadXml("<" + root + "><" + list + "/></" + root + ">");
            foreach (string[] item in items) AddItem(answer, list, "BLOBFIELD", item);
            SendText(context, "text/xml", answer.OuterXml);
        }

        /// <summary>Adds &lt;item&gt;&lt;name1&gt;value1&lt;/name1&gt;...&lt;/item&gt; to the list element.</summary>
        static void AddItem(XmlDocument document, string list, string item, params string[] namesAndValues)
        {
            XmlElement element = document.CreateElement(item);
            for (int i = 0; i + 1 < namesAndValues.Length; i += 2)
                element.AppendChild(document.CreateElement(namesAndValues[i])).AppendChild(document.CreateCDataSection(namesAndValues[i + 1]));
            document.DocumentElement.SelectSingleNode(list).AppendChild(element);
        }

        #endregion

        #region Offsite backup

        static void Offsite(HttpListenerContext context, string action)
        {
            HttpListenerRequest request = context.Request;
            Account account = FindAccount(a => SimpleEncode(a.Email) == request.QueryString["ud"]);
            if (account == null)
            {
                context.Response.StatusCode = 403;
                return;
            }
            string folder = Directory.CreateDirectory(Path.Combine(account.Folder, "offsite")).FullName;
            if (action == "listbackups")
            {
                var xml = new StringBuilder("<?xml version=\"1.0\" encoding=\"utf-8\"?><backups allowedBackups=\"" + OffsiteSafes + "\">");
                for (int safe = 1; safe <= OffsiteSafes; safe++)
                {
                    string file = Path.Combine(folder, safe + ".sbu");
                    xml.AppendFormat("<backup webBackupId=\"{0}\" isEmpty=\"{1}\" dateCreated=\"{2}\"/>", safe, File.Exists(file) ? 0 : 1,
                        File.Exists(file) ? File.GetLastWriteTimeUtc(file).ToString("yyyyMMddTHHmmss", CultureInfo.InvariantCulture) : string.Empty);
                }
                SendText(context, "text/xml", xml.Append("</backups>").ToString());
                return;
            }
            // Safe 0 is the program's link for a safe past the listed ones: it goes into the first empty safe.
            if (!int.TryParse(request.QueryString["s"], out int number) || number < 0 || number > OffsiteSafes)
            {
                context.Response.StatusCode = 404;
                return;
            }
            if (number == 0)
                number = Enumerable.Range(1, OffsiteSafes).FirstOrDefault(s => !File.Exists(Path.Combine(folder, s + ".sbu")));
            string backup = Path.Combine(folder, Math.Max(number, 1) + ".sbu");
            if (action == "putbackup")
            {
                // Chunks arrive in order with their offset; the last one says x-upload-done: yes.
                long offset = long.Parse(request.Headers["x-upload-offset"] ?? "0", CultureInfo.InvariantCulture);
                string part = backup + ".part";
                using (var file = new FileStream(part, offset == 0 ? FileMode.Create : FileMode.OpenOrCreate))
                {
                    file.SetLength(offset);
                    file.Seek(offset, SeekOrigin.Begin);
                    request.InputStream.CopyTo(file);
                }
                if (request.Headers["x-upload-done"] == "yes")
                {
                    File.Delete(backup);
                    File.Move(part, backup);
                }
                Send(context, "text/plain", new byte[0]);
            }
            else if (action == "getbackup" && File.Exists(backup))
            {
                byte[] whole = File.ReadAllBytes(backup);
                int offset = Math.Min(whole.Length, int.Parse(request.Headers["x-download-offset"] ?? "0", CultureInfo.InvariantCulture));
                context.Response.Headers["x-download-filelength"] = whole.Length.ToString(CultureInfo.InvariantCulture);
                Send(context, "application/octet-stream", whole.Skip(offset).Take(DownloadChunk).ToArray());
            }
            else
            {
                context.Response.StatusCode = 404;
            }
        }

        #endregion

        #region Encodings the program uses

        /// <summary>Each character's ASCII code as three digits (the program's StringExtensions.SimpleEncode).</summary>
        public static string SimpleEncode(string value)
        {
            return string.Concat(Encoding.ASCII.GetBytes(value ?? string.Empty).Select(b => b.ToString("000", CultureInfo.InvariantCulture)));
        }

        /// <summary>The program's MXMEncoder.Encode: an XOR checksum, then each byte XOR (0xFF - position), in hex.</summary>
        public static string MXMEncode(string value)
        {
            if (string.IsNullOrEmpty(value)) return string.Empty;
            byte[] bytes = Encoding.ASCII.GetBytes(value);
            byte check = 0;
            var hex = new StringBuilder();
            for (int i = 0; i < bytes.Length; i++)
            {
                hex.AppendFormat("{0:X2}", (byte)(bytes[i] ^ (0xFF - (i + 1) % 256)));
                check ^= bytes[i];
            }
            return check.ToString("X2") + hex;
        }

        public static string Sha256Hex(byte[] data)
        {
            using (var sha = SHA256.Create())
                return string.Concat(sha.ComputeHash(data).Select(b => b.ToString("X2")));
        }

        public static byte[] Gzip(byte[] data)
        {
            using (var memory = new MemoryStream())
            {
                using (var gzip = new GZipStream(memory, CompressionMode.Compress))
                    gzip.Write(data, 0, data.Length);
                return memory.ToArray();
            }
        }

        static byte[] Gunzip(byte[] data)
        {
            using (var gzip = new GZipStream(new MemoryStream(data), CompressionMode.Decompress))
            using (var memory = new MemoryStream())
            {
                gzip.CopyTo(memory);
                return memory.ToArray();
            }
        }

        /// <summary>The request body, unzipped when the program says it sent it gzipped.</summary>
        static byte[] ReadBody(HttpListenerRequest request)
        {
            using (var memory = new MemoryStream())
            {
                request.InputStream.CopyTo(memory);
                byte[] body = memory.ToArray();
                return request.Headers["x-upload-content-gzipped"] == "yes" ? Gunzip(body) : body;
            }
        }

        #endregion

        internal static void SendText(HttpListenerContext context, string type, string text)
        {
            Send(context, type + "; charset=utf-8", Encoding.UTF8.GetBytes(text));
        }

        static void Send(HttpListenerContext context, string type, byte[] data)
        {
            context.Response.ContentType = type;
            context.Response.ContentLength64 = data.Length;
            context.Response.OutputStream.Write(data, 0, data.Length);
        }
    }
}
