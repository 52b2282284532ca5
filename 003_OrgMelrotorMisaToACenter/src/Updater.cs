/*
 * Asks a remote service which versions of the main program and of each upgradable plugin are
 * current, and decides whether to launch an external updater. check_back posts the installed
 * versions as URL-encoded JSON and rebuilds the shared data list from the JSON reply. check_finish
 * then turns each entry into flags in the shared status dictionary by comparing version strings
 * with the nested version class. The canUpdate overloads read only status and data, so their
 * answers come from the most recent check; update then starts Actualizador.exe and ends this
 * process.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Diagnostics;
using Org.Melrotor.MisaTo.NortaRio;
using Org.Melrotor.MisaTo.ACenter.Properties;
using System.Windows.Forms;
using System.Reflection;
using Jayrock.Json;
using Jayrock.Json.Conversion;
using System.Web;
using System.IO;

namespace Org.Melrotor.MisaTo.ACenter
{
    class Updater
    {
		/// <summary>
		/// Updater executable name, looked up in the folder of the running executable by
		/// getUpdaterPath.
		/// </summary>
		const string NAME_ACTUALIZADOR = "Actualizador.exe";

		/// <summary>
		/// One product entry from the server reply. product_version is the installed version (this
		/// assembly's for the main program, the plugin's reported one otherwise), min_version and
		/// last_version come from minVersion and lastVersion, and forDelete is true for any
		/// forDelete value other than "0". Fields the reply leaves out stay null or false.
		/// </summary>
		public class version_data
		{
			public string guid;
			public string product_version;
			public string URLupdate;
            public version min_version;
            public version last_version;
			public bool forDelete = false;
		}

        /// <summary>
        /// Per-guid result of update_Updated_status. needUpdate is set when the installed version
        /// is older than min_version, thereIsUpdate when it is older than last_version; skipUpdate
        /// is set only for the main program.
        /// </summary>
        public class update_status
        {
            public bool needUpdate = false;         // El usuaruio debe actualizar.
            public bool thereIsUpdate = false;      // Hay alguna actualización.
            public bool skipUpdate = false;
            public version_data vdata = null;
        }

		/// <summary>
		/// Rebuilt by check_back from each reply and searched by getPlugin.
		/// </summary>
		public static List<version_data> data = initialize_data();

		private static List<version_data> initialize_data()
		{
			List<version_data> datos = new List<version_data>();

			return datos;
		}

        public class DictionaryStatus : Dictionary<string, update_status>
        {
        }

        /// <summary>
        /// Keyed by guid. Entries are only added and flags only set to true, so a new check keeps
        /// earlier flags unless clearPrevDataFlags replaces the dictionary first.
        /// </summary>
        public static DictionaryStatus status = new DictionaryStatus();

		/// <summary>
		/// Linear search returning the first entry whose guid matches exactly, or null when none
		/// does.
		/// </summary>
		public static version_data getPlugin(string id)
		{
			foreach (version_data vdata in data)
			{
				if (vdata.guid == id)
					return vdata;
			}
			return null;
		}

		/// <summary>
		/// Parsed version string, kept as segments split on '.', each split again into runs of
		/// ASCII digits and runs of other characters; compare orders two such values and ToString
		/// rejoins them.
		/// </summary>
		public class version
		{
			string[][] data;	// En cada posición del array mayor llevamos un string
								// por cada sub-versión (fragmento separado por '.')
								// El desglose todo en minúcula.
								// Y además, cada subversión está dividida en sus
								// diferentes fragmentos de letras y números separados.

			bool isNumeric(string val)
			{
			  // Parses with NumberStyles.Any in the current culture; partial_compare uses it only
			  // to decide whether two runs are compared as integers.
			  double result;
			  return double.TryParse(val, 
				 System.Globalization.NumberStyles.Any,
				 System.Globalization.CultureInfo.CurrentCulture, 
				 out result);
			}

			string[] splitNumberAndChar(string st)
			{
				const int NUMER = 0;
				const int CHAR = 1;
				int mode;
				int pos = 0;
				int ini = -1;
				ArrayList strings = new ArrayList();

				if (st.Length > 0)
				{
					// The starting mode is the opposite of the first character's kind, so the
					// first character always takes the split branch, which only records ini = 0
					// because ini is still -1 and nothing is added yet.
					if (st[pos] >= '0' && st[pos] <= '9')
						mode = CHAR;
					else
						mode = NUMER;

					while (pos < st.Length)
					{
						bool nextIsNumber = (st[pos] >= '0' && st[pos] <= '9');

						// A character whose kind differs from the current run closes that run at
						// pos - 1 and starts a new one at pos. For "rc10": "rc" is added when '1'
						// arrives, and "10" is added after the loop.
						if (nextIsNumber ^ (mode == NUMER))
						{
							// Hay que hacer split:
							if (ini >= 0)
							{
								int end = (pos - 1);
								strings.Add(st.Substring(ini, end - ini + 1));
							}

							ini = pos;
							mode = (nextIsNumber) ? NUMER : CHAR;
						}
	
						pos++;
					}
				}

				// Adds the final run, which the loop never closes: "3b23-5" yields
				// "3","b","23","-","5". An empty segment has no run.
				if (ini >= 0 && ini < st.Length)
				{
					strings.Add(st.Substring(ini, st.Length - ini));
				}

				return (string[]) strings.ToArray(typeof(string));
			}

			/// <summary>
			/// Splits on '.', so "1..2" has an empty middle segment with no runs. If cadena is
			/// null, Split throws, the message is logged and data stays null; compare on such a
			/// value then throws inside its try and returns 0.
			/// </summary>
			public version(string cadena)
			{
				try
				{
                    string[] versions = cadena.Split('.');
                    data = new string[versions.Length][];

                    for (int a = 0; a < versions.Length; a++)
                    {
                        data[a] = splitNumberAndChar(versions[a]);
                    }
				}
				catch (Exception ex)
				{
					LogReg.Log(ex.Message);
				}
			}

			/// <summary>
			/// Same sign convention as compare: -1 when p1 is newer, 1 when p2 is newer. Two
			/// numeric runs compare as integers, so "10" beats "9" even though it sorts first as
			/// text; any other pair compares lower-cased with string CompareTo, which uses the
			/// current culture.
			/// </summary>
			int partial_compare(string[] p1, string[] p2)
			{
				int minim = Math.Min(p1.Length, p2.Length);
				int i;

				for (i = 0; i < minim; i++)
				{
					// Caso especial: Son valores numéricos
					if (isNumeric(p1[i]) && isNumeric(p2[i]))
					{
						// int.Parse throws on a digit run beyond the int range; the exception is
						// caught and logged in compare, which then returns 0.
						int val1 = int.Parse(p1[i]);
						int val2 = int.Parse(p2[i]);

						if (val1 > val2)
							return -1;
						else if (val1 < val2)
							return 1;
					}
					else
					{
						int comp = p1[i].ToLower().CompareTo(p2[i].ToLower());

						if (comp > 0)
							return -1;
						else if (comp < 0)
							return 1;
					}
				}

				// Son iguales hasta el minimo
                if (p1.Length > minim)
                {
                    // p1 tiene más subversiones
                    if (isNumeric(p1[minim]))
                        return -1; // Es igual y la nueva tiene +, este caso la nueva es "inferior"
                    return (1); // Nueva versión: Rc1, Beta, Alfa, etc...
                }   
                
                // Cosos con igualdad hasta el mínimo y uno de los dos con + subdivisiones
                if (p2.Length > minim)
                {
                    // With a common prefix the longer side wins only if its next run is a number:
                    // ["rc"] against ["rc","2"] gives 1 (p2 newer), while ["1"] against
                    // ["1","beta"] gives -1 because "1beta" counts as older than "1".
                    if (isNumeric(p2[minim]))
                        return 1;
                    return -1; // Es igual y la nueva tiene +, este caso la nueva es "inferior"
                }
			
				// Versiones iguales
				return 0;
			}

            /// <summary>
            /// Compara con un número mayor que 0 o menor que 0
            /// dependiendo si es mayor o menor... si son iguales
            /// entonces retorna 0. Las versiones se comparan como
            /// objetos version.
            /// 
            /// Se separan los caracteres y numeros entre cada '.'
            /// de forma que:
            /// "1.2.3b23-5" seria igual a:
            /// 1
            /// 2
            /// 3 "b" 23 "-" 5
            /// y es el que usa la función compare para ver si una
            /// es menor o mayor que otra.
            /// Los números se comparan como enteros y las letras como
            /// caracteres en minúscula.
            /// Una versión de más "Nº" es inferior que una de final
            /// inferior a "Nº", ej,
            /// 1.2 es inferior que 1.2.3
            /// 1.2.1beta es inferior 1.2.1
            /// </summary>
            /// <param name="cmp"></param>
            /// <returns></returns>
			public int compare(version cmp)
			{
				// Positive means cmp is newer than this, negative means this is newer, 0 means
				// equal. 0 is also returned when comparison throws, for example when cmp is null or
				// a digit run overflows int.Parse, so callers testing "> 0" never count it as newer.
				try {
                    // Segments are compared in order and the first non-zero partial_compare
                    // decides; if all shared segments match, the side with more segments is newer,
                    // so this "1.2.3" against cmp "1.2" gives -1.
                    int minim = Math.Min(data.Length, cmp.data.Length);
                    int i;
					int val;

                    for (i = 0; i < minim; i++)
                    {
						val = partial_compare(data[i], cmp.data[i]);
						if (val != 0)
							return val;
                    }

                    // Son iguales hasta el minimo
                    if (data.Length > minim)
                        return -1;
					
                    // Son iguales hasta el minimo
                    if (cmp.data.Length > minim)
                        return 1;

                    // Versiones iguales
                    return 0;
				}
                catch (Exception ex)
                {
					LogReg.Log(ex.Message);
					return 0;
                }
			}

			/// <summary>
			/// Rejoins segments with '.' in lower case, and the runs of a segment are concatenated
			/// back without separators, so "1.2.RC1" becomes "1.2.rc1".
			/// </summary>
			public override string ToString()
			{
                StringBuilder output = new StringBuilder();

                for (int i = 0; i < data.Length; i++)
                {
                    if (i != 0)
                    {
                        output.Append(".");
                    }

                    for (int t = 0; t < data[i].Length; t++)
                    {
                        output.Append(data[i][t].ToLower());
                    }
                }

                return output.ToString();
			}
		}

        static bool requestReturn = false;

        /// <summary>
        /// Version of the executing assembly; it is sent to the server and used as the main
        /// program's installed version.
        /// </summary>
        public static string AssemblyVersion
        {
            get
            {
                //retrieve the version information
                Assembly myAssembly = Assembly.GetExecutingAssembly();
                AssemblyName myAssemblyName = myAssembly.GetName();
                return myAssemblyName.Version.ToString();
            }
        }

        /// <summary>
        /// Adapters that let check_back match the delegate types of both background worker classes;
        /// the worker argument is ignored.
        /// </summary>
        private static void check_back(MyBackgroundWorker2 my)
        {
            check_back();
        }

        private static void check_back(MyBackgroundWorker my)
        {
            check_back();
        }

        /// <summary>
        /// Builds the request, posts it and rebuilds data from the reply; any exception is logged
        /// and ends the method, so entries added before it stay in data.
        /// </summary>
        private static void check_back()
        {
            // A failed request or bad JSON leaves no answer, not the previous one.
            data.Clear();
            try {
                Connection conn = new Connection();
                // The request maps a name to a parameter set: "misato" for the main program, then
                // the pluginName of each upgradable plugin.
                var arguments = new Dictionary<string, object>();

                // Añadimos MisaTo como valor por defecto.
                var parameters = new Dictionary<string, string>();
                parameters.Add("code", Program.misato_code);
                parameters.Add("userid", Settings.Default.uniqueID);
                parameters.Add("version", AssemblyVersion);
                parameters.Add("lang", Utils.oldCulture);
                parameters.Add("country", Utils.getCountry());
                arguments.Add("misato", parameters);

				foreach (KeyValuePair<string, PluginBase.PluginConnect.PluginInfo> item in Program.upgrade_plugins)
				{
					// Only the first plugin with a given pluginName is sent; later ones with the
					// same name, and any plugin named "misato", are left out. Plugin entries carry
					// no country.
					if (arguments.ContainsKey(item.Value.pluginName) == false)
					{
						parameters = new Dictionary<string, string>();
						parameters.Add("code", item.Key);
						parameters.Add("userid", Settings.Default.uniqueID);
						parameters.Add("version", item.Value.version);
						parameters.Add("lang", Utils.oldCulture);

                        arguments.Add(item.Value.pluginName, parameters);
					}
                }

                var info = new Dictionary<string, object>
                {
                    { "data", arguments }
                };

                // The body is "data=" followed by the URL-encoded JSON of arguments; the reply is
                // decoded as UTF-8 and parsed as one JSON object.
                byte[] dt = conn.DoPost("https://www.products.example/cgi-bin/products/index.php", PostSerializeArguments(info),
                    "application/x-www-form-urlencoded", "");
                string datos = Encoding.UTF8.GetString(dt);

                JsonReader reader = new JsonTextReader(new StringReader(datos));
                reader.Read();

                JsonObject main = new JsonObject();
                main.Import(reader);

                // Each top-level member name of the reply is a guid. The main program's entry
                // takes its installed version from this assembly; other guids are kept only if
                // they are keys of upgrade_plugins.
                foreach (JsonMember first in main)
                {
                    version_data vdataitem = new version_data();
                    String guid = first.Name;

                    if (guid == Program.misato_code)
                    {
                        vdataitem.product_version = Assembly.GetExecutingAssembly().GetName().Version.ToString();
                    }
                    else
                    {
                        if (Program.upgrade_plugins.ContainsKey(guid) == false)
                            continue;

                        vdataitem.product_version = Program.upgrade_plugins[guid].version;
                    }

                    // The cast throws if a member's value is not a JSON object, which stops
                    // parsing and keeps the entries added so far.
                    JsonObject jobj = (JsonObject)first.Value;

                    if (jobj.Contains("minVersion"))
                        vdataitem.min_version = new version(jobj["minVersion"].ToString());
                    if (jobj.Contains("lastVersion"))
                        vdataitem.last_version = new version(jobj["lastVersion"].ToString());
                    if (jobj.Contains("URLUpdate"))
                        vdataitem.URLupdate = jobj["URLUpdate"].ToString();
					if (jobj.Contains("forDelete"))
						vdataitem.forDelete = (jobj["forDelete"].ToString() != "0");
					vdataitem.guid = guid;
                    data.Add(vdataitem);
                }

                LogReg.Log("Obtenida respuesta de " + data.Count.ToString() + " plugins");
            } catch (Exception ex) 
            {
                LogReg.Log(ex.Message);
            }
        }

        /// <summary>
        /// Each value is exported to JSON text and encoded with UrlEncodeUnicode; keys go in as
        /// they are and pairs are joined with '&amp;', so the single "data" key yields a body
        /// without '&amp;'.
        /// </summary>
        private static byte[] PostSerializeArguments(Dictionary<string, Object> arguments)
        {
            var sb = new StringBuilder();
            var first = true;
            foreach (var argument in arguments)
            {
                if (first)
                    first = false;
                else
                    sb.Append('&');
                sb.Append(argument.Key);
                sb.Append('=');
                var value = argument.Value;
                var text = new StringBuilder();
                JsonConvert.Export(value, text);
                sb.Append(HttpUtility.UrlEncodeUnicode(text.ToString()));
            }
            return Encoding.UTF8.GetBytes(sb.ToString());
        }

        /// <summary>
        /// Adapter for the MyBackgroundWorker completion delegate; the worker argument is ignored.
        /// </summary>
        private static void check_finish(MyBackgroundWorker my)
        {
            check_finish();
        }

        /// <summary>
        /// Creates the guid's status entry on first sight, then raises flags only when the reply
        /// gave a URLUpdate, storing the main program's URL in settings. With product 1.2 and
        /// last_version 1.3, compare returns 1 and thereIsUpdate is set; a missing last_version or
        /// min_version makes compare return 0, so that flag stays false.
        /// </summary>
        private static void update_Updated_status(version_data data)
        {
            if (data == null)
                return;
            
            if (status.ContainsKey(data.guid) == false)
            {
                update_status upstat = new update_status();
                upstat.vdata = data;
                status.Add(data.guid, upstat);
            }

            update_status actualstat = status[data.guid];

            if ((data != null) && (Utils.isEmpty(data.URLupdate) == false))
            {
                if (data.guid == Program.misato_code)
                {
                    Settings.Default.URLUpdate = data.URLupdate;
                }

                version versionproducto = new version(data.product_version);

                if (versionproducto.compare(data.last_version) > 0)
                {
                    actualstat.thereIsUpdate = true;
                }

                if (versionproducto.compare(data.min_version) > 0)
                {
                    actualstat.needUpdate = true;
                }

                // Hemos hecho un sonado de versión ???
                try
                {
                    // skipUpdate is set when the saved lastVersUpd is the same as or newer than
                    // last_version: saved 2.0 against offered 2.0 gives compare 0 and sets it. Any
                    // failure while reading the saved value is swallowed.
                    if ((data.guid == Program.misato_code) && (Utils.isEmpty(Settings.Default.lastVersUpd) == false))
                    {
                        version versionsaved = new version(Settings.Default.lastVersUpd);

                        if (versionsaved.compare(data.last_version) <= 0)
                        {
                            actualstat.skipUpdate = true;
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Evaluates the main program first, then each upgradable plugin other than it; a guid with
        /// no entry in data gets no status, and canUpdate reports false for it.
        /// </summary>
        private static void check_finish()
        {
            version_data aux = getPlugin(Program.misato_code);

            if (aux != null)
            {
                update_Updated_status(aux);
            }

            foreach (KeyValuePair<string, PluginBase.PluginConnect.PluginInfo> item in Program.upgrade_plugins)
            {
                if (item.Key == Program.misato_code)
                    continue;

                aux = getPlugin(item.Key);

                if (aux != null)
                {
                    update_Updated_status(aux);
                }
            }


        }

        /// <summary>
        /// With onlyIfNeeded false, any update counts and skipUpdate is ignored; with it true, only
        /// needUpdate counts and skipUpdate blocks even a needed update. Example: needUpdate false
        /// and thereIsUpdate true give true for false and false for true.
        /// </summary>
        public static bool canUpdate(string guid, bool onlyIfNeeded)
        {
            if (!status.ContainsKey(guid))
                return false;

            update_status updateInfo = status[guid];

            if ((updateInfo.needUpdate == false) && (updateInfo.thereIsUpdate == false))
                return false;

            if (updateInfo.needUpdate == false)
            {
                if (onlyIfNeeded)
                    return false;
            }

            if (updateInfo.skipUpdate)
            {
                if (onlyIfNeeded)
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Checks the main program first, then each plugin, and returns true at the first that
        /// qualifies.
        /// </summary>
        public static bool canUpdate(bool onlyIfNeeded)
        {
            if (canUpdate(Program.misato_code, onlyIfNeeded))
                return true;

            foreach (KeyValuePair<string, PluginBase.PluginConnect.PluginInfo> item in Program.upgrade_plugins)
            {
                if (canUpdate(item.Key, onlyIfNeeded))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Describes which product update should act on: code is its guid, isPlugin and isDelete
        /// describe it, and uninstallCode returns code until something assigns it.
        /// </summary>
        public class update_result 
        {
			public void Initialize()
			{
				canUpdate = false;
				isPlugin = false;
                isDelete = false;
				code = null;
				uninstallCode = null;
            }

            public bool canUpdate = false;
            public bool isPlugin = false;
			public bool isDelete = false;
            public string code = null;

			private string _uninstallCode = null;

			public string uninstallCode
			{
				get {
					if (_uninstallCode == null)
						return code;
					return _uninstallCode;
                }
				set
				{
					_uninstallCode = value;
				}
			}
        } 

		/// <summary>
		/// Plugins are checked before the main program and the first qualifying one is returned.
		/// Plugins missing from data are skipped, as are those marked forDelete unless
		/// searchDeletionToo is true. When nothing qualifies, r keeps its Initialize values, so
		/// canUpdate is false.
		/// </summary>
		public static update_result canUpdate(bool onlyIfNeeded, bool searchDeletionToo)
		{
			update_result r = new update_result();

			r.Initialize();

			foreach (KeyValuePair<string, PluginBase.PluginConnect.PluginInfo> item in Program.upgrade_plugins)
			{
				if (item.Key == Program.misato_code)
					continue;

				if (getPlugin(item.Key) == null)
					continue;

				if ((!searchDeletionToo) && (getPlugin(item.Key).forDelete))
					continue;

				if (canUpdate(item.Key, onlyIfNeeded))
				{
					r.isPlugin = true;
					r.canUpdate = true;
					try
					{
						// The uninstall code comes from the plugin's data dictionary. If it is not
						// a string, the cast error is swallowed and uninstallCode falls back to
						// code.
						if (item.Value.data.ContainsKey("uninstallCode"))
							r.uninstallCode = (string)item.Value.data["uninstallCode"];
					}
					catch
					{
					}

					r.code = item.Key;
					// isDelete makes update send uninstallCode and the delete arguments instead of
					// code.
					r.isDelete = getPlugin(item.Key).forDelete;
					return r;
				}
			}

			if (canUpdate(Program.misato_code, onlyIfNeeded))
			{
				r.canUpdate = true;
				r.code = Program.misato_code;
				return r;
			}

			return r;
		}

		/// <summary>
		/// Picks the target with deletions included and starts the updater with the language, the
		/// product code and the serialized proxy configuration; a deletion adds -delete and this
		/// executable's path as -rerun.
		/// </summary>
		public static void update(bool onlyIfNeeded)
        {
			update_result ur = canUpdate(onlyIfNeeded, true);

			if (ur.canUpdate == false)
				return;

			try
			{
                Process p = null;
                string arguments;
                bool startFailed = false;

				try
				{
					arguments = "-lang=" + Utils.getCulture() + " -code=" + (ur.isDelete ? ur.uninstallCode : ur.code) +
						" -proxy=" + Connection.defaultConnectionConfig.SerializeAsString() + 
						(ur.isDelete ? " -delete -rerun=\"" + Assembly.GetExecutingAssembly().Location + "\"" : "");
					string upPath = getUpdaterPath();

					p = Process.Start(upPath, arguments);
				}
				catch
				{
					startFailed = true;
				}

				// An updater that has already exited by this point counts as a failed start and
				// only shows a message; otherwise this process exits with code 0.
				if ((startFailed) || ((p != null) && (p.HasExited)))
				{
					MessageBox.Show("No pudo iniciarse el instalador");
				}
				else
				{
					Environment.Exit(0);
				}
			}
			catch (Exception ex)
			{
				LogReg.Log(ex.Message);
			}
        }

        /// <summary>
        /// Builds the path of Actualizador.exe inside the folder of the running executable.
        /// </summary>
        private static string getUpdaterPath()
        {
            DirectoryInfo dpath = Directory.GetParent(Application.ExecutablePath);
            char dirSeparator = Path.DirectorySeparatorChar;

            return dpath.ToString() + dirSeparator + NAME_ACTUALIZADOR;
        }

		static MyBackgroundWorker2.MyBackEndDelegate l;
        /// <summary>
        /// Runs check_back on the worker while the form is locked, then calls check_finish on this
        /// thread once RunAndLockForm returns, so status reflects whatever data holds at that
        /// moment.
        /// </summary>
        public static void check(Form f)
        {
            MyBackgroundWorker2 back2 = new MyBackgroundWorker2(check_back);
            back2.RunAndLockForm(f);
            check_finish();
        }

        /// <summary>
        /// The completion delegate calls check_finish before gate, so gate can read fresh flags
        /// through canUpdate.
        /// </summary>
        public static void check(MyBackgroundWorker2.MyBackEndDelegate gate)
        {
            MyBackgroundWorker2 back2 = new MyBackgroundWorker2(check_back, (MyBackgroundWorker2 my) =>
                {
                    check_finish();
                    gate(my);
                });
            back2.Run();
            
            return;
        }

        /// <summary>
        /// check_back runs on the worker and check_finish runs when it completes; the caller gets
        /// no callback.
        /// </summary>
        public static void check()
        {
			MyBackgroundWorker back = new MyBackgroundWorker(check_back, check_finish);
			back.RunWorkerAsync(null);
        }

        private static System.Timers.Timer temporizadorClose;

        /// <summary>
        /// Always answers true.
        /// </summary>
        public static bool requestCloseFromActualizador()
        {
            return true;
        }

        private static void requestClose_invoke()
        {
        }

        /// <summary>
        /// Ends the process 1200 ms later from the timer's Elapsed handler, which
        /// System.Timers.Timer raises on a thread-pool thread; each call replaces temporizadorClose
        /// with a new timer.
        /// </summary>
        public static void performCloseFromActualizador()
        {
            temporizadorClose = new System.Timers.Timer();
            temporizadorClose.Interval = 1200;
            temporizadorClose.Elapsed += new System.Timers.ElapsedEventHandler(temporizadorClose_Elapsed);
            temporizadorClose.Start();
        }

        private static void temporizadorClose_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            temporizadorClose.Stop();
			Environment.Exit(0);
		}

        /// <summary>
        /// Clears earlier flags, disables the control behind a wait window and runs the check; the
        /// control is cast to Form, so it must be one. Afterwards any update, optional or needed,
        /// opens the Actualizacion dialog, and otherwise a no-update message from resources is
        /// shown.
        /// </summary>
        public static void searchForUpdates(Control c)
        {
            clearPrevDataFlags();
            CertWait cw = new CertWait(Program.resmgrCenter.GetString("searchUpdWait"), global::Org.Melrotor.MisaTo.ACenter.Properties.Resources.buscandoactualizaciones);
            cw.WaitForEnable = 1;
            cw.WaitForDisable = 4000;
            c.Enabled = false;
            cw.Show(c);
            cw.Focus();
            check((Form)c);
            cw.Close();
            cw = null;
            c.Enabled = true;
            c.Focus();

            if (canUpdate(false))
            {
                Actualizacion updF = new Actualizacion(false);
                updF.ShowDialog();
                updF.Dispose();
            }
            else 
            {
                MessageBox.Show(Program.resmgrCenter.GetString("thereNotUpdate"), Program.resmgrCenter.GetString("thereNotUpdateTittle"), MessageBoxButtons.OK);
            }
        }

        /// <summary>
        /// Background variant: once the check completes, only needed updates, deletions included,
        /// open the dialog, and nothing is shown when there are none.
        /// </summary>
        public static void searchForUpdates()
        {
            clearPrevDataFlags();
            check((MyBackgroundWorker2 my) => 
                {
					update_result u = canUpdate(true, true);

                    if (u.canUpdate)
                    {
                        Actualizacion updF = new Actualizacion(true, u.isPlugin, u.isDelete);
                        updF.ShowDialog();
                        updF.Dispose();
                    }
                });
        }

		/// <summary>
		/// Replacing the dictionary drops every flag from earlier checks, since
		/// update_Updated_status only ever sets flags to true.
		/// </summary>
		public static void clearPrevDataFlags()
		{
			// Limpiamos los flags de versiones anteriores
			status = new DictionaryStatus();
		}
    }
}
