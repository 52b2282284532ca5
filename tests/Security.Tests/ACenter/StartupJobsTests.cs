/*
 * Runs the center's Program.Main end to end against a local update server from UpdateStandIn and
 * checks what start-up does: the silent update check, logging chosen in the options, a skipped
 * version, the customize plug-in's panel and the move of version-1 settings. Start points
 * MISATO_SERVER at the server and runs Main through Center.Run. It then polls the open MainSuite
 * windows until the news has loaded, the update answer is in (when updates are on) and the test's
 * own check holds. Add puts plug-ins into the loader's shared table and records their names so
 * Dispose can remove them. Settings.Default is saved to disk and shared, so each test that changes
 * it sets it back in finally.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Org.Melrotor.MisaTo.ACenter;
using Org.Melrotor.MisaTo.ACenter.Properties;
using Org.Melrotor.MisaTo.NortaRio;
using Org.Melrotor.MisaTo.PluginBase;
using Security.Tests.Actualizador;
using Xunit;

namespace Security.Tests.ACenter
{
    /// <summary>What Program.Main does at start: the silent update check, the V1 migration and the custom panel.</summary>
    [Collection("MisatoServer")]
    public class StartupJobsTests : IDisposable
    {
        /// <summary>
        /// A folder of its own for each test, under Center.Home, with a unique suffix. The tests
        /// hand it to Center.DataFile, and Dispose deletes it recursively if it exists.
        /// </summary>
        private readonly string dir = Path.Combine(Center.Home, "run-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Names of the plug-ins that Add put into the loader's shared table, so Dispose removes
        /// only those.
        /// </summary>
        private readonly List<string> added = new List<string>();

        public void Dispose()
        {
            // The server behind this variable is killed when Start's using block ends, so the
            // variable is cleared and later code does not keep pointing at a dead port.
            Environment.SetEnvironmentVariable("MISATO_SERVER", null);
            foreach (string name in added)
                Loader.getPluginsInfo().Remove(name);
            // Program's theme fields are static, so whatever one run of Main leaves in them would
            // carry into the next test's run in the same process.
            Program.themeActive = false;
            Program.themeUrl = null;
            Program.themeImage = null;
            Program.pluginThemeDefNews = null;
            if (Directory.Exists(dir))
                Directory.Delete(dir, true);
        }

        /// <summary>A plug-in as the loader would hold it, answering getProperty from a table.</summary>
        public class TinyPlugin : PluginConnect
        {
            public string name;
            public PluginType kind;
            public Dictionary<string, object> properties = new Dictionary<string, object>();
            public override PluginType type { get { return kind; } }
            public override string getPluginName() { return name; }
            public override string getTitle() { return name; }
            public override ButtonInfo getButton() { return null; }
            public override void initializePlugin(Control reference) { }
            public override Control getMainForm(Form f) { return null; }
            public override Control getMenu() { return null; }
            /// <summary>
            /// Any name missing from the table answers null.
            /// </summary>
            public override object getProperty(string propertyName) { return properties.ContainsKey(propertyName) ? properties[propertyName] : null; }
            public override void setProperty(string propertyName, object value) { }
        }

        private void Add(TinyPlugin plugin)
        {
            // The loader's table is keyed by the plug-in name, and Dispose removes entries by that
            // key.
            Loader.getPluginsInfo().Add(plugin.name, new PluginConnect.PluginInfo { plugin = plugin, pluginName = plugin.name });
            added.Add(plugin.name);
        }

        /// <summary>
        /// Runs Program.Main against a stand-in with this data file until the main window has its news, the silent
        /// check (if on) has its answer, and check() holds for the window.
        /// </summary>
        private List<string> Start(string data, Func<MainSuite, bool> check)
        {
            // The using block kills the server process when Start returns, even when the assertion
            // below fails.
            using (var standIn = new UpdateStandIn(data))
            {
                Environment.SetEnvironmentVariable("MISATO_SERVER", standIn.Url);
                // ok latches: once the condition has held it stays true, so the poll and the
                // assertion below agree even if the window changes afterwards.
                bool ok = false;
                List<string> opened = Center.Run(
                    // ExecuteAssembly makes the center the entry assembly, as when it is started, and runs its Main.
                    () => AppDomain.CurrentDomain.ExecuteAssembly(typeof(Program).Assembly.Location, new string[0]),
                    () => ok || (ok = Application.OpenForms.OfType<MainSuite>().Any(m => m.Visible && !Center.Field<PictureBox>(m, "newsWait").Visible
                        && (!Settings.Default.enableUpdate || Updater.status.ContainsKey(Program.misato_code)) && check(m))));
                // Fails the test if the wait ended without the condition ever holding.
                Assert.True(ok);
                return opened;
            }
        }

        [Fact]
        public void SilentCheckAtStart_OpensActualizacionOnlyForAMandatoryUpdate()
        {
            Settings.Default.enableUpdate = true;
            Assert.Empty(Start(Center.DataFile(dir, "1.0.0.0", "2.1.0.0"), m => true));

            List<string> opened = Start(Center.DataFile(dir, "2.1.0.0", "2.1.0.0"), m => true);
            Assert.Single(opened);
            Assert.StartsWith("Actualizacion: " + Center.Text("update") + " " + Center.Text("updateText"), opened[0]);
        }

        [Fact]
        public void LogChosenInTheOptions_IsWrittenFromTheStart()
        {
            string log = Path.Combine(dir, "center.log");
            Settings.Default.enableUpdate = true;
            Settings.Default.onLog = true;
            Settings.Default.logPath = log;
            // Save writes the options to the user's settings file, where they outlast this test.
            // The finally block therefore saves the defaults back, not just resets them in memory.
            Settings.Default.Save();
            try
            {
                Start(Center.DataFile(dir, "1.0.0.0", "2.0.0.0"), m => true);
                // The line in the log file shows that the update answer was logged during the
                // start.
                Assert.Contains("Obtenida respuesta de 1 plugins", File.ReadAllText(log));
            }
            finally
            {
                Settings.Default.onLog = false;
                Settings.Default.logPath = "";
                Settings.Default.Save();
                // LogReg holds static state that Main turned on from the options. Resetting active
                // and path stops later tests from writing into this test's folder, which Dispose
                // deletes.
                LogReg.active = false;
                LogReg.path = Path.Combine(Center.Home, "MisaTo.log");
            }
        }

        [Fact]
        public void SkippingAVersion_RecordsItSoTheSilentCheckNoLongerInsists()
        {
            string data = Center.DataFile(dir, "2.1.0.0", "2.1.0.0");
            using (var standIn = new UpdateStandIn(data))
            {
                Environment.SetEnvironmentVariable("MISATO_SERVER", standIn.Url);
                // Updater.check runs with a fresh MainSuite so that Updater holds this server's
                // answer before the Actualizacion dialog reads it. clearPrevDataFlags comes first
                // so results from an earlier check do not count.
                Updater.clearPrevDataFlags();
                Center.Run(() => Updater.check((Form)new MainSuite()), () => true);
                var dialog = new Actualizacion(true);
                dialog.Show();
                // Single throws unless exactly one button shows the skip-version text.
                dialog.Controls.OfType<Button>().Single(b => b.Text == Center.Text("skipVersion")).PerformClick();
            }
            try
            {
                // Reload rereads the saved settings, which proves the skip was written to disk and
                // not only held in memory.
                Settings.Default.Reload();
                Assert.Equal("2.1.0.0", Settings.Default.lastVersUpd);
                // With the same data file that opened the dialog in the first test, a start now
                // opens no window.
                Assert.Empty(Start(data, m => true));
            }
            finally
            {
                Settings.Default.lastVersUpd = "";
                Settings.Default.Save();
            }
        }

        [Fact]
        public void CustomizePlugin_FillsTheCustomPanel()
        {
            Func<List<Dictionary<string, string>>> news = () => new List<Dictionary<string, string>>
            {
                new Dictionary<string, string> { { "title", "Brand news" }, { "link", "http://www.vendor.example/brand/1" } }
            };
            // Each property value is cast to the PluginBase delegate type, because a bare lambda
            // has no type of its own to be stored in the object table.
            Add(new TinyPlugin
            {
                name = "brand", kind = PluginConnect.PluginType.SUITE_CUSTOMIZE, properties =
                {
                    { "getImage", (Org.Melrotor.MisaTo.PluginBase.Delegates.Func<Image>)(() => new Bitmap(16, 16)) },
                    { "getUrl", (Org.Melrotor.MisaTo.PluginBase.Delegates.Func<string>)(() => "http://www.vendor.example/brand/") },
                    { "getNewsTitle", (Org.Melrotor.MisaTo.PluginBase.Delegates.Func<string>)(() => "Brand") },
                    { "getNews", (Org.Melrotor.MisaTo.PluginBase.Delegates.Func<List<Dictionary<string, string>>>)(() => news()) }
                }
            });
            // With updates off, Start's wait does not depend on the update status, only on the
            // news and on the panel check.
            Settings.Default.enableUpdate = false;
            try
            {
                Start(Center.DataFile(dir, "1.0.0.0", "2.0.0.0"), m =>
                {
                    // SingleOrDefault gives null while no PanelPersonalizado has been added yet,
                    // so the check keeps polling. It throws if there are two.
                    var panel = Center.Field<Panel>(m, "panelInfoPersonal").Controls.OfType<PanelPersonalizado>().SingleOrDefault();
                    return panel != null && Center.Texts(panel).Contains("Brand news") && Center.Texts(panel).Contains("Brand");
                });
            }
            finally
            {
                Settings.Default.enableUpdate = true;
            }
        }

        [Fact]
        public void V1Settings_AreMigratedAndHandedToTheSignPlugin()
        {
            var received = new List<string>();
            // The plug-in records every migrateV1 call as "key=value", so both the four settings
            // and the closing call can be checked.
            Add(new TinyPlugin
            {
                name = "sign", properties = { { "migrateV1", (Action<string, object>)((k, v) => received.Add(k + "=" + v)) } }
            });
            // Where Program.GetOldConfigFile looks: a "1.*" folder two levels above the center's user.config folder.
            string user = System.Configuration.ConfigurationManager.OpenExeConfiguration(System.Configuration.ConfigurationUserLevel.PerUserRoamingAndLocal).FilePath;
            string v1 = Path.Combine(Directory.GetParent(Path.GetDirectoryName(user)).Parent.FullName, "MisaTo-v1-" + Guid.NewGuid().ToString("N"), "1.2.0.0");
            Directory.CreateDirectory(v1);
            // The type attribute for the configSections entries, filled in with UserSettingsGroup
            // and ClientSettingsSection below.
            string section = "type=\"System.Configuration.{0}, System, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089\"";
            // A version-1 user.config with four settings. The &amp; is the XML escape, so the
            // value read back is "/home/u/signed & done".
            File.WriteAllText(Path.Combine(v1, "user.config"),
                "<?xml version=\"1.0\" encoding=\"utf-8\"?><configuration><configSections><sectionGroup name=\"userSettings\" " + string.Format(section, "UserSettingsGroup") +
                "><section name=\"MisaTo.Properties.Settings\" " + string.Format(section, "ClientSettingsSection") + " allowExeDefinition=\"MachineToLocalUser\" requirePermission=\"false\"/>" +
                "</sectionGroup></configSections><userSettings><MisaTo.Properties.Settings>" +
                "<setting name=\"outputFolder\" serializeAs=\"String\"><value>/home/u/signed &amp; done</value></setting>" +
                "<setting name=\"timeCacheR\" serializeAs=\"String\"><value>9</value></setting>" +
                "<setting name=\"enableUpdate\" serializeAs=\"String\"><value>False</value></setting>" +
                "<setting name=\"uniqueID\" serializeAs=\"String\"><value>v1-installation</value></setting>" +
                "</MisaTo.Properties.Settings></userSettings></configuration>");
            // Flags the settings for an upgrade with no run version recorded. The asserts below
            // then expect Main to have set RunVersion.
            Settings.Default.callUpgrade = true;
            Settings.Default.RunVersion = "";
            Settings.Default.enableUpdate = true;
            Settings.Default.Save();
            try
            {
                Start(Center.DataFile(dir, "1.0.0.0", "2.0.0.0"), m => true);

                // The last call carries neither a key nor a value, since k + "=" + v gives "=" for
                // null or empty pairs. The four settings come before it, in an order the test does
                // not fix, hence the OrderBy.
                Assert.Equal("=", received.Last());
                Assert.Equal(new[] { "enableUpdate=False", "outputFolder=/home/u/signed & done", "timeCacheR=9", "uniqueID=v1-installation" },
                    received.Take(4).OrderBy(r => r).ToArray());
                // The version-1 enableUpdate value of False is also applied to the center's own
                // settings.
                Assert.False(Settings.Default.enableUpdate);
                Assert.Equal("2.0.0.0", Settings.Default.RunVersion);
                // After Reload the migrated uniqueID is still there, so it was saved and not only
                // set in memory.
                Settings.Default.Reload();
                Assert.Equal("v1-installation", Settings.Default.uniqueID);
            }
            finally
            {
                // Deletes the uniquely named parent folder, not only the version folder, so
                // nothing is left next to the real settings.
                Directory.Delete(Directory.GetParent(v1).FullName, true);
                Settings.Default.enableUpdate = true;
                Settings.Default.Save();
            }
        }
    }
}
