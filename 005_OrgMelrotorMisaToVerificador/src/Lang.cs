using Org.Melrotor.MisaTo.NortaRio;
using System.Windows.Forms;

namespace Org.Melrotor.MisaTo.Verificador
{
    /// <summary>
    /// Localized strings of the complete environment
    /// </summary>
    public class Lang
    {
        /// <summary>
        /// Starts null; the first lookup loads the language for "Verificador".
        /// </summary>
        private static Language lang = null;

        /// <summary>
        /// Returns a localized version of the string pased
        /// for the current installed or selected language
        /// </summary>
        public static string getString(string st)
        {
            // The language is built on first use, so strings can be requested before any setup.
            if (lang == null) restartLang();
            // If not initialized the parameter is returned
            if (null == lang) return st;

            // If loading still left no language, the key itself is returned as the text.
            return lang.getString(st);
        }

        /// <summary>
        /// Sets the language used by the complete localized environment
        /// </summary>
        public static void setLang(Language lang)
        {
            Lang.lang = lang;
        }

        /// <summary>
        /// Reinitialize the complete localized environment
        /// picking up the last changed languaje
        /// </summary>
        public static void restartLang()
        {
            lang = new Language("Verificador");
            lang.restartLang();
        }

        /// <summary>
        /// Translates all Captions and Tex of the given control to
        /// the application language
        /// </summary>
        public static void changeFormLang(Control c)
        {
            // Before any language is loaded this does nothing, and the controls keep their
            // designer texts.
            if (lang != null)
                lang.changeFormLang(c);
        }

        /// <summary>
        /// Returns the current language
        /// </summary>
        public static Language getLang()
        {
            return lang;
        }
    }
}
