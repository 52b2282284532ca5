using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Resources;
using System.Reflection;
using System.Globalization;
using System.Runtime.InteropServices;
using Org.Melrotor.MisaTo.ACenter.Properties;

using Org.Melrotor.MisaTo.NortaRio;
using System.Configuration;

namespace Org.Melrotor.MisaTo.ACenter
{
    /// <summary>
    /// Startup for the configuration center. Main must run on an STA thread for Windows Forms. The
    /// static fields below are filled during startup and read by the main window.
    /// </summary>
    static class Program
    {
        /// <summary>
        /// Código que identifica el producto.
        /// </summary>
        public static string misato_code = getAssemblyGuid();

        /// <summary>
        /// Manejador de recursos, donde están los textos.
        /// </summary>
        public static System.Resources.ResourceManager resmgrCenter = null;

        /// <summary>
        /// Indica si el centro de configuración va a usar un tema personalizado para las noticias/publicidad.
        /// </summary>
        public static bool themeActive = false;

        /// <summary>
        /// Indica la imagen de tema personalizado, en el caso de que haya sido cargada por el plugin.
        /// </summary>
        public static System.Drawing.Image themeImage = null;

        /// <summary>
        /// Indica la URL del tema personalizado, en el caso de que haya sido cargada por el plugin.
        /// </summary>
        public static string themeUrl = null;

        /// <summary>
        /// Información de los plugins relacionados con el producto, para que puedan ser actualizados.
        /// </summary>
        public static Dictionary<string, Org.Melrotor.MisaTo.PluginBase.PluginConnect.PluginInfo> upgrade_plugins =
            new Dictionary<string, Org.Melrotor.MisaTo.PluginBase.PluginConnect.PluginInfo>();

        /// <summary>
        /// Información de noticias del tema personalizado, en el caso de que haya sido personalizado.
        /// </summary>
        public static DatosNoticias pluginThemeDefNews = null;

        /// <summary>
        /// Indica si se está produciendo un upgrade de versión de MisaTo,
        /// lo que causa que los plugins sean avisados de ello, llamando al método 'upgradeConfig'.
        /// </summary>

        private static bool onUpgrade = false;

        /// <summary>
        /// Valores que existan en la configuración de V1.
        /// La migración sólo se produce si en la actual configuración hay valores por defecto (por
        /// si ha habido caídas, borrado de configuración o se trata de una instalación nueva, etc).
        /// </summary>
        private static Dictionary<string, object> oldValues = new Dictionary<string, object>();

        /// <summary>
        /// Formateador "en-US".
        /// </summary>
        private static CultureInfo enUs = new CultureInfo("en-US", false);

        /// <summary>
        /// Calcula la ruta por defecto de los plugins.
        /// </summary>
        /// <returns> Lista de contenedores(carpetas) que contienen los plugins. </returns>
        private static List<String> getProgramDirs()
        {
            // Both folders are relative to the entry assembly, not the working directory. The
            // standard folder comes first, so its plugins are loaded before the extension ones.
            List<String> _dirs = new List<String>();
            var executing = Assembly.GetEntryAssembly();

            // Standard plugins folder
            _dirs.Add(System.IO.Path.GetDirectoryName(executing.Location) + "\\basedll");

            // Extension plugins folder
            _dirs.Add(System.IO.Path.GetDirectoryName(executing.Location) + "\\extensiondll");

            return _dirs;
        }
        /// <summary>
        /// Calcula el GUID del ensamblado.
        /// </summary>
        /// <returns> GUID del ensamblado. </returns>
        private static String getAssemblyGuid()
        {
            // Throws if the assembly has no GuidAttribute. Because this runs from a static field
            // initializer, that failure would appear as a type initialization error on first use
            // of Program.
            GuidAttribute[] attrs = (GuidAttribute[])Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(GuidAttribute), false);
            return attrs[0].Value;
        }

