/*
 * Scans each folder's .dll and .exe files. For every exported concrete subclass of PluginConnect,
 * it invokes the public static parameterless getInstance to obtain the plug-in, which is
 * registered under the name it reports. A new plug-in then gets a Language for its assembly and
 * has its button collected. It next receives the executable's folder, the shared stores and the
 * report manager, and initializePlugin runs last with the main form. Scanned folders are
 * remembered, and an AssemblyResolve handler searches them for the dependencies of loaded
 * assemblies.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Org.Melrotor.MisaTo.NortaRio;

namespace Org.Melrotor.MisaTo.PluginBase
{
    /// <summary>
    /// Finds the plug-ins (PluginConnect subclasses with a static getInstance) in the assemblies of
    /// the given folders and hands each the host's language, install path, stores and report
    /// manager. A plug-in name is loaded once, whichever folder names it again.
    /// </summary>
    public static class Loader
    {
        /// <summary>
        /// Keyed by plugin name; the first plug-in reporting a name keeps it across all folders and
        /// calls.
        /// </summary>
        private static readonly Dictionary<string, PluginConnect.PluginInfo> plugins = new Dictionary<string, PluginConnect.PluginInfo>();
        private static readonly List<PluginConnect.ButtonInfo> buttons = new List<PluginConnect.ButtonInfo>();
        private static readonly List<string> probeFolders = new List<string>();
        private static readonly GlobalCertStores stores = new GlobalCertStores();
        private static readonly CreadorInformes informes = new CreadorInformes();

        public static void LoadPlugins(List<string> folders, Form mainForm)
        {
            LoadPlugins(folders, mainForm, false);
        }

        /// <param name="external">The folders come from the registry, outside the install folder.</param>
        public static void LoadPlugins(List<string> folders, Form mainForm, bool external)
        {
            // The resolver is attached while no folder has been recorded yet.
            if (probeFolders.Count == 0) AppDomain.CurrentDomain.AssemblyResolve += resolveFromFolders;
            string mainPath = Path.GetDirectoryName(Application.ExecutablePath);
            foreach (string folder in folders)
            {
                // Missing folders are skipped and not added to the probe list.
                if (!Directory.Exists(folder)) continue;
                probeFolders.Add(folder);
                List<string> files = new List<string>(Directory.GetFiles(folder, "*.dll"));
                files.AddRange(Directory.GetFiles(folder, "*.exe"));
                foreach (string file in files)
                {
                    string name = Path.GetFileNameWithoutExtension(file);
                    // The host library and BouncyCastle assemblies are skipped by file name.
                    if (name == "NortaRio" || name.StartsWith("BouncyCastle")) continue;
                    try
                    {
                        // Any failure loading the file or running load, including getInstance or
                        // getPluginName throwing, is logged through PluginConnect.Log. The
                        // remaining types of that assembly are then skipped, and scanning moves on
                        // to the next file.
                        foreach (Type t in Assembly.LoadFrom(file).GetExportedTypes())
                            if (!t.IsAbstract && t.IsSubclassOf(typeof(PluginConnect)))
                                load(t, mainForm, mainPath);
                    }
                    catch (Exception e)
                    {
                        PluginConnect.Log(file + ": " + e.Message);
                    }
                }
            }
        }

        private static void load(Type t, Form mainForm, string mainPath)
        {
            MethodInfo getInstance = t.GetMethod("getInstance", BindingFlags.Public | BindingFlags.Static, null, Type.EmptyTypes, null);
            // Types without a public static parameterless getInstance are ignored.
            if (getInstance == null) return;
            PluginConnect plugin = (PluginConnect)getInstance.Invoke(null, null);
            string name = plugin.getPluginName();
            // A null or already registered name drops the new instance, so an earlier folder in
            // the list, or an earlier call, wins.
            if (name == null || plugins.ContainsKey(name)) return;
            PluginConnect.PluginInfo info = new PluginConnect.PluginInfo();
            info.plugin = plugin;
            info.pluginName = name;
            plugins.Add(name, info);

            // Each hand-off is guarded separately, so a plug-in that rejects one property still
            // gets the rest and is initialized.
            try { plugin.setProperty("setLang", new Language(t.Assembly.GetName().Name)); } catch (Exception e) { PluginConnect.Log(e); }
            try
            {
                PluginConnect.ButtonInfo button = plugin.getButton();
                // A ButtonInfo without a control is not listed. The loader overwrites pluginName
                // and plugin, so they always match the registered entry.
                if (button != null && button.button != null)
                {
                    button.pluginName = name;
                    button.plugin = plugin;
                    buttons.Add(button);
                }
            }
            catch (Exception e) { PluginConnect.Log(e); }
            try { plugin.setProperty("setMainPath", mainPath); } catch (Exception e) { PluginConnect.Log(e); }
            try { plugin.setProperty("setGlobalStores", stores); } catch (Exception e) { PluginConnect.Log(e); }
            try { plugin.setProperty("setInformeManager", informes); } catch (Exception e) { PluginConnect.Log(e); }
            try { plugin.initializePlugin(mainForm); } catch (Exception e) { PluginConnect.Log(e); }
        }

        private static Assembly resolveFromFolders(object sender, ResolveEventArgs args)
        {
            // Only the simple name plus ".dll" is probed, ignoring the requested version and
            // culture; folders are tried in the order they were added. Returning null leaves the
            // load failure to the runtime.
            string file = new AssemblyName(args.Name).Name + ".dll";
            foreach (string folder in probeFolders)
                if (File.Exists(Path.Combine(folder, file)))
                    return Assembly.LoadFrom(Path.Combine(folder, file));
            return null;
        }

        public static PluginConnect.ButtonInfo[] getButtons()
        {
            // Sorts the stored list in place on every call, by ascending priority. List.Sort is
            // unstable, so buttons with equal priority may come in any order.
            buttons.Sort((a, b) => a.priority.CompareTo(b.priority));
            return buttons.ToArray();
        }

        public static Dictionary<string, PluginConnect.PluginInfo> getPluginsInfo()
        {
            // Returns the live dictionary, so callers see later loads and can change the registry.
            return plugins;
        }
    }
}
