using System;
using System.Globalization;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;

namespace Org.Melrotor.MisaTo.NortaRio
{
    /// <summary>
    /// The texts of one application of the suite in the user's language: the Resources.info
    /// strings of the assembly named appName (or ending in "." + appName), in the UI culture.
    /// </summary>
    public class Language
    {
        private readonly string appName;
        private ResourceManager resources;
        public string uiCulture;

        public Language(string appName)
        {
            this.appName = appName;
            restartLang();
        }

        public void restartLang()
        {
            uiCulture = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
            resources = null;
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                string name = a.GetName().Name;
                if (name == appName || name.EndsWith("." + appName))
                {
                    resources = new ResourceManager(name + ".Resources.info", a);
                    break;
                }
            }
        }

        /// <summary>
        /// The text for the key, or the key itself where there is none.
        /// </summary>
        public string getString(string key)
        {
            try
            {
                string s = resources == null ? null : resources.GetString(key);
                return s ?? key;
            }
            catch (MissingManifestResourceException)
            {
                return key;
            }
        }

        /// <summary>
        /// Gives each control and menu item whose name is a key its text in this language.
        /// </summary>
        public void changeFormLang(Control c)
        {
            translate(c);
            if (c is ToolStrip)
                foreach (ToolStripItem item in ((ToolStrip)c).Items) translate(item);
            foreach (Control child in c.Controls) changeFormLang(child);
        }

        private void translate(System.ComponentModel.Component item)
        {
            string name = item is Control ? ((Control)item).Name : ((ToolStripItem)item).Name;
            if (String.IsNullOrEmpty(name)) return;
            string text = getString(name);
            if (text == name) return;
            if (item is Control) ((Control)item).Text = text; else ((ToolStripItem)item).Text = text;
            if (item is ToolStripMenuItem)
                foreach (ToolStripItem sub in ((ToolStripMenuItem)item).DropDownItems) translate(sub);
        }
    }
}
