using System;
using System.IO;
using System.Net;

namespace Actualizador
{
	/// <summary>
	/// The updater's own copy of NortaRio's Connection (the updater references no NortaRio, it replaces it):
	/// GET through the proxy settings the center hands over in -proxy=. When the environment variable
	/// MISATO_SERVER is set (e.g. http://127.0.0.1:8780), scheme://host[:port] of every URL to a host that is
	/// not this machine is replaced by it.
	/// </summary>
	public class Connection
	{
		public static ConnectionConfig defaultConnectionConfig = new ConnectionConfig();

		public byte[] DoGet(string url)
		{
			HttpWebRequest request = (HttpWebRequest)WebRequest.Create(Redirect(url));
			request.Proxy = defaultConnectionConfig.getWebProxy();
			request.Credentials = CredentialCache.DefaultCredentials;
			using (WebResponse response = request.GetResponse())
			using (Stream stream = response.GetResponseStream())
			using (MemoryStream ms = new MemoryStream())
			{
				stream.CopyTo(ms);
				return ms.ToArray();
			}
		}

		public static string Redirect(string url)
		{
			string server = Environment.GetEnvironmentVariable("MISATO_SERVER");
			Uri uri = new Uri(url);
			if (string.IsNullOrEmpty(server) || uri.IsLoopback)
				return url;
			return server.TrimEnd('/') + uri.PathAndQuery;
		}
	}

	/// <summary>
	/// Proxy settings as NortaRio's ConnectionConfig.SerializeAsString writes them: key=value pairs joined
	/// by ';' with no spaces, keys proxy (host:port or empty) and auto (true: the system's proxy). A proxy given
	/// wins; an empty proxy with auto off goes direct.
	/// </summary>
	public class ConnectionConfig
	{
		public string proxy = "";
		public bool auto = true;

		public static ConnectionConfig Deserialize(string text)
		{
			ConnectionConfig config = new ConnectionConfig();
			foreach (string pair in (text ?? "").Split(';'))
			{
				int eq = pair.IndexOf('=');
				if (eq < 0)
					continue;
				string key = pair.Substring(0, eq), value = pair.Substring(eq + 1);
				if (key == "proxy")
					config.proxy = value;
				else if (key == "auto")
					config.auto = value == "true";
			}
			return config;
		}

		public IWebProxy getWebProxy()
		{
			if (!string.IsNullOrEmpty(proxy))
				return new WebProxy("http://" + proxy);
			return auto ? WebRequest.GetSystemWebProxy() : null;
		}
	}
}
