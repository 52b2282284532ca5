/*
 * Builds the center's dialogs in code with fixed pixel bounds and localized strings from
 * Program.resmgrCenter: license, support, about, global options and update notice.
 * Dialogs.closeButton gives each form a close button wired as its CancelButton, and makes the form
 * a fixed, centered dialog without minimize or maximize boxes. ConfiguraSuite loads the current
 * settings and proxy configuration into its controls. On accept it saves them and applies the log
 * and proxy changes at once. Actualizacion either starts Updater.update, records a version to
 * skip, or just closes.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using Org.Melrotor.MisaTo.ACenter.Properties;
using Org.Melrotor.MisaTo.NortaRio;

namespace Org.Melrotor.MisaTo.ACenter
{
    /// <summary>
    /// Ventana con los términos de la licencia de la suite (RTF del recurso Licencia_MisaTo).
    /// </summary>
    public class License : Form
    {
        public License()
        {
            Text = Program.resmgrCenter.GetString("license");
            ClientSize = new Size(560, 420);
            RichTextBox licenseBox = new RichTextBox { ReadOnly = true, Bounds = new Rectangle(10, 10, 540, 360) };
            // Setting Rtf parses the text as RTF markup. ASCII decoding turns any byte above 127
            // into '?'.
            licenseBox.Rtf = new ASCIIEncoding().GetString(Resources.Licencia_MisaTo);
            Controls.Add(licenseBox);
            Controls.Add(Dialogs.closeButton(this, 450, 380));
        }
    }

    /// <summary>
    /// Ventana con los datos de contacto del soporte.
    /// </summary>
    public class SupportForm : Form
    {
        public SupportForm()
        {
            Text = Program.resmgrCenter.GetString("support");
            ClientSize = new Size(420, 160);
            Controls.Add(new Label { Text = Program.resmgrCenter.GetString("supportText"), Bounds = new Rectangle(10, 10, 400, 100) });
            Controls.Add(Dialogs.closeButton(this, 310, 120));
        }
    }

    /// <summary>
    /// Ventana "Acerca de": nombre del producto y versión del ensamblado.
    /// </summary>
    public class AcercaDe : Form
    {
        public AcercaDe()
        {
            Assembly a = Assembly.GetExecutingAssembly();
            // The assembly must carry an AssemblyProductAttribute; with none, indexing [0] throws.
            string product = ((AssemblyProductAttribute)a.GetCustomAttributes(typeof(AssemblyProductAttribute), false)[0]).Product;
            Text = Program.resmgrCenter.GetString("about");
            ClientSize = new Size(360, 120);
            // The version shown is the assembly name's version (AssemblyVersion), not the file
            // version.
            Controls.Add(new Label { Text = product + "\r\n" + Program.resmgrCenter.GetString("version") + " " + a.GetName().Version, Bounds = new Rectangle(10, 10, 340, 60) });
            Controls.Add(Dialogs.closeButton(this, 250, 80));
        }
    }

    /// <summary>
    /// Opciones globales del centro: idioma, plugin de inicio, búsqueda de actualizaciones,
    /// registro y proxy.
    /// </summary>
    public class ConfiguraSuite : Form
    {
        private ComboBox language = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
        private ComboBox startupPlugin = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
        private CheckBox enableUpdate = new CheckBox();
        private CheckBox onLog = new CheckBox();
        private TextBox logPath = new TextBox();
        private CheckBox autoProxy = new CheckBox();
        private TextBox proxy = new TextBox();

        public ConfiguraSuite()
        {
            Text = Program.resmgrCenter.GetString("options");
            ClientSize = new Size(420, 300);
            language.Items.AddRange(new object[] { "AUTO", "es", "en" });
            // An empty saved language shows as AUTO. A saved value that is not one of the three
            // items leaves nothing selected, and save then stores "AUTO".
            language.SelectedItem = Utils.isEmpty(Settings.Default.selLanguage) ? "AUTO" : Settings.Default.selLanguage;
            // The blank first entry means no startup plug-in. A saved name that is no longer
            // loaded leaves nothing selected, and save stores "".
            startupPlugin.Items.Add("");
            foreach (string name in PluginBase.Loader.getPluginsInfo().Keys) startupPlugin.Items.Add(name);
            startupPlugin.SelectedItem = Settings.Default.startupPlugin;
            enableUpdate.Checked = Settings.Default.enableUpdate;
            onLog.Checked = Settings.Default.onLog;
            logPath.Text = Settings.Default.logPath;
            autoProxy.Checked = Connection.defaultConnectionConfig.auto;
            proxy.Text = Connection.defaultConnectionConfig.proxy;
            // Each control gets a label on the left and a 32-px row. Seven rows start at y = 10,
            // 42, …, 202, so the last ends at 224, above the buttons at 260.
            int y = 10;
            foreach (Control c in new Control[] { language, startupPlugin, enableUpdate, onLog, logPath, autoProxy, proxy })
            {
                // The key is chosen by control identity and must stay in step with the array; any
                // control that matches none of the tests gets "proxy".
                string key = c == language ? "language" : c == startupPlugin ? "startupPlugin" : c == enableUpdate ? "enableUpdate"
                    : c == onLog ? "onLog" : c == logPath ? "logPath" : c == autoProxy ? "autoProxy" : "proxy";
                Controls.Add(new Label { Text = Program.resmgrCenter.GetString(key), Bounds = new Rectangle(10, y + 3, 190, 20) });
                c.Bounds = new Rectangle(200, y, 200, 22);
                Controls.Add(c);
                y += 32;
            }
            Button accept = new Button { Text = Program.resmgrCenter.GetString("accept"), Bounds = new Rectangle(210, 260, 90, 28) };
            // Accept saves and closes. The cancel button from closeButton closes without saving.
            accept.Click += delegate { save(); Close(); };
            Controls.Add(accept);
            Button cancel = Dialogs.closeButton(this, 310, 260);
            cancel.Text = Program.resmgrCenter.GetString("cancel");
            Controls.Add(cancel);
        }

        private void save()
        {
            // A null selection casts to null and is stored as "AUTO".
            Settings.Default.selLanguage = (string)language.SelectedItem ?? "AUTO";
            Settings.Default.startupPlugin = (string)startupPlugin.SelectedItem ?? "";
            Settings.Default.enableUpdate = enableUpdate.Checked;
            Settings.Default.onLog = onLog.Checked;
            Settings.Default.logPath = logPath.Text;
            Settings.Default.Save();
            // Setting path first closes the old stream while keeping the previous on/off state;
            // active then applies the checkbox. The next entry, if logging is on, opens the new
            // path.
            LogReg.path = logPath.Text;
            LogReg.active = onLog.Checked;
            // The proxy is trimmed, saved, and then made the default for later connections.
            ConnectionConfig conf = new ConnectionConfig { auto = autoProxy.Checked, proxy = proxy.Text.Trim() };
            conf.Save();
            Connection.defaultConnectionConfig = conf;
        }
    }

    /// <summary>
    /// Avisa de la actualización encontrada y la lanza (Updater.update); "Omitir" guarda la última
    /// versión en lastVersUpd para no volver a avisar de ella.
    /// </summary>
    public class Actualizacion : Form
    {
        private bool onlyIfNeeded;

        public Actualizacion(bool onlyIfNeeded) : this(onlyIfNeeded, false, false)
        {
        }

        public Actualizacion(bool onlyIfNeeded, bool isPlugin, bool isDelete)
        {
            this.onlyIfNeeded = onlyIfNeeded;
            // main may be null or lack last_version. The label then shows no version and no skip
            // button is added.
            Updater.version_data main = Updater.getPlugin(Program.misato_code);
            Text = Program.resmgrCenter.GetString("update");
            ClientSize = new Size(420, 150);
            // isDelete takes precedence over isPlugin when choosing the text.
            string what = isDelete ? "updateDelete" : isPlugin ? "updatePlugin" : "updateText";
            string last = (!isPlugin && main != null && main.last_version != null) ? " " + main.last_version : "";
            Controls.Add(new Label { Text = Program.resmgrCenter.GetString(what) + last, Bounds = new Rectangle(10, 10, 400, 80) });
            Button update = new Button { Text = Program.resmgrCenter.GetString("updateNow"), Bounds = new Rectangle(10, 110, 120, 28) };
            // The form closes before Updater.update runs with the flag given at construction.
            update.Click += delegate { Close(); Updater.update(this.onlyIfNeeded); };
            Controls.Add(update);
            if (!isPlugin && main != null && main.last_version != null)
            {
                Button skip = new Button { Text = Program.resmgrCenter.GetString("skipVersion"), Bounds = new Rectangle(140, 110, 140, 28) };
                // Skipping stores the version's string form in lastVersUpd and saves the settings
                // at once.
                skip.Click += delegate { Settings.Default.lastVersUpd = main.last_version.ToString(); Settings.Default.Save(); Close(); };
                Controls.Add(skip);
            }
            Button later = Dialogs.closeButton(this, 290, 110);
            later.Text = Program.resmgrCenter.GetString("later");
            Controls.Add(later);
        }
    }

    static class Dialogs
    {
        internal static Button closeButton(Form f, int x, int y)
        {
            // The button's DialogResult is Cancel, so both a click and Escape close the form. Its
            // text is "OK" unless the caller relabels it, as the options and update dialogs do.
            Button b = new Button { Text = "OK", Bounds = new Rectangle(x, y, 100, 28), DialogResult = DialogResult.Cancel };
            f.CancelButton = b;
            f.StartPosition = FormStartPosition.CenterParent;
            f.FormBorderStyle = FormBorderStyle.FixedDialog;
            f.MaximizeBox = f.MinimizeBox = false;
            return b;
        }
    }
}
