using System;
using System.IO;
using System.Net;

namespace Org.Melrotor.MisaTo.NortaRio
{
    /// <summary>
    /// HTTP requests of the suite (update check, time-stamps, OCSP, CRLs, news), through the proxy
    /// of the connection settings. Where the environment variable MISATO_SERVER is set (such as
    /// http://127.0.0.1:8780), every request to a host that is not this machine goes to that
    /// server instead, with the same path and query.
    /// </summary>
    public class Connection
    {
        public static ConnectionConfig defaultConnectionConfig = new ConnectionConfig();

        private static string redirect(string url)
        {
            string server = Environment.GetEnvironmentVariable("MISATO_SERVER");
            Uri uri = new Uri(url);
            if (String.IsNullOrEmpty(server) || uri.IsLoopback) return url;
            return server.TrimEnd('/') + uri.PathAndQuery;
        }

        public byte[] DoGet(string url)
        {
            HttpWebRequest req = create(url);
            req.Method = "GET";
            int status = 0;
            return read(req, ref status);
        }

        public byte[] DoPost(string url, byte[] data, string contentType, string accept)
        {
            return DoPost(url, data, contentType, accept, null, null);
        }

        public byte[] DoPost(string url, byte[] data, string contentType, string accept, string user, string pass)
        {
            int status = 0;
            return DoPost(url, data, contentType, accept, user, pass, ref status);
        }

        public byte[] DoPost(string url, byte[] data, string contentType, string accept, string user, string pass, ref int status)
        {
            HttpWebRequest req = create(url);
            req.Method = "POST";
            req.ContentType = contentType;
            if (!String.IsNullOrEmpty(accept)) req.Accept = accept;
            if (!String.IsNullOrEmpty(user)) req.Credentials = new NetworkCredential(user, pass);
            req.ContentLength = data.Length;
            using (Stream s = req.GetRequestStream()) s.Write(data, 0, data.Length);
            return read(req, ref status);
        }

        private static HttpWebRequest create(string url)
        {
            HttpWebRequest req = (HttpWebRequest)WebRequest.Create(redirect(url));
            req.Proxy = defaultConnectionConfig.getWebProxy();
            req.Timeout = 30000;
            return req;
        }

        private static byte[] read(HttpWebRequest req, ref int status)
        {
            using (HttpWebResponse resp = (HttpWebResponse)req.GetResponse())
            using (MemoryStream ms = new MemoryStream())
            {
                status = (int)resp.StatusCode;
                resp.GetResponseStream().CopyTo(ms);
                return ms.ToArray();
            }
        }
    }

    /// <summary>
    /// The proxy settings: "proxy=host:port;auto=true|false", with no spaces, as the updater
    /// receives them on its command line. auto uses the system's proxy; an empty proxy with auto
    /// off goes direct. Saved for the user in the registry.
    /// </summary>
    public class ConnectionConfig
    {
        private const string key = "Software\\Melrotor Systems\\MisaTo";
        public string proxy = "";
        public bool auto = true;

        public string SerializeAsString()
        {
            return "proxy=" + proxy + ";auto=" + (auto ? "true" : "false");
        }

        public static ConnectionConfig Deserialize(string s)
        {
            ConnectionConfig c = new ConnectionConfig();
            foreach (string pair in (s ?? "").Split(';'))
            {
                string[] kv = pair.Split(new char[] { '=' }, 2);
                if (kv.Length < 2) continue;
                if (kv[0] == "proxy") c.proxy = kv[1];
                if (kv[0] == "auto") c.auto = kv[1] == "true";
            }
            return c;
        }

        public static ConnectionConfig Load()
        {
            using (Microsoft.Win32.RegistryKey rk = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(key))
                return Deserialize(rk == null ? null : rk.GetValue("Connection") as string);
        }

        public void Save()
        {
            using (Microsoft.Win32.RegistryKey rk = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(key))
                rk.SetValue("Connection", SerializeAsString());
        }

        public IWebProxy getWebProxy()
        {
            if (!Utils.isEmpty(proxy)) return new WebProxy("http://" + proxy);
            return auto ? WebRequest.GetSystemWebProxy() : null;
        }
    }
}