        /// <summary>
        /// Punto de entrada para la aplicación.
        /// </summary>
        [STAThread]
        static void Main(string[] argv)
        {
            // Detect possible auto-start argument
            bool jump_this_time = false;
            for (int i = 0; i < argv.Length; i++)
            {
                // Any argument beginning with "en" or "es" (case-insensitive) selects the language
                // and saves it at once. With several such arguments, the last one wins. Language
                // is checked first, so these arguments never count as "silent".
                if (argv[i].ToLower().StartsWith("en"))
                {
                    Settings.Default.selLanguage = "en";
                    Settings.Default.Save();
                }
                else if (argv[i].ToLower().StartsWith("es"))
                {
                    Settings.Default.selLanguage = "es";
                    Settings.Default.Save();
                }
                else if (argv[i].ToLower().Equals("silent", StringComparison.InvariantCultureIgnoreCase))
                {
                    jump_this_time = true;
                }
            }

            // With "silent", the process ends here with exit code 1. Any language argument has
            // already been saved by then, and no settings upgrade or plugin loading has happened.
            if (jump_this_time)
            {
                jump_this_time = false;
                Environment.Exit(1);
            }

            // Update versión
            try
            {
                // callUpgrade starts true in a fresh settings version and is cleared below. This
                // block therefore runs once per new version of the application settings.
                if (Settings.Default.callUpgrade)
                {
                    // Stays true through the plugin loop, so each plugin's upgradeConfig is called
                    // on this start only.
                    onUpgrade = true;
                    try
                    {
                        // Upgrade copies user settings from the previous version. An empty
                        // RunVersion afterwards means no earlier version of these settings
                        // existed. That is the only case in which V1 values are looked for.
                        Settings.Default.Upgrade();
                        String productVersion = Settings.Default.RunVersion;
                        if (Utils.isEmpty(productVersion))
                        {
                            Settings.Default.RunVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();
                            tryMigrageV1();
                        }
                        else
                        {
                            Settings.Default.RunVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();
                        }
                    }
                    catch
                    {
                    }
                    // Cleared even if the upgrade or migration threw, so a failing upgrade is not
                    // retried on every start.
                    Settings.Default.callUpgrade = false;
                    Settings.Default.Save();
                }
            }
            catch
            {
            }

            try
            {
                // Runs after argument handling and upgrade, so the language applied is the one
                // saved by either of them.
                Utils.setupCulture(Settings.Default.selLanguage);
            }
            catch (Exception)
            {
                // Se queda en inglés que es el idioma por defecto
            }

            // Generamos el uniqueID si no existe.
            if (Utils.isEmpty(Settings.Default.uniqueID))
            {
                // If a uniqueID is found in V1 settings, it replaces this one further down.
                Settings.Default.uniqueID = Guid.NewGuid().ToString();
                Settings.Default.Save();
            }

            resmgrCenter = new ResourceManager("Org.Melrotor.MisaTo.ACenter.Resources.info", Assembly.GetExecutingAssembly());

            // Setup connecting to plugins    
            PluginBase.PluginConnect.setupLog(new PluginBase.PluginConnect.LogGateway(LogReg.Log));

            // Setup global configuration for proxies
            try
            {
                Utils.setupConnectionConfig();
            }
            catch { }

            // Cargar plugins.
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            MainSuite _frmPanelPrincipal = new MainSuite();
            // Standard and extension folders load before the folders listed in the registry.
            PluginBase.Loader.LoadPlugins(getProgramDirs(), _frmPanelPrincipal);
            PluginBase.Loader.LoadPlugins(getPluginPaths(), _frmPanelPrincipal, true);

            // Invocación a métodos de configuración de los plugins.
            Dictionary<string, PluginBase.PluginConnect.PluginInfo> plugs = null;
            try
            {
                // Each plugin has its own try block, so one failing plugin does not stop the
                // others from being configured.
                plugs = PluginBase.Loader.getPluginsInfo();
                foreach (KeyValuePair<string, PluginBase.PluginConnect.PluginInfo> pair in plugs)
                {
                    try
                    {
                        PluginBase.PluginConnect plugConn = pair.Value.plugin;
                        if (onUpgrade)
                        {
                            // Code called when the upgrade of MisaTo produces migration of MisaTo product.
                            PluginBase.Delegates.Proc upgradeConfig = (PluginBase.Delegates.Proc)plugConn.getProperty("upgradeConfig");
                            if (upgradeConfig != null) upgradeConfig();
                        }

                        // Código para uso de plugin de customización del centro de configuración.
                        if (!themeActive && (plugConn.type & PluginBase.PluginConnect.PluginType.SUITE_CUSTOMIZE) == PluginBase.PluginConnect.PluginType.SUITE_CUSTOMIZE)
                        {
                            // Only the first SUITE_CUSTOMIZE plugin that returns at least one news
                            // item turns the theme on; later ones are skipped. Image and URL are
                            // stored before the news check, so a plugin with no news still leaves
                            // them set, and a later plugin may overwrite them.
                            try
                            {
                                PluginBase.Delegates.Func<System.Drawing.Image> getImage = (PluginBase.Delegates.Func<System.Drawing.Image>)plugConn.getProperty("getImage");
                                PluginBase.Delegates.Func<string> getUrl = (PluginBase.Delegates.Func<string>)plugConn.getProperty("getUrl");
                                PluginBase.Delegates.Func<string> getNewsTitle = (PluginBase.Delegates.Func<string>)plugConn.getProperty("getNewsTitle");
                                PluginBase.Delegates.Func<List<Dictionary<string, string>>> getNews = (PluginBase.Delegates.Func<List<Dictionary<string, string>>>)plugConn.getProperty("getNews");
                                if (getImage != null)
                                {
                                    themeImage = getImage();
                                }
                                if (getUrl != null)
                                {
                                    themeUrl = getUrl();
                                }
                                string title = null;
                                if (getNewsTitle != null)
                                {
                                    title = getNewsTitle();
                                }
                                List<Dictionary<string, string>> news = null;
                                // If getNews is absent or returns null, the exception is swallowed
                                // and the theme stays off.
                                news = getNews();                            // getNews() la llamamos siempre.
                                if (news.Count > 0)                         // Si tenemos noticias en la key "Datos"
                                {
                                    pluginThemeDefNews = new DatosNoticias();  // Datos de noticias de el plugin
                                    pluginThemeDefNews.Datos = news;         // creamos el DatosNoticias (Esta clase serializable la leeran los *.cs de News )
                                    pluginThemeDefNews.Titulo = title;       // Asignamos el título
                                    themeActive = true;
                                }
                            }
                            catch
                            {
                                // No se pasaron suficientes parámetros.
                            }
                        }

                        // Plugin que actualiza el producto.
                        if ((plugConn.type & PluginBase.PluginConnect.PluginType.SUITE_UPGRADE) == PluginBase.PluginConnect.PluginType.SUITE_UPGRADE)
                        {
                            // Obtenemos el códido de producto.
                            PluginBase.Delegates.Func<string> getProdCode = (PluginBase.Delegates.Func<string>)plugConn.getProperty("getProductCode");
                            string prodCode = null;
                            if (getProdCode != null)
                            {
                                prodCode = getProdCode();
                            }

                            // Obtenemos el código de desinstalación.
                            PluginBase.Delegates.Func<string> getUninstCode = (PluginBase.Delegates.Func<string>)plugConn.getProperty("getUninstallCode");
                            string uninstCode = null;
                            if (getUninstCode != null)
                            {
                                uninstCode = getUninstCode();
                            }

                            // Si no lo hay, ponemos el código de producto por defecto.
                            if (uninstCode != null)
                            {
                                // Add throws if data already holds "uninstallCode". The per-plugin
                                // catch then skips the rest, so that plugin is not registered for
                                // upgrade.
                                pair.Value.data.Add("uninstallCode", uninstCode);
                            }
                            else
                            {
                                // Falls back to the product code, which may itself be null.
                                pair.Value.data.Add("uninstallCode", prodCode);
                            }

                            // Obtenemos la versión del plugin.
                            PluginBase.Delegates.Func<string> getVersion = (PluginBase.Delegates.Func<string>)plugConn.getProperty("getVersion");
                            if (getVersion != null)
                            {
                                pair.Value.version = getVersion();
                            }

                            // Lo añadimos sólo si se nos dio un código de producto válido.
                            if (!Utils.isEmpty(prodCode))
                            {
                                // Keyed by product code. A second plugin with the same code makes
                                // Add throw, so the first one wins.
                                upgrade_plugins.Add(prodCode, pair.Value);
                            }
                        }
                    }
                    catch
                    {
                        // Fallo en la carga de un plugin, no se debería hacer nada ya que el centro podria no tener acceso a todos los plugins
                    }
                }
            }
            catch
            {
                // Fallo en la carga de los plugins, no se debería hacer nada ya que el centro podria no tener acceso a todos los plugins
            }

            // oldValues is only filled by tryMigrageV1. plugs is null if reading plugin info
            // failed; the catch then skips both the forwarding and the uniqueID restore.
            if (oldValues.Count > 0)
            {
                try
                {
                    if (plugs.ContainsKey("sign"))
                    {
                        // Each V1 value is passed to the "sign" plugin's migrateV1 as key and
                        // value, in dictionary order. A final (null, null) call marks the end of
                        // the list.
                        Delegate talkToV1 = (Delegate)plugs["sign"].plugin.getProperty("migrateV1");
                        foreach (KeyValuePair<string, Object> value_p in oldValues)
                        {
                            Object res = talkToV1.DynamicInvoke(value_p.Key, value_p.Value);
                        }
                        Object end_res = talkToV1.DynamicInvoke(null, null);
                    }

                    if (oldValues.ContainsKey("uniqueID"))
                    {
                        // Restored from V1 even without a "sign" plugin, unless an earlier call in
                        // this block threw.
                        Settings.Default.uniqueID = (String)oldValues["uniqueID"];
                        Settings.Default.Save();
                    }
                }
                catch
                {
                }
            }

            // Runs after the theme, news and upgrade lists above have been filled.
            _frmPanelPrincipal.setup();

            // Activamos log.
            try
            {
                LogReg.path = Settings.Default.logPath;
                LogReg.active = Settings.Default.onLog;
            }
            catch (Exception)
            {
                // Si no ha iniciado MisaTo v1.
            }

            // Chequear actualizaciones invisible al usuario.
            if (Settings.Default.enableUpdate)
                _frmPanelPrincipal.trySlientUpdate();

            Application.Run(_frmPanelPrincipal);
        }

