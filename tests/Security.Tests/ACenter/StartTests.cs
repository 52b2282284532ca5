/*
 * Checks how the center starts and how it loads plug-ins. Two tests run the built center as a
 * separate mono process with its own HOME. They read the user.config it writes and, for a normal
 * start, look for its window on the X display. The third test loads TestPlugin in-process through
 * the static Loader. It checks the calls the plug-in receives, its button, and the swap of the
 * work panel. The Loader's static lists are emptied afterwards so other tests' windows see no
 * extra plug-in.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Org.Melrotor.MisaTo.ACenter;
using Org.Melrotor.MisaTo.NortaRio;
using Org.Melrotor.MisaTo.PluginBase;
using Xunit;

namespace Security.Tests.ACenter
{
    /// <summary>
    /// A plug-in of the tests' own assembly, loaded by the center's Loader from a copy of it.
    /// </summary>
    public class TestPlugin : PluginConnect
    {
        /// <summary>
        /// These members are static because Loader makes its own instance through getInstance. The
        /// test can only read what that instance records here.
        /// </summary>
        public static List<string> received = new List<string>();
        public static Panel panel = new Panel { Name = "testPanel" };
        public static MenuStrip menu = new MenuStrip { Name = "testMenu" };

        public static PluginConnect getInstance() { return new TestPlugin(); }
        public override string getPluginName() { return "testplugin"; }
        public override string getTitle() { return "Test plug-in"; }
        public override ButtonInfo getButton() { received.Add("getButton"); return new ButtonInfo { button = new Button(), priority = 3 }; }
        /// <summary>
        /// Records whether the reference is a Form. The Log call goes to the sink given to
        /// PluginConnect.setupLog, and the test looks for its text.
        /// </summary>
        public override void initializePlugin(Control reference) { received.Add("initializePlugin:" + (reference is Form)); Log("initialized"); }
        public override Control getMainForm(Form f) { return panel; }
        public override Control getMenu() { return menu; }
        public override object getProperty(string propertyName) { return null; }
        /// <summary>
        /// Records each property as "name:value type", so setLang with a Language value becomes
        /// "setLang:Language".
        /// </summary>
        public override void setProperty(string propertyName, object value) { received.Add(propertyName + ":" + (value == null ? "null" : value.GetType().Name)); }
    }

    /// <summary>
    /// Tests in one xUnit collection run one at a time. This keeps these tests from overlapping the
    /// others that set MISATO_SERVER.
    /// </summary>
    [Collection("MisatoServer")]
    public class StartTests
    {
        /// <summary>
        /// The built exe and NortaRio.dll are taken from the out folder four levels above the test
        /// binaries.
        /// </summary>
        private static readonly string outDir = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../out"));

        // Runs the center as the README starts it, with a HOME of its own.
        private static Process StartCenter(string home, string args)
        {
            // EnvironmentVariables only reaches the child process when UseShellExecute is false.
            var psi = new ProcessStartInfo("mono", "\"" + Path.Combine(outDir, "Org.Melrotor.MisaTo.ACenter.exe") + "\" " + args) { UseShellExecute = false };
            psi.EnvironmentVariables["HOME"] = home;
            // Center's static constructor may already have set these variables in this process.
            // Removing them keeps the child's settings under its own HOME.
            psi.EnvironmentVariables.Remove("XDG_DATA_HOME");
            psi.EnvironmentVariables.Remove("XDG_CONFIG_HOME");
            psi.EnvironmentVariables["MONO_IOMAP"] = "all";
            // Port 9 on the loopback address is closed here, so the child gets no server answer.
            psi.EnvironmentVariables["MISATO_SERVER"] = "http://127.0.0.1:9";
            return Process.Start(psi);
        }

        /// <summary>
        /// Returns the first user.config found anywhere under home, or "" when home is missing or
        /// holds none.
        /// </summary>
        private static string UserConfig(string home)
        {
            string[] found = Directory.Exists(home) ? Directory.GetFiles(home, "user.config", SearchOption.AllDirectories) : new string[0];
            return found.Length == 0 ? "" : File.ReadAllText(found[0]);
        }

        [Fact]
        public void SilentArgumentSavesTheLanguageAndExitsWithOne()
        {
            string home = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "center-" + Guid.NewGuid().ToString("N"))).FullName;
            // With "es silent" the center must exit within 60 s with code 1. It must have saved
            // the language "es" and left uniqueID empty.
            Process p = StartCenter(home, "es silent");
            Assert.True(p.WaitForExit(60000));
            Assert.Equal(1, p.ExitCode);
            string config = UserConfig(home);
            // The \s* lets the value sit on its own line after the setting's tag.
            Assert.Matches("selLanguage\" serializeAs=\"String\">\\s*<value>es</value>", config);
            Assert.Matches("uniqueID\" serializeAs=\"String\">\\s*<value>\\s*</value>", config);
        }

        [Fact]
        public void StartWithoutArgumentsUpgradesTheSettingsOnceAndShowsTheWindow()
        {
            string home = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "center-" + Guid.NewGuid().ToString("N"))).FullName;
            Process p = StartCenter(home, "");
            try
            {
                string config = "";
                // Polls every 0.5 s, for 60 s at most, until RunVersion has been written.
                for (int i = 0; i < 120 && !config.Contains("RunVersion"); i++) { System.Threading.Thread.Sleep(500); config = UserConfig(home); }
                Assert.Matches("RunVersion\" serializeAs=\"String\">\\s*<value>2.0.0.0</value>", config);
                Assert.Matches("callUpgrade\" serializeAs=\"String\">\\s*<value>False</value>", config);
                // Thirty-six characters of hex digits and hyphens, the form of a GUID string.
                Assert.Matches("uniqueID\" serializeAs=\"String\">\\s*<value>[0-9a-f-]{36}</value>", config);
                bool shown = false;
                for (int i = 0; i < 60 && !shown; i++)
                {
                    System.Threading.Thread.Sleep(500);
                    // xwininfo lists the X server's window tree, so this test needs a display. The
                    // window is polled for up to 30 s.
                    var xw = Process.Start(new ProcessStartInfo("xwininfo", "-root -tree") { UseShellExecute = false, RedirectStandardOutput = true });
                    shown = xw.StandardOutput.ReadToEnd().Contains("\"Security Suite\"");
                }
                Assert.True(shown);
                // The process must still be running once its window is shown.
                Assert.False(p.HasExited);
            }
            finally
            {
                // A normal start keeps running, so the process is killed here.
                if (!p.HasExited) p.Kill();
            }
        }

        [Fact]
        public void LoaderFindsPluginsOnceAndTheirButtonOpensThemInTheMainWindow()
        {
            string basedll = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "basedll-" + Guid.NewGuid().ToString("N"))).FullName;
            // The Loader gets a folder holding a copy of this test assembly and NortaRio.dll.
            File.Copy(new Uri(typeof(TestPlugin).Assembly.CodeBase).LocalPath, Path.Combine(basedll, "TestPlugins.dll"));
            File.Copy(Path.Combine(outDir, "NortaRio.dll"), Path.Combine(basedll, "NortaRio.dll"));
            var logged = new List<string>();
            PluginConnect.setupLog(logged.Add);
            Program.resmgrCenter = new System.Resources.ResourceManager("Org.Melrotor.MisaTo.ACenter.Resources.info", typeof(MainSuite).Assembly);
            // The news of setup() go to a closed port of this machine.
            Environment.SetEnvironmentVariable("MISATO_SERVER", "http://127.0.0.1:9");

            MainSuite suite = new MainSuite();
            try
            {
                // The folder is listed twice and loaded again in a second call. The received list
                // must still show each plug-in call only once.
                Loader.LoadPlugins(new List<string> { basedll, basedll }, suite);
                Loader.LoadPlugins(new List<string> { basedll }, suite, true);

                Assert.Equal(new[] { "setLang:Language", "getButton", "setMainPath:String", "setGlobalStores:GlobalCertStores",
                    "setInformeManager:CreadorInformes", "initializePlugin:True" }, TestPlugin.received);
                Assert.Contains("initialized", logged);
                PluginConnect.PluginInfo info = Loader.getPluginsInfo()["testplugin"];
                PluginConnect.ButtonInfo button = Array.Find(Loader.getButtons(), b => b.pluginName == "testplugin");
                // The button and the plug-in info must hold the same plug-in instance.
                Assert.Same(info.plugin, button.plugin);

                suite.setup();
                // Pumps messages for up to 500 × 20 ms = 10 s, until setup's news fill puts a
                // control into tableNews.
                for (int i = 0; i < 500 && ((Control)typeof(MainSuite).GetField("tableNews", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(suite)).Controls.Count == 0; i++)
                {
                    Application.DoEvents();
                    System.Threading.Thread.Sleep(20);
                }
                // Clicking the plug-in's button must place its panel in panelWork and show its
                // title in capitals: "Test plug-in" becomes "TEST PLUG-IN".
                typeof(MainSuite).GetMethod("button_Click", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(suite, new object[] { button.button, EventArgs.Empty });
                Control panelWork = (Control)typeof(MainSuite).GetField("panelWork", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(suite);
                Label title = (Label)typeof(MainSuite).GetField("labelNamePlugin", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(suite);
                Assert.Contains(TestPlugin.panel, panelWork.Controls.Cast<Control>());
                Assert.Equal("TEST PLUG-IN", title.Text);

                // The logo handler, here called with a null sender, must take the plug-in panel
                // out and put back the control named panelControl.
                typeof(MainSuite).GetMethod("pictureBox1_Click", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(suite, new object[] { null, EventArgs.Empty });
                Assert.DoesNotContain(TestPlugin.panel, panelWork.Controls.Cast<Control>());
                Assert.Contains("panelControl", panelWork.Controls.Cast<Control>().Select(c => c.Name));
            }
            finally
            {
                Environment.SetEnvironmentVariable("MISATO_SERVER", null);
                // The Loader is static: the other tests' main windows must not take this plug-in's button.
                Loader.getPluginsInfo().Remove("testplugin");
                ((List<PluginConnect.ButtonInfo>)typeof(Loader).GetField("buttons", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
            }
        }
    }
}
