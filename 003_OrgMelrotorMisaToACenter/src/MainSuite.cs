/*
 * Hosts plugins in one main window. setup fills the left button panel from the plugin loader and
 * records each plugin twice, by button and by plugin name. It then starts the configured startup
 * plugin, loads news on a background worker and shows or hides the themed panel. Starting a plugin
 * puts its main control into panelWork and its menu into panelMenu through ChangeChilds. The
 * control-panel icon puts the original panel and menu back. The other handlers open modal dialogs,
 * the PDF manual or the updater. setup must be called after construction, because nothing here
 * loads plugins before it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Jayrock.Json;
using Org.Melrotor.MisaTo.ACenter.Properties;
using Org.Melrotor.MisaTo.PluginBase;


namespace Org.Melrotor.MisaTo.ACenter
{
    public partial class MainSuite : Form
    {


        /// <summary>
        /// Builds only the designer controls; the plugin buttons, startup plugin and news stay
        /// empty until setup is called.
        /// </summary>
        public MainSuite()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Lets button_Click find the plugin behind the clicked button; it is rebuilt by
        /// setupPluginButtons.
        /// </summary>
        Dictionary<ButtonBase, PluginConnect.ButtonInfo> buttonRel = new Dictionary<ButtonBase, PluginConnect.ButtonInfo>();
        /// <summary>
        /// Keyed by plugin name; setup uses it for the startup plugin and setupPlugin uses it for
        /// the "sign" and "verify" shortcuts.
        /// </summary>
        Dictionary<String, PluginConnect.ButtonInfo> pluginByName = new Dictionary<string, PluginConnect.ButtonInfo>();
        /// <summary>
        /// Once button1_Click sets this to true, all three button1 handlers stop swapping images;
        /// nothing in this class sets it back to false.
        /// </summary>
        bool isFirmaOnWork = false;
        /// <summary>
        /// The buttons must be set up first, because the startup lookup below reads pluginByName,
        /// which setupPluginButtons fills.
        /// </summary>
        public void setup()
        {
            // prepara los botones de los plugins
            setupPluginButtons();

            // prepara el control de forma automatica
            String startPluginName = Settings.Default.startupPlugin;

            // A null or unknown setting starts no plugin, so the control panel from the designer
            // stays shown.
            if (startPluginName != null && pluginByName.ContainsKey(startPluginName))
            {
                // arranca el plugin por defecto si hay alguno configurado
                PluginConnect.ButtonInfo bi = pluginByName[startPluginName];
                PluginConnect pc = bi.plugin;
                startPlugin(pc);
            }

            // Muestra las noticias de the web:
            fillNews();

            // muestra la información personalizada
            fillCustom();
        }

        /// <summary>
        /// Clears both maps before refilling them, so calling it again does not keep stale entries.
        /// </summary>
        void setupPluginButtons()
        {
            this.buttonRel.Clear();
            this.pluginByName.Clear();

            // fill panelButtons with buttons of the loader
            PluginConnect.ButtonInfo[] buttonInfo = PluginBase.Loader.getButtons();
            // With no plugins both maps stay empty, so the startup plugin and the sign/verify
            // shortcuts do nothing.
            if (buttonInfo.Length == 0)
            {
                // No hay plugins disponibles:
                return;
            }

            // Stacks the buttons vertically at x = 1 with 10 pixels before each one. For example,
            // heights 40 and 50 put the buttons at y = 10 and y = 60, and the next one would go at
            // y = 120.
            int y = 10; // la lista de botones en el menu de la izquierda empieza así:
            this.panelButtons.SuspendLayout();

            for (int n = 0; n < buttonInfo.Length; n++)
            {
                ButtonBase boton = buttonInfo[n].button;
                // Plugin names must be unique, because Dictionary.Add throws on a duplicate key
                // and ends the loop.
                this.pluginByName.Add(buttonInfo[n].pluginName, buttonInfo[n]);
                boton.Location = new System.Drawing.Point(1, y);
                y = y + boton.Size.Height + 10;
                this.panelButtons.Controls.Add(boton);

                //Asigno un botón por cada plugin
                if (boton != null)
                {
                    // Wires each button to button_Click and records it in buttonRel; a button that
                    // is missing from buttonRel would make button_Click throw.
                    boton.Parent = panelButtons;
                    boton.Click += new EventHandler(this.button_Click);
                    this.buttonRel.Add(boton, buttonInfo[n]);
                }

            }

            // Resumes layout only after all buttons are placed, so the panel lays out once instead
            // of once per button.
            this.panelButtons.ResumeLayout();
        }
        /// <summary>
        /// Walks up from comp itself through its Parent chain and returns the first Form it finds,
        /// or null if no ancestor is a Form.
        /// </summary>
        private Control getWindow(Control comp)
        {
            do
            {

                if (comp is Form)
                {
                    // ok, esto si es una ventana:
                    return comp;
                }
                comp = comp.Parent;
            }
            while (comp != null);

            // No tiene padre, no sé qué es.
            return null;
        }
        /// <summary>
        /// The sender must be a button registered in buttonRel; otherwise the indexer throws
        /// KeyNotFoundException.
        /// </summary>
        void button_Click(object sender, EventArgs e)
        {
            // event handler:
            ButtonBase button = (ButtonBase)sender;

            // buscamos el plugin:
            PluginConnect plugin = this.buttonRel[button].plugin;

            // abrimos el plugin:
            startPlugin(plugin);
        }

        /// <summary>
        /// Handles the main control, the menu and the title separately. Whenever the plugin returns
        /// null or an empty title for one of them, the content shown before is kept for that part.
        /// </summary>
        void startPlugin(PluginConnect plugin)
        {
            Control plugCont = plugin.getMainForm(this);

            if (plugCont != null)
            {
                // we can set the components of the form:
                FormPlugin fc = null;
                Control formPadre = getWindow(plugCont);
                
                // Only a control hosted in a FormPlugin gets the callbacks: startBeforeShow runs
                // before the control moves into panelWork and startAfterShow runs after it.
                if (formPadre is FormPlugin)
                {
                    // ES: "informador" Lo establece para la notificación  de fin de plugin
                    // ES: NO USAR para otra cosa = Innecesario también = Solo comunicación con suite.
                    fc = (FormPlugin)formPadre;
                }
                if (fc != null) fc.startBeforeShow();
                ChangeChilds(panelWork, plugCont);
                if (fc != null) fc.startAfterShow();
            }

            Control plugMenu = plugin.getMenu();
            // Restyles only a MenuStrip, to professional rendering with black text on white; any
            // other menu control is shown as the plugin made it.
            if (plugMenu is MenuStrip)
            {
                MenuStrip menu = (MenuStrip)plugMenu;
                menu.RenderMode = ToolStripRenderMode.Professional;
                menu.BackColor = System.Drawing.Color.White;
                menu.ForeColor = System.Drawing.Color.Black;
            }
            if (plugMenu != null)
            {
                this.ChangeChilds(panelMenu, plugMenu);
            }
            String title = plugin.getTitle();
            // Shows the title in upper case using invariant culture rules, so the result does not
            // depend on the user's locale.
            if (title != null && title != "")
            {
                this.labelNamePlugin.Text = title.ToUpperInvariant();
            }
        }

        /// <summary>
        /// Detaches the current children, then docks newChild to fill the container. The detached
        /// controls are not disposed, which lets pictureBox1_Click put panelControl and menuStrip1
        /// back later.
        /// </summary>
        void ChangeChilds(Panel container, Control newChild)
        {
            container.SuspendLayout();
            foreach (Control ctrl in container.Controls)
            {
                ctrl.Parent = null;
            }
            container.Controls.Clear();
            newChild.Parent = container;
            newChild.Dock = DockStyle.Fill;
            container.ResumeLayout();
            container.Refresh();
        }

        /// <summary>
        /// Shows the themed panel only when a theme is active and its URL host matches the one
        /// expected host. Otherwise, or when building the Uri or the panel throws,
        /// panelInfoPersonal is hidden.
        /// </summary>
        private void fillCustom()
        {
            if (Program.themeActive)
            {
                try
                {

                    Uri theURL = new Uri(Program.themeUrl);
                    if (theURL.Host.Equals("www.vendor.example"))
                    {
                        PanelPersonalizado panelpersonal = new PanelPersonalizado(Program.pluginThemeDefNews, Program.themeUrl, Program.themeImage);
                        ChangeChilds(panelInfoPersonal, panelpersonal);
                    }
                    else
                    {
                        this.panelInfoPersonal.Visible = false;
                    }
                }
                catch (Exception)
                {
                    this.panelInfoPersonal.Visible = false;
                }
            }
            else
            {
                this.panelInfoPersonal.Visible = false;
            }



        }

        /// <summary>
        /// Clears the news table and shows the wait image. It then prepares a one-item fallback
        /// made of a localized title, a fixed link and label4's text, and reads the RSS feed on a
        /// background worker.
        /// </summary>
        private void fillNews()
        {
            this.tableNews.Controls.Clear();
            this.newsWait.Visible = true;

            DatosNoticias newsGlobal = null;


            Dictionary<String, String> dict = new Dictionary<string, string>();
            dict.Add("title", Program.resmgrCenter.GetString("newDefault"));
            dict.Add("link", "http://www.docsuite.example/");

            List<Dictionary<String, String>> lista = new List<Dictionary<string, string>>();
            lista.Add(dict);



            DatosNoticias newsDef = new DatosNoticias(this.label4.Text, null, null, lista);



            // The UI language is read here on the calling thread and captured for the worker
            // delegate.
            String language = Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName;



            // The first delegate reads the feed and the second fills the table; the captured
            // newsGlobal variable is how the result passes from one to the other.
            MyBackgroundWorker2 mybw = new MyBackgroundWorker2((myw) =>
            {
                ControlRSS rss = new ControlRSS(myw);
                rss.SetValues("xmlrss", language, newsDef);
                newsGlobal = rss.leerRSS();
            }
            , (myw) =>
            {
                // Adds one NewsControl per item, each in its own row of column 0. Every item must
                // have "title" and "link" keys, or the dictionary indexer throws.
                if (newsGlobal != null && newsGlobal.Datos != null && newsGlobal.Datos.Count > 0)
                {
                    int n = 0;
                    foreach (Dictionary<string, string> item in newsGlobal.Datos)
                    {
                        NewsControl nw = new NewsControl(this.tableNews.Width, NewsControl.TipoViñeta.rojo);
                        nw.SetNewsInfo(item["title"], item["link"]);
                        this.tableNews.Controls.Add(nw, 0, n);
                        n++;
                    }

                }
                else
                {
                    // A null, empty or failed feed shows only the fallback entry built above.
                    NewsControl nw = new NewsControl(this.tableNews.Width, NewsControl.TipoViñeta.rojo);
                    nw.SetNewsInfo(newsDef.Datos[0]["title"], newsDef.Datos[0]["link"]);
                    this.tableNews.Controls.Add(nw);
                }
                // The wait image is hidden after either branch, so it disappears once the table
                // has been filled.
                this.tableNews.Refresh();
                this.newsWait.Visible = false;
            }
            );
            mybw.Run();
        }

        /// <summary>
        /// Across the three button1 handlers, the image list is used as follows: index 1 on hover,
        /// index 0 on click and index 2 on leave. Each handler also clears the border and makes the
        /// hover and pressed colours transparent.
        /// </summary>
        private void button1_MouseEnter(object sender, EventArgs e)
        {
            if (!isFirmaOnWork)
            {
                Button button = (Button)sender;
                button.BackgroundImage = this.imageListFirmar.Images[1];
                button.BackgroundImageLayout = ImageLayout.Stretch;
                button.FlatAppearance.BorderSize = 0;
                button.BackColor = Color.Transparent;
                button.FlatAppearance.MouseDownBackColor = Color.Transparent;
                button.FlatAppearance.MouseOverBackColor = Color.Transparent;
            }
        }

        private void button1_Click(object sender, EventArgs e)
        {
            if (!isFirmaOnWork)
            {
                Button button = (Button)sender;
                button.BackgroundImage = this.imageListFirmar.Images[0];
                button.BackgroundImageLayout = ImageLayout.Stretch;
                button.FlatAppearance.BorderSize = 0;
                button.BackColor = Color.Transparent;
                button.FlatAppearance.MouseDownBackColor = Color.Transparent;
                button.FlatAppearance.MouseOverBackColor = Color.Transparent;

                isFirmaOnWork = true;

            }
        }

        private void button1_MouseLeave(object sender, EventArgs e)
        {
            if (!isFirmaOnWork)
            {
                Button button = (Button)sender;
                button.BackgroundImage = this.imageListFirmar.Images[2];
                button.BackgroundImageLayout = ImageLayout.Stretch;
                button.FlatAppearance.BorderSize = 0;
                button.BackColor = Color.Transparent;
                button.FlatAppearance.MouseDownBackColor = Color.Transparent;
                button.FlatAppearance.MouseOverBackColor = Color.Transparent;
            }
        }

        private void label3_Click(object sender, EventArgs e)
        {
            pictureBox1_Click(sender, e);
        }

        /// <summary>
        /// Restores the designer's control panel and global menu. The title is chosen from
        /// CurrentCulture, not CurrentUICulture: Spanish gives the Spanish text and any other
        /// language gives English.
        /// </summary>
        private void pictureBox1_Click(object sender, EventArgs e)
        {
            ChangeChilds(panelWork, panelControl);
            ChangeChilds(panelMenu, menuStrip1);
            if (System.Threading.Thread.CurrentThread.CurrentCulture.TwoLetterISOLanguageName.Equals("es"))
            {
                this.labelNamePlugin.Text = "PANEL DE CONTROL";
            }
            else
            {
                this.labelNamePlugin.Text = "CONTROL PANEL";
            }
        }

        private void labelLicense_Click(object sender, EventArgs e)
        {
            pictureBox5_Click(sender, e);
        }

        private void labelLicensePie_Click(object sender, EventArgs e)
        {
            pictureBox5_Click(sender, e);
        }

        /// <summary>
        /// ShowDialog leaves the form undisposed when it closes, so each modal dialog here is
        /// disposed explicitly after it returns.
        /// </summary>
        private void pictureBox5_Click(object sender, EventArgs e)
        {
            License lic = new License();
            lic.ShowDialog();
            lic.Dispose();
        }

        private void labelSoporte_Click(object sender, EventArgs e)
        {
            pictureBox7_Click(sender, e);
        }

        private void labelSoportePie_Click(object sender, EventArgs e)
        {
            pictureBox7_Click(sender, e);
        }

        private void pictureBox7_Click(object sender, EventArgs e)
        {
            SupportForm supp = new SupportForm();
            supp.ShowDialog();
            supp.Dispose();
        }

        private void labelAyuda_Click(object sender, EventArgs e)
        {
            pictureBox6_Click(sender, e);
        }


        public string AssemblyVersion
        {
            get { return Assembly.GetExecutingAssembly().GetName().Version.ToString(); }
        }
        private void pictureBox6_Click(object sender, EventArgs e)
        {
            //se logra la version
            try
            {
                String Version = AssemblyVersion.Substring(0, AssemblyVersion.LastIndexOf("."));
                String manualVersion = "V_" + Version.Replace(".", "_");
                string rutaManual_Es = Application.StartupPath + Path.DirectorySeparatorChar + "DOC" + Path.DirectorySeparatorChar + "Manual_MisaTo_" + manualVersion + "_es_firmado_por_MELROTOR_SYSTEMS.pdf";
                string rutaManual_En = Application.StartupPath + Path.DirectorySeparatorChar + "DOC" + Path.DirectorySeparatorChar + "Manual_MisaTo_" + manualVersion + "_en_signed_by_MELROTOR_SYSTEMS.pdf";

                // A Spanish UI culture opens the Spanish manual; every other language opens the
                // English one. Any exception is swallowed, so a missing file just does nothing.
                if (System.Threading.Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName.Equals("es", StringComparison.InvariantCultureIgnoreCase))
                {
                    Org.Melrotor.MisaTo.NortaRio.Utils.OpenFile(rutaManual_Es, this, null);
                }
                else
                {
                    Org.Melrotor.MisaTo.NortaRio.Utils.OpenFile(rutaManual_En, this, null);
                }
            }
            catch (Exception)
            {
            }

        }

        private void labelOpciones_Click(object sender, EventArgs e)
        {
            pictureBox4_Click(sender, e);
        }

        private void pictureBox4_Click(object sender, EventArgs e)
        {
            ConfiguraSuite con = new ConfiguraSuite();
            con.ShowDialog();
            con.Dispose();
        }

        private void labelActualizar_Click(object sender, EventArgs e)
        {
            pictureBox8_Click(sender, e);
        }

        private void labelActualizaPie_Click(object sender, EventArgs e)
        {
            pictureBox8_Click(sender, e);
        }

        /// <summary>
        /// Passes this form to the updater, unlike trySlientUpdate, which calls the overload
        /// without arguments.
        /// </summary>
        private void pictureBox8_Click(object sender, EventArgs e)
        {
            Updater.searchForUpdates(this);
        }

        private void labelAcercade_Click(object sender, EventArgs e)
        {
            AcercaDe acercade = new AcercaDe();
            acercade.ShowDialog();
            acercade.Dispose();
        }

        private void labelFirmar_Click(object sender, EventArgs e)
        {
            // Llamar al plugin de firma.
            this.setupPlugin("sign");

        }

        private void pictureBoxFirmar_Click(object sender, EventArgs e)
        {
            this.setupPlugin("sign");
        }

        private void labelVerificar_Click(object sender, EventArgs e)
        {
            this.setupPlugin("verify");
        }

        private void pictureBoxVerificar_Click(object sender, EventArgs e)
        {
            this.setupPlugin("verify");
        }

        /// <summary>
        /// Does nothing if no loaded plugin has this exact name, so the sign and verify links
        /// depend on the loader using those names.
        /// </summary>
        private void setupPlugin(string pluginName)
        {
            if (this.pluginByName.ContainsKey(pluginName))
            {
                PluginConnect.ButtonInfo bi = this.pluginByName[pluginName];
                PluginConnect pc = bi.plugin;
                this.startPlugin(pc);
            }
        }

        // necesario para hacer una comprobacion sin generar intervención del usuario:
        internal void trySlientUpdate()
        {
            // Uses the updater overload that takes no form, as the comment above describes for a
            // check that needs no user action.
            Updater.searchForUpdates();
        }

        /// <summary>
        /// Opens the same settings dialog as pictureBox4_Click.
        /// </summary>
        private void opcionesGlobalesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ConfiguraSuite con = new ConfiguraSuite();
            con.ShowDialog();
            con.Dispose();

        }

        private void label2_Click(object sender, EventArgs e)
        {
            // Picks the Spanish or the English subscription page from the UI language; if opening
            // it fails, the exception is ignored.
            if (System.Threading.Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName.Equals("es", StringComparison.InvariantCultureIgnoreCase))
            {
                try { Org.Melrotor.MisaTo.NortaRio.Utils.OpenFile("http://www.vendor.example/products/suite/news/subscribe/", this, null); } catch (Exception) { }
            }
            else
            {
                try { Org.Melrotor.MisaTo.NortaRio.Utils.OpenFile("http://www.en.vendor.example/products/suite/news/subscribe/", this, null); } catch (Exception) { }
            }
        }

    }
}