        /// <summary>
        /// Obtiene la ruta de otros contenedores diferentes a la por defecto.
        /// </summary>
        /// <returns> Lista que contiene las rutas de los contenedores(carpetas). </returns>
        static List<String> getPluginPaths()
        {
            // Reads both the native and the 32-bit registry views of the plugin key. Each subkey
            // with a non-empty Path adds one folder, and duplicates are kept. Any exception stops
            // the scan and returns the paths collected so far.
            List<string> paths = new List<string>();
            try
            {
                List<Microsoft.Win32.RegistryKey> keys = new List<Microsoft.Win32.RegistryKey>();
                Microsoft.Win32.RegistryKey key = Registry.getRegistryPath("HKLM\\SOFTWARE\\Melrotor Systems\\MisaTo\\Plugins");
                if (key != null)
                {
                    keys.Add(key);
                }
                key = Registry.getRegistryPath("HKLM\\SOFTWARE\\Wow6432Node\\Melrotor Systems\\MisaTo\\Plugins");
                if (key != null)
                {
                    keys.Add(key);
                }
                foreach (Microsoft.Win32.RegistryKey key_item in keys)
                {
                    foreach (string subkeyname in key_item.GetSubKeyNames())
                    {
                        Microsoft.Win32.RegistryKey subkey = key_item.OpenSubKey(subkeyname);
                        string path = (string)subkey.GetValue("Path", null);
                        subkey.Close();
                        if (!Utils.isEmpty(path))
                            paths.Add(path);
                    }
                    key_item.Close();
                }
            }
            catch
            {}
            return paths;
        }

