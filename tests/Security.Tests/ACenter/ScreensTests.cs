/*
 * Drives the center's main window, options form, news controls and update check inside the test
 * process. Private handlers and fields are reached through Center's reflection helpers. Center.Run
 * pumps messages and notes and closes each window an action opens. News and update answers come
 * from a local UpdateStandIn or FixedReply whose address goes into the MISATO_SERVER variable.
 * Every test that changes settings, the registry or the UI culture puts them back in a finally
 * block. Dispose clears MISATO_SERVER and the test's folder.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Org.Melrotor.MisaTo.ACenter;
using Org.Melrotor.MisaTo.ACenter.Properties;
using Org.Melrotor.MisaTo.NortaRio;
using Security.Tests.Actualizador;
using Xunit;

namespace Security.Tests.ACenter
{
    /// <summary>The main window's links and screens, news and the update check by hand.</summary>
    [Collection("MisatoServer")]
    public class ScreensTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so every Fact gets its own folder under
        /// Center.Home.
        /// </summary>
        private readonly string dir = Path.Combine(Center.Home, "run-" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            // Environment variables belong to the whole process. Clearing this one keeps a test's
            // server address from reaching the next test.
            Environment.SetEnvironmentVariable("MISATO_SERVER", null);
            if (Directory.Exists(dir))
                Directory.Delete(dir, true);
        }

        [Fact]
        public void LicenceSupportAbout_OpenTheirScreens()
        {
            var main = new MainSuite();
            // Because done() is true at once, Run skips its wait and only pumps ten rounds of 20
            // ms. Its 150 ms timer notes the three windows in the order Application.OpenForms
            // lists them.
            List<string> opened = Center.Run(() =>
            {
                Center.Click(main, "labelLicense_Click");
                Center.Click(main, "labelSoporte_Click");
                Center.Click(main, "labelAcercade_Click");
            }, () => true);

            Assert.Equal(3, opened.Count);
            Assert.StartsWith("License: ", opened[0]);
            Assert.Contains("placeholder", opened[0]);
            Assert.StartsWith("SupportForm: ", opened[1]);
            Assert.StartsWith("AcercaDe: ", opened[2]);
            Assert.Contains("2.0.0.0", opened[2]);
        }

        [Fact]
        public void GlobalOptions_AreSavedAndThereAfterARestart()
        {
            var form = new ConfiguraSuite();
            // The form's controls are set directly, and its private save is then called by
            // reflection, as the OK button would.
            Center.Field<ComboBox>(form, "language").SelectedItem = "en";
            Center.Field<CheckBox>(form, "enableUpdate").Checked = false;
            Center.Field<CheckBox>(form, "onLog").Checked = true;
            Center.Field<TextBox>(form, "logPath").Text = Path.Combine(dir, "center.log");
            Center.Field<CheckBox>(form, "autoProxy").Checked = false;
            Center.Field<TextBox>(form, "proxy").Text = "127.0.0.1:3128";
            // The proxy goes to the user's registry, which Mono keeps under the HOME the process started with.
            const string key = "Software\\Melrotor Systems\\MisaTo";
            // The registry state is read before save, so the finally block can put back exactly
            // what was there.
            bool existed;
            string saved;
            using (var rk = Microsoft.Win32.Registry.CurrentUser.OpenSubKey("Software\\Melrotor Systems"))
                existed = rk != null;
            using (var rk = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(key))
                saved = rk == null ? null : rk.GetValue("Connection") as string;
            try
            {
                Center.Call(typeof(ConfiguraSuite), form, "save");
                // Reload reads the settings again from storage, so the asserts check what save
                // wrote and not only values held in memory.
                Settings.Default.Reload();

                Assert.Equal("en", Settings.Default.selLanguage);
                Assert.Equal("", Settings.Default.startupPlugin);
                Assert.False(Settings.Default.enableUpdate);
                Assert.True(Settings.Default.onLog);
                Assert.Equal(Path.Combine(dir, "center.log"), Settings.Default.logPath);
                Assert.Equal("proxy=127.0.0.1:3128;auto=false", ConnectionConfig.Load().SerializeAsString());
            }
            finally
            {
                // The defaults are written back and saved: AUTO language, updates on, logging off,
                // empty log path. Later tests start from these.
                Settings.Default.selLanguage = "AUTO";
                Settings.Default.enableUpdate = true;
                Settings.Default.onLog = false;
                Settings.Default.logPath = "";
                Settings.Default.Save();
                LogReg.active = false;
                // This is the same log path that Center's static constructor sets.
                LogReg.path = Path.Combine(Center.Home, "MisaTo.log");
                // If the vendor key was absent before, its whole tree is removed. Otherwise only
                // the Connection value is restored, or removed when there was none.
                if (!existed)
                    Microsoft.Win32.Registry.CurrentUser.DeleteSubKeyTree("Software\\Melrotor Systems", false);
                else
                    using (var rk = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(key))
                        if (saved == null) rk.DeleteValue("Connection", false); else rk.SetValue("Connection", saved);
                // The connection config is reloaded after the registry is restored, so later tests
                // use the restored proxy settings and not the test's.
                Connection.defaultConnectionConfig = ConnectionConfig.Load();
            }
        }

        [Fact]
        public void HelpSubscribeAndNewsLinks_SurviveWithoutAProgramToOpenThem()
        {
            // Under Linux Mono opens documents and addresses with xdg-open; here there is none, and the
            // links must not fail the window.
            var main = new MainSuite();
            // No Run here: the handlers are called directly, and the test passes if none of them
            // throws.
            Center.Click(main, "labelAyuda_Click");
            Center.Click(main, "label2_Click");
            var news = new NewsControl(300, NewsControl.TipoViñeta.rojo);
            news.SetNewsInfo("News", "http://www.vendor.example/products/suite/news/1");
            Center.Call(typeof(NewsControl), news, "newsTextLabel_Click", Center.Field<Label>(news, "newsTextLabel"), EventArgs.Empty);
        }

        [Fact]
        public void HelpSubscribeNewsAndCustomLinks_AreOpenedWithXdgOpen()
        {
            // The feed holds one item, which fillNews turns into the first control of tableNews.
            string data = Center.DataFile(dir, "1.0.0.0", "2.0.0.0", "[{\"title\": \"First news\", \"link\": \"http://www.vendor.example/n/1\"}]");
            // Only the prefix is fixed. The culture picks the rest, as the "en" and "es" names
            // asserted below show.
            string manual = Path.Combine(Application.StartupPath, "DOC", "Manual_MisaTo_V_2_0_0_");
            CultureInfo culture = Thread.CurrentThread.CurrentUICulture;
            // The UI culture is forced to English so the English manual and subscribe address are
            // chosen. The finally block restores the old culture.
            Thread.CurrentThread.CurrentUICulture = new CultureInfo("en");
            try
            {
                // While this object lives, every link the center opens lands in a file. Next
                // returns those arguments one at a time, in order.
                using (var xdgOpen = new FakeXdgOpen())
                using (var standIn = new UpdateStandIn(data))
                {
                    Environment.SetEnvironmentVariable("MISATO_SERVER", standIn.Url);
                    var main = new MainSuite();
                    var table = Center.Field<TableLayoutPanel>(main, "tableNews");
                    // Run waits until fillNews has put at least one control into tableNews, or
                    // until 30 s have passed.
                    Center.Run(() => Center.Call(typeof(MainSuite), main, "fillNews"), () => table.Controls.Count > 0);
                    var news = (NewsControl)table.Controls[0];
                    Center.Call(typeof(NewsControl), news, "newsTextLabel_Click", Center.Field<Label>(news, "newsTextLabel"), EventArgs.Empty);
                    Assert.Equal("http://www.vendor.example/n/1", xdgOpen.Next());
                    Center.Click(main, "labelAyuda_Click");
                    Assert.Equal(manual + "en_signed_by_MELROTOR_SYSTEMS.pdf", xdgOpen.Next());
                    Center.Click(main, "label2_Click");
                    Assert.Equal("http://www.en.vendor.example/products/suite/news/subscribe/", xdgOpen.Next());
                    var custom = new PanelPersonalizado(null, "http://www.vendor.example/brand/", new System.Drawing.Bitmap(1, 1));
                    // OnClick is protected on Control, so it is invoked by reflection to raise the
                    // picture box's Click the way a user click would.
                    Center.Call(typeof(Control), Center.Field<PictureBox>(custom, "customImage"), "OnClick", EventArgs.Empty);
                    Assert.Equal("http://www.vendor.example/brand/", xdgOpen.Next());
                    // The culture changes after the window already exists. The manual name is
                    // therefore chosen when the link is clicked.
                    Thread.CurrentThread.CurrentUICulture = new CultureInfo("es");
                    Center.Click(main, "labelAyuda_Click");
                    Assert.Equal(manual + "es_firmado_por_MELROTOR_SYSTEMS.pdf", xdgOpen.Next());
                }
            }
            finally
            {
                Thread.CurrentThread.CurrentUICulture = culture;
            }
        }

        [Fact]
        public void News_ShowsOneLinePerItemOfTheFeedOrTheDefaultOne()
        {
            string data = Center.DataFile(dir, "1.0.0.0", "2.0.0.0",
                "[{\"title\": \"First news\", \"link\": \"http://www.vendor.example/n/1\"}, {\"title\": \"Second news\", \"link\": \"http://www.vendor.example/n/2\"}]");
            CultureInfo culture = Thread.CurrentThread.CurrentUICulture;
            Thread.CurrentThread.CurrentUICulture = new CultureInfo("en");
            try
            {
                using (var standIn = new UpdateStandIn(data))
                {
                    Environment.SetEnvironmentVariable("MISATO_SERVER", standIn.Url);
                    // News formats each control as "label text|label Tag", so the Tag holds the
                    // item's link. Two feed items give two lines in feed order.
                    Assert.Equal(new[] { "First news|http://www.vendor.example/n/1", "Second news|http://www.vendor.example/n/2" }, News());
                }
                // Nothing listens there any more: the default item.
                Assert.Equal(new[] { Center.Text("newDefault") + "|http://www.docsuite.example/" }, News());
            }
            finally
            {
                Thread.CurrentThread.CurrentUICulture = culture;
            }
        }

        /// <summary>
        /// Builds a fresh main window, fills its news and returns one "text|link" string for each
        /// news control.
        /// </summary>
        private static string[] News()
        {
            var main = new MainSuite();
            var table = Center.Field<TableLayoutPanel>(main, "tableNews");
            Center.Run(() => Center.Call(typeof(MainSuite), main, "fillNews"), () => table.Controls.Count > 0);
            return table.Controls.Cast<NewsControl>().Select(n => Center.Field<Label>(n, "newsTextLabel"))
                .Select(l => l.Text + "|" + l.Tag).ToArray();
        }

        [Fact]
        public void UpdateByHand_OpensActualizacionOrSaysThereIsNone()
        {
            var main = new MainSuite();
            using (var standIn = new UpdateStandIn(Center.DataFile(dir, "1.0.0.0", "2.1.0.0")))
            {
                Environment.SetEnvironmentVariable("MISATO_SERVER", standIn.Url);
                List<string> opened = Center.Run(() => Center.Click(main, "labelActualizar_Click"), () => true);
                Assert.Single(opened);
                Assert.StartsWith("Actualizacion: ", opened[0]);
                Assert.Contains("2.1.0.0", opened[0]);
            }
            using (var standIn = new UpdateStandIn(Center.DataFile(dir, "1.0.0.0", "2.0.0.0")))
            {
                Environment.SetEnvironmentVariable("MISATO_SERVER", standIn.Url);
                // The footer label's handler runs the same check and must give the same answer.
                List<string> opened = Center.Run(() => Center.Click(main, "labelActualizaPie_Click"), () => true);
                Assert.Single(opened);
                Assert.Contains(Center.Text("thereNotUpdateTittle"), opened[0]);
            }
            // A reply without minVersion asks for no update either.
            using (var reply = new FixedReply("{\"" + Program.misato_code + "\": {\"lastVersion\": \"2.0.0.0\", \"URLUpdate\": \"http://www.vendor.example/products/suite/\"}}"))
            {
                Environment.SetEnvironmentVariable("MISATO_SERVER", reply.Url);
                Assert.Contains(Center.Text("thereNotUpdateTittle"), Center.Run(() => Center.Click(main, "labelActualizar_Click"), () => true).Single());
            }
            // After three checks, each of which opened a dialog, the main window is still enabled.
            Assert.True(main.Enabled);
        }

        [Fact]
        public void UpdateByHand_ThatCannotReachTheServer_OffersNoUpdateFromTheLastAnswer()
        {
            var main = new MainSuite();
            using (var standIn = new UpdateStandIn(Center.DataFile(dir, "1.0.0.0", "2.1.0.0")))
            {
                Environment.SetEnvironmentVariable("MISATO_SERVER", standIn.Url);
                Assert.StartsWith("Actualizacion: ", Center.Run(() => Center.Click(main, "labelActualizar_Click"), () => true).Single());
            }
            // Nothing listens there any more.
            List<string> opened = Center.Run(() => Center.Click(main, "labelActualizar_Click"), () => true);
            Assert.Single(opened);
            Assert.Contains(Center.Text("thereNotUpdateTittle"), opened[0]);
        }
    }
}
