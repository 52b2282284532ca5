using System;
using System.Collections;
using System.IO;
using System.Windows.Forms;

namespace Actualizador
{
	/// <summary>
	/// Entry point of the updater. The center starts it as
	/// Actualizador.exe -lang=xx -code=CODE -proxy=CONFIG [-delete -rerun="path of the center"].
	/// </summary>
	public static class Program
	{
		public static string language = "es";
		public static string code = "";
		/// <summary>Every -name=value argument (and delete=true for -delete), for ${name} in the install parameters.</summary>
		public static Hashtable ht = new Hashtable();

		private static InfoForm form;

		[STAThread]
		public static void Main(string[] args)
		{
			parseArgs(args);
			Application.EnableVisualStyles();
			form = new InfoForm();
			Application.Run(form);
		}

		public static void parseArgs(string[] args)
		{
			ht = new Hashtable();
			foreach (string arg in args)
			{
				if (!arg.StartsWith("-"))
					continue;
				int eq = arg.IndexOf('=');
				string key = eq < 0 ? arg.Substring(1) : arg.Substring(1, eq - 1);
				ht[key] = eq < 0 ? "true" : arg.Substring(eq + 1).Trim('"');
			}
			if (ht.ContainsKey("lang"))
				language = ((string)ht["lang"]).ToLower();
			if (ht.ContainsKey("code"))
				code = (string)ht["code"];
			if (ht.ContainsKey("proxy"))
				Connection.defaultConnectionConfig = ConnectionConfig.Deserialize((string)ht["proxy"]);
		}

		/// <summary>The files are downloaded and checked: start the installer.</summary>
		public static void gestionaCierre()
		{
			Exports.SetExecutable(Path.GetTempPath() + InfoForm.comand);
			form.pruebaInstall();
		}

		public static void Close()
		{
			form.timeIco.Stop();
			form.notifyIcon1.Visible = false;
			Application.Exit();
		}
	}
}