        /// <summary>
        /// Reads the newest V1 user.config and parses each stored setting to the type of the
        /// matching property. Values for V1 properties go to oldValues, with null when unparsable.
        /// Current properties with the same name are set directly.
        /// </summary>
        static void tryMigrageV1()
        {
            Dictionary<string, System.Reflection.PropertyInfo> names_v1 = new Dictionary<string, System.Reflection.PropertyInfo>();
            // Para v1
            Type t1 = global::MisaTo.Properties.Settings.Default.GetType();
            // A duplicate property name throws on Add and is skipped, keeping the first.
            foreach (PropertyInfo pi in t1.GetProperties())
            {
                if (pi.Name != null && !pi.Name.Equals(""))
                {
                    try
                    {
                        names_v1.Add(pi.Name, pi);
                    }
                    catch
                    {
                        // Property already in dictionary
                    }
                }
            }

            // Para v2
            Type t2 = Org.Melrotor.MisaTo.ACenter.Properties.Settings.Default.GetType();
            Dictionary<string, System.Reflection.PropertyInfo> names = new Dictionary<string, System.Reflection.PropertyInfo>();
            foreach (PropertyInfo pi in t2.GetProperties())
            {
                if (pi.Name != null && !pi.Name.Equals(""))
                {
                    try
                    {
                        names.Add(pi.Name, pi);
                    }
                    catch
                    {
                        // Property already in dictionary
                    }
                }
            }

            // The exe config is MisaToV1.config in the basedll folder, or the center's own when
            // absent (the mapping refuses an empty one). The user config is the newest V1
            // user.config, or null when none exists.
            var configfile = GetExeConfigFile();
            var configfile_u = GetOldConfigFile();

            ExeConfigurationFileMap fileMap = new ExeConfigurationFileMap();
            fileMap.ExeConfigFilename = configfile;
            fileMap.LocalUserConfigFilename = configfile_u;
            fileMap.RoamingUserConfigFilename = configfile_u;

            // Only a missing V1 user.config (null) stops here.
            if (fileMap.ExeConfigFilename == null || fileMap.LocalUserConfigFilename == null || fileMap.RoamingUserConfigFilename == null)
            {
                return;
            }

            System.Configuration.Configuration config = ConfigurationManager.OpenMappedExeConfiguration(fileMap, ConfigurationUserLevel.PerUserRoamingAndLocal);

            // By name: on Mono the enumerator of SectionGroups gives the names, and a group's Name is empty.
            foreach (string groupName in config.SectionGroups.Keys)
            {
                System.Configuration.ConfigurationSectionGroup group = config.SectionGroups[groupName];
                if (groupName.Equals("userSettings"))
                {
                    foreach (System.Configuration.ConfigurationSection section in group.Sections)
                    {
                        // Only the V1 settings section is read, and the loop breaks after it.
                        if (section.SectionInformation.Name.Equals("MisaTo.Properties.Settings"))
                        {
                            var settings = (System.Configuration.ClientSettingsSection)section;

                            // Existing values (But all no valid or default) :-(
                            Dictionary<string, System.Configuration.SettingValueElement> existing_values = new Dictionary<string,SettingValueElement>();
                            foreach (System.Configuration.SettingElement element in settings.Settings)
                            {
                                if (element.Name != null && !element.Name.Equals(""))
                                {
                                    // When a name repeats, the first element wins.
                                    if (!existing_values.ContainsKey(element.Name))
                                    {
                                        existing_values.Add(element.Name, element.Value);
                                    }
                                }
                            }

                            // Upgrade v1.
                            foreach (KeyValuePair<string, PropertyInfo> pair in names_v1)
                            {
                                if (existing_values.ContainsKey(pair.Key))
                                {
                                    // The target type comes from the current V1 default value. A
                                    // property whose default is null therefore throws here,
                                    // outside the per-value catch.
                                    Type valueType = pair.Value.GetValue(global::MisaTo.Properties.Settings.Default, null).GetType();
                                    string cadena = existing_values[pair.Key].ValueXml.InnerXml;
                                    Object objeto = null;
                                    try
                                    {
                                        objeto = UnserializeBaseType(cadena, valueType);
                                    }
                                    catch
                                    {
                                        // No se puede coger el valor
                                    }
                                    // An unparsable value is still recorded, as null.
                                    oldValues.Add(pair.Key, objeto);
                                }
                            }

                            // Upgrade v2.
                            foreach (KeyValuePair<string, PropertyInfo> pair in names)
                            {
                                if (existing_values.ContainsKey(pair.Key))
                                {
                                    Type valueType = pair.Value.GetValue(Settings.Default, null).GetType();
                                    string cadena = existing_values[pair.Key].ValueXml.InnerXml;
                                    Object objeto = null;
                                    try
                                    {
                                        objeto = UnserializeBaseType(cadena, valueType);
                                        // A value that fails to parse or to be assigned leaves the
                                        // current setting unchanged.
                                        pair.Value.SetValue(Settings.Default, objeto, null);
                                    }
                                    catch
                                    {
                                        // No se puede coger el valor
                                    }
                                }
                            }
                            break;
                        }
                    }
                }
            }
        }
        private static string GetOldConfigFile()
        {
            System.Configuration.Configuration clientConfiguration = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.PerUserRoamingAndLocal);
            string cconfigpath = clientConfiguration.FilePath;
            System.IO.DirectoryInfo cusertop;
            cusertop = System.IO.Directory.GetParent(System.IO.Path.GetDirectoryName(cconfigpath)).Parent;
            var configfiles = new Dictionary<string, System.IO.DirectoryInfo>();
            List<string> filenames = new List<string>();
            foreach (var cdir in cusertop.GetDirectories())
            {
                foreach (var dir in cdir.GetDirectories("1.*", System.IO.SearchOption.TopDirectoryOnly))
                {
                    if (dir.GetFiles("user.config", System.IO.SearchOption.TopDirectoryOnly).Length > 0 && !filenames.Contains(dir.Name))
                    {
                        configfiles.Add(dir.Name, dir);
                        filenames.Add(dir.Name);
                    }
                }
            }

