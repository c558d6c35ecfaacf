// Stand-in for the game's backend: a plain HTTP server (HttpListener) on 127.0.0.1 that answers the
// .php endpoints OnlineManager and the buttons call, keeping its data in memory for its run. Each
// answer is computed from what was sent; errors use the "@errorN" codes the game reads.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace GameServer
{
    public class Account
    {
        public int userId, loginId, score, female = -1, tutorialStep, playtime;
        public string email, password, birthyear, city = "", heard, name = "";
        public bool confirmed, loggedIn;
        public Dictionary<string, string> data = new Dictionary<string, string>();
        public Dictionary<string, int> intData = new Dictionary<string, int>();
        public Dictionary<string, string> timestamps = new Dictionary<string, string>();
    }

    public class Server : IDisposable
    {
        readonly HttpListener listener = new HttpListener();
        readonly Dictionary<string, Account> accounts = new Dictionary<string, Account>(StringComparer.OrdinalIgnoreCase);
        readonly SortedDictionary<int, string> messages = new SortedDictionary<int, string>();
        readonly object gate = new object();
        int nextUserId = 1, nextLoginId = 100;
        public int Version;
        public string Url { get; private set; }

        // A 1x1 transparent PNG for message images.
        static readonly byte[] BlankImage = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg==");

        /// <summary>Starts on 127.0.0.1 at the given port (0: a free one).</summary>
        public Server(int port = 0, int version = 100000)
        {
            Version = version;
            if (port == 0)
            {
                TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            Url = "http://127.0.0.1:" + port;
            listener.Prefixes.Add(Url + "/");
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        /// <summary>An account as registration and its confirmation leave it.</summary>
        public Account AddAccount(string email, string password)
        {
            lock (gate)
            {
                Register(new Dictionary<string, string> { { "email", email }, { "pass", password } });
                accounts[email].confirmed = true;
                return accounts[email];
            }
        }

        /// <summary>The confirmation mail's link: a registered account may log in once confirmed.</summary>
        public void ConfirmAccount(string email) { lock (gate) accounts[email].confirmed = true; }
        public Account Find(string email) { lock (gate) { Account a; return accounts.TryGetValue(email, out a) ? a : null; } }
        /// <summary>Puts in a mail: id|subject|digitalCode|dateExpiry|imageName|text.</summary>
        public void AddMessage(int id, string subject, string digitalCode, DateTime expiry, string imageName, string text)
        {
            lock (gate) messages[id] = string.Join("|", id, subject, digitalCode, expiry.ToString("yyyy-MM-dd"), imageName, text);
        }

        void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = listener.GetContext(); } catch (Exception) { return; }
                try { Answer(ctx); } catch (Exception e) { Console.Error.WriteLine("GameServer: " + e.Message); }
            }
        }

        void Answer(HttpListenerContext ctx)
        {
            string path = ctx.Request.Url.AbsolutePath;
            if (path.StartsWith("/images/messages/"))
            {
                Reply(ctx, 200, BlankImage, "image/png");
                return;
            }
            Dictionary<string, string> form = new Dictionary<string, string>();
            using (StreamReader reader = new StreamReader(ctx.Request.InputStream, Encoding.UTF8))
                foreach (string pair in reader.ReadToEnd().Split('&').Where(p => p.Length > 0))
                {
                    string[] kv = pair.Split(new[] { '=' }, 2);
                    form[WebUtility.UrlDecode(kv[0])] = kv.Length > 1 ? WebUtility.UrlDecode(kv[1]) : "";
                }
            string text;
            lock (gate) text = Handle(path, form);
            if (text == null) Reply(ctx, 404, Encoding.UTF8.GetBytes("not found"), "text/plain");
            else Reply(ctx, 200, Encoding.UTF8.GetBytes(text), "text/plain");
        }

        static void Reply(HttpListenerContext ctx, int status, byte[] body, string type)
        {
            ctx.Response.StatusCode = status;
            ctx.Response.ContentType = type;
            ctx.Response.ContentLength64 = body.Length;
            ctx.Response.OutputStream.Write(body, 0, body.Length);
            ctx.Response.Close();
        }

        static string Field(Dictionary<string, string> form, string name)
        {
            string v;
            return form.TryGetValue(name, out v) ? v : "";
        }
        static int IntField(Dictionary<string, string> form, string name)
        {
            int v;
            return int.TryParse(Field(form, name), out v) ? v : 0;
        }

        string Handle(string path, Dictionary<string, string> f)
        {
            switch (path)
            {
                case "/gameregistration.php": return Register(f);
                case "/gamelogin.php": return Login(f);
                case "/gameForgotPassword.php":
                {
                    Account a = Find(Field(f, "email"));
                    if (a == null) return "@error3";
                    return a.confirmed ? "Success" : "@error5";
                }
                case "/gamegetversion.php": return Version.ToString();
                case "/gamegetmessage.php":
                {
                    int seen = Math.Max(IntField(f, "lastSeen"), IntField(f, "currentMail"));
                    int newest = messages.Keys.Where(id => id > seen).DefaultIfEmpty(0).Max();
                    return newest == 0 ? "no new messages" : messages[newest];
                }
            }
            Account user = accounts.Values.FirstOrDefault(a => a.userId == IntField(f, "userId") && a.loggedIn);
            if (user == null) return path.StartsWith("/game") && path.EndsWith(".php") ? "@error2" : null;
            bool storing = Field(f, "isStoring") == "1";
            switch (path)
            {
                case "/gamelogout.php":
                    if (IntField(f, "loginId") != user.loginId) return "@error2";
                    user.playtime = Math.Max(user.playtime, IntField(f, "playtime"));
                    user.loggedIn = false;
                    return "Success";
                case "/gameupdatescore.php":
                    user.score = Math.Max(user.score, IntField(f, "experience"));
                    return user.score.ToString();
                case "/gameupdatename.php":
                {
                    if (Field(f, "name") != "") user.name = Field(f, "name");
                    int female = IntField(f, "female");
                    if (female == 0 || female == 1) user.female = female;
                    int step = IntField(f, "tutorialStep");
                    if (user.tutorialStep != -1 && (step == -1 || step > user.tutorialStep)) user.tutorialStep = step;
                    return string.Join("|", user.name, user.female, user.tutorialStep, user.city);
                }
                case "/gameupdatedata.php":
                {
                    string key = Field(f, "key"), value;
                    if (storing) { user.data[key] = Field(f, "dataString"); return "Success"; }
                    return user.data.TryGetValue(key, out value) ? value : "";
                }
                case "/gameupdateintdata.php":
                {
                    string key = Field(f, "key");
                    int value;
                    if (storing) { user.intData[key] = IntField(f, "dataInt"); return "Success"; }
                    return user.intData.TryGetValue(key, out value) ? value.ToString() : "";
                }
                case "/gameupdatetimestamp.php":
                {
                    string level = Field(f, "level"), value;
                    if (storing) { user.timestamps[level] = Field(f, "timestamp"); return "Success"; }
                    return user.timestamps.TryGetValue(level, out value) ? value : "";
                }
            }
            return null;
        }

        string Register(Dictionary<string, string> f)
        {
            string email = Field(f, "email");
            int at = email.IndexOf('@');
            if (at < 1 || email.IndexOf('.', at) < 0) return "@error6";
            if (accounts.ContainsKey(email)) return "@error4";
            if (Field(f, "pass") == "") return "@error3";
            accounts[email] = new Account
            {
                email = email, password = Field(f, "pass"), birthyear = Field(f, "birthyear"),
                city = Field(f, "city"), heard = Field(f, "heard"), userId = nextUserId++
            };
            return "Success";
        }

        string Login(Dictionary<string, string> f)
        {
            Account a = Find(Field(f, "email"));
            if (a == null) return "@error3";
            if (a.password != Field(f, "pass")) return "@error1";
            if (!a.confirmed) return "@error7";
            a.loginId = nextLoginId++;
            a.loggedIn = true;
            if (f.ContainsKey("playtime")) a.playtime = Math.Max(a.playtime, IntField(f, "playtime"));
            return a.userId + "|" + a.loginId;
        }

        public void Dispose()
        {
            listener.Stop();
            listener.Close();
        }
    }
}
