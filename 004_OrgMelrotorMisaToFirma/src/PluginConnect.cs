/*
 * Connects the signing plug-in to its host. It reports the name "sign" and a localized title, and
 * builds the toolbar button with Spanish or English images chosen by the current culture. It hands
 * the host the work panel and menu of one shared MainSign form. initializePlugin sets
 * Principal.resmgr, which getTitle reads. getProperty exposes upgradeConfig and migrateV1 as
 * delegates, so the host can carry over the settings of a previous version.
 */
namespace Org.Melrotor.MisaTo.Firma
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using Org.Melrotor.MisaTo.PluginBase.Delegates;
    using Org.Melrotor.MisaTo.NortaRio.Graphic;
    using Settings = Org.Melrotor.MisaTo.Firma.Properties.Settings;

    /// <summary>
    /// Plug-in entry ("sign") that gives the host the signing button, panel and menu, and takes
    /// over the settings of the previous version.
    /// </summary>
    public class PluginConnect : Org.Melrotor.MisaTo.PluginBase.PluginConnect
    {
        /// <summary>
        /// The form is static because getInstance creates a new PluginConnect each time, and
        /// getMainForm and getMenu must return parts of the same form.
        /// </summary>
        private static MainSign singleForm;

        public override string getPluginName()
        {
            return "sign";
        }

        public override string getTitle()
        {
            return Principal.resmgr.GetString("title");
        }

        public static Org.Melrotor.MisaTo.PluginBase.PluginConnect getInstance()
        {
            return new PluginConnect();
        }

        public override ButtonInfo getButton()
        {
            ButtonInfo button = new ButtonInfo();
            MyButton bar = new MyButton();
            // Only the two-letter language code is compared, so every Spanish culture gets the
            // firmar images.
            if (System.Threading.Thread.CurrentThread.CurrentCulture.TwoLetterISOLanguageName.Equals("es"))
            {
                bar.BackgroundImage = Properties.Resources.firmar3;
                bar.BackgroundImage2 = Properties.Resources.firmar2;
                bar.BackgroundImage3 = Properties.Resources.firmar2;
                bar.BackgroundImage4 = Properties.Resources.firmar1;
            }
            else
            {
                bar.BackgroundImage = Properties.Resources.sign3;
                bar.BackgroundImage2 = Properties.Resources.sign2;
                bar.BackgroundImage3 = Properties.Resources.sign2;
                bar.BackgroundImage4 = Properties.Resources.sign1;
            }
            button.button = bar;
            button.button.Size = new Size(199, 50);
            button.button.Text = getPluginName();
            button.priority = 1;
            return button;
        }

        private MainSign getForm()
        {
            if (singleForm == null)
                singleForm = new MainSign();
            return singleForm;
        }

        public override void initializePlugin(Control reference)
        {
            // getTitle and the signing code read their strings through this manager, so they rely
            // on this call having run first.
            Principal.resmgr = Org.Melrotor.MisaTo.Firma.Resources.info.ResourceManager;
        }

        public override Control getMainForm(Form f)
        {
            return getForm().panelWork;
        }

        public override Control getMenu()
        {
            return getForm().menuStrip1;
        }

        public override object getProperty(string propertyName)
        {
            switch (propertyName)
            {
                case "upgradeConfig":
                    // The host receives delegates and calls them itself; any other property name
                    // yields null.
                    return new Proc(this.upgradeConfig);
                case "migrateV1":
                    return new Org.Melrotor.MisaTo.PluginBase.Delegates.Func<string, object, object>(this.migrateV1);
            }
            return null;
        }

        public override void setProperty(string propertyName, object value)
        {
        }

        public void upgradeConfig()
        {
            try
            {
                // Upgrade copies the values stored by a previous version into the current
                // settings, and Save persists them. A failure is only logged.
                Settings.Default.Upgrade();
                Settings.Default.Save();
            }
            catch (Exception e)
            {
                Log(e);
            }
        }

        /// <summary>
        /// Takes one setting of the previous version: a key this plug-in has, with a value of its
        /// type, is set; other keys are ignored. (null, null) ends the list and saves.
        /// </summary>
        public object migrateV1(string key, object value)
        {
            // A null key is the end marker and its value is ignored; the values set by earlier
            // calls are written only here.
            if (key == null)
            {
                Settings.Default.Save();
                return null;
            }
            System.Configuration.SettingsProperty p = Settings.Default.Properties[key];
            // Unknown keys, null values and values of another type are skipped, so such a setting
            // keeps its current value.
            if (p != null && value != null && p.PropertyType.IsInstanceOfType(value))
                Settings.Default[key] = value;
            return null;
        }
    }
}