            filenames.Sort(delegate(string x, string y)
            {
                // Para tenerlo ordenado y poner el más reciente el primero
                return new Version(y).CompareTo(new Version(x));
            }
            );
            if (filenames.Count == 0)
            {
                return null;
            }
            return configfiles[filenames[0]].GetFiles("user.config")[0].FullName;
        }
        static String GetExeConfigFile()
        {
            var executing = Assembly.GetEntryAssembly();
            try
            {
                var config = System.IO.Directory.GetFiles(System.IO.Path.GetDirectoryName(executing.Location) + "\\basedll", "MisaToV1.config");
                if (config.Length > 0)
                    return config[0];
            }
            catch
            { 
                // Error en la ruta, no hay plugin
            }
            return executing.Location + ".config";
        }
        /// <summary>
        /// Converts a setting's raw inner XML by Type.Name. Booleans other than "true"/"false" and
        /// unhandled types give null. Numbers use the en-US format, so "1.5" means one and a half
        /// under any current culture, and a malformed number throws.
        /// </summary>
        static private Object UnserializeBaseType(string cadena, Type t)
        {
            switch (t.Name)
            {
                case "Boolean":
                case "bool":
                    switch (cadena.ToLower())
                    {
                        case "false":
                            return false;
                        case "true":
                            return true;
                    }
                    break;
                case "Int32":
                    return Int32.Parse(cadena, enUs.NumberFormat);
                case "int":
                    return Int32.Parse(cadena, enUs.NumberFormat);
                case "Int64":
                    return Int64.Parse(cadena, enUs.NumberFormat);
                case "Double":
                    return Double.Parse(cadena, enUs.NumberFormat);
                case "double":
                    return Double.Parse(cadena, enUs.NumberFormat);
                case "string":
                case "String":
                    // The raw text is wrapped in a <string> element so the XML reader decodes
                    // entities, e.g. "&amp;" becomes "&".
                    var bytes = System.Text.Encoding.UTF8.GetBytes("<?xml version=\"1.0\" encoding=\"utf-8\" ?>\n<string>" + cadena + "</string>");
                    var ms = new System.IO.MemoryStream(bytes);
                    var rdr = new System.Xml.XmlTextReader(ms);
                    // Advances to the opening <string> element; ReadString then returns its text.
                    do
                    { }
                    while (rdr.Read() && !rdr.Name.ToLower().Equals("string"));
                    String resultado = rdr.ReadString();
                    ms.Dispose();
                    return resultado;
            }
            return null;
        }
    }
}
