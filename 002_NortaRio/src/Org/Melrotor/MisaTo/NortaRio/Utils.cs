using System;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Windows.Forms;

namespace Org.Melrotor.MisaTo.NortaRio
{
    /// <summary>
    /// Helpers shared by the suite's programs: culture, connection settings, text fitting, files.
    /// </summary>
    public class Utils
    {
        /// <summary>
        /// The culture the system had before setupCulture changed it (two letters).
        /// </summary>
        public static string oldCulture = "";

        public static bool isEmpty(string s)
        {
            return s == null || s.Trim().Length == 0;
        }

        /// <summary>
        /// Sets the culture of the program: "es", "en", or "AUTO" for the system's when it is
        /// Spanish and English, the default, otherwise.
        /// </summary>
        public static void setupCulture(string lang)
        {
            oldCulture = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
            if (isEmpty(lang) || lang.Equals("AUTO", StringComparison.InvariantCultureIgnoreCase))
                lang = oldCulture == "es" ? "es" : "en";
            if (lang == oldCulture && lang == CultureInfo.CurrentCulture.TwoLetterISOLanguageName) return;
            CultureInfo culture = new CultureInfo(lang);
            Thread.CurrentThread.CurrentCulture = culture;
            Thread.CurrentThread.CurrentUICulture = culture;
            CultureInfo.DefaultThreadCurrentCulture = culture;
            CultureInfo.DefaultThreadCurrentUICulture = culture;
        }

        /// <summary>
        /// Loads the saved proxy settings into Connection.defaultConnectionConfig.
        /// </summary>
        public static void setupConnectionConfig()
        {
            Connection.defaultConnectionConfig = ConnectionConfig.Load();
        }

        public static string getCountry()
        {
            try
            {
                return RegionInfo.CurrentRegion.TwoLetterISORegionName;
            }
            catch (Exception)
            {
                return "";
            }
        }

        public static string getCulture()
        {
            return CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
        }

        /// <summary>
        /// Cuts the text so that it fits widthPx pixels in the font, ending it in "..." when cut.
        /// </summary>
        /// <returns>True if the text was cut.</returns>
        public static bool cortaCadPixel(string text, ref string cut, int widthPx, Font font)
        {
            cut = text;
            if (TextRenderer.MeasureText(text, font).Width <= widthPx) return false;
            int len = text.Length;
            while (len > 0 && TextRenderer.MeasureText(text.Substring(0, len) + "...", font).Width > widthPx) len--;
            cut = text.Substring(0, len) + "...";
            return true;
        }

        public static string GetWithPathSeparator(string path)
        {
            return path.EndsWith(Path.DirectorySeparatorChar.ToString()) ? path : path + Path.DirectorySeparatorChar;
        }

        /// <summary>
        /// Writes what the stream gives into the file; some PDF streams answer -1 at their end.
        /// </summary>
        public static void CopyBytes(string file, Stream data)
        {
            using (FileStream fs = new FileStream(file, FileMode.Create))
            {
                byte[] buffer = new byte[8192];
                int n;
                while ((n = data.Read(buffer, 0, buffer.Length)) > 0) fs.Write(buffer, 0, n);
            }
        }

        /// <summary>
        /// Opens the file or address with the program the system has for it: off Windows through
        /// xdg-open, since Mono's shell execute does not start it.
        /// </summary>
        public static void OpenFile(string file, object owner, Language lang)
        {
            if (Environment.OSVersion.Platform == PlatformID.Unix)
                Process.Start(new ProcessStartInfo("xdg-open", "\"" + file + "\"") { UseShellExecute = false });
            else
                Process.Start(new ProcessStartInfo(file) { UseShellExecute = true });
        }

        public static Form getFormParent(Control c)
        {
            return c.FindForm();
        }
    }
}
