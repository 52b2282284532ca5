/*
 * Appends one semicolon-separated CSV record per signing operation to a log file, taking the
 * values from the public static fields. Callers fill those fields, with Clear resetting them all
 * to empty strings, and then call Log. Log opens the file on first use, writes a header row if it
 * has to create the file, and keeps the stream open for later calls. The path and the on/off flag
 * are stored in application settings, and switching logging off closes any open stream.
 */
using System;
using System.Text;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using System.IO;

namespace Org.Melrotor.MisaTo.Firma
{
    static class LogSign
    {
        public static string nfile;
        public static string cn;
        public static string hashCert;
        public static string hashFile;
        public static string fechaHora;
        public static string idOperacion;
        public static string tipoFile;
        public static string resultOperacion;

        /// <summary>
        /// The setting stores the negated flag, so logging is on unless noSignLog is set.
        /// </summary>
        private static bool logIsActive = !Properties.Settings.Default.noSignLog;

        private static bool logIsOpened = false;
        private static FileStream logFile = null;
        private static System.Text.UTF8Encoding encoder = new System.Text.UTF8Encoding();

        public static string getDefaultPath()
        {
            // The default is MisaTo.csv in the user's Personal folder.
            return System.Environment.GetFolderPath(Environment.SpecialFolder.Personal) + System.IO.Path.DirectorySeparatorChar + "MisaTo.csv";
        }
        private static string getPath()
        {
            // An empty setting is replaced with the default, so reading the path can change the
            // stored setting.
            if (Utils.isEmpty(Properties.Settings.Default.logSignPath))
            {
                Properties.Settings.Default.logSignPath = getDefaultPath();
            }
            return Properties.Settings.Default.logSignPath;
        }
        public static string path
        {
            get
            {
                return getPath();
            }
            set
            {
                // Turning logging off and on again closes any open stream, so the next Log opens
                // the new file instead of writing to the old one.
                if (!value.Equals(getPath()) && active)
                {
                    active = false;
                    Properties.Settings.Default.logSignPath = value;
                    active = true;
                }
                
                Properties.Settings.Default.logSignPath = value;
            }
        }
        public static bool active
        {
            get
            {
                return logIsActive;
            }
            set
            {

                Properties.Settings.Default.noSignLog = !value;
                // The stream is closed only on a change from on to off while a file is open.
                if(logIsActive && !value && logIsOpened)
                {
                    logFile.Close();
                    logFile=null;
                    logIsOpened=false;
                }
                logIsActive = value;
            }

        }
        

        public static void Clear()
        {
            nfile = "";
            cn = "";
            hashCert = "";
            hashFile = "";
            fechaHora = "";
            idOperacion = "";
            tipoFile = "";
            resultOperacion = "";
        }
        private static string getStringCSV(string val)
        {
            // A null field is written as empty, and embedded quotes are doubled as CSV quoting
            // requires, so a"b becomes a""b.
            if(val==null)return "";
            return val.Replace("\"", "\"\"");
        }
        private static string getLogCSV()
        {
            StringBuilder result = new StringBuilder();
            // Each value is quoted and followed by a semicolon, and the last one ends with CRLF;
            // this column order must match getTitleCSV.
            result.Append("\"").Append(getStringCSV(idOperacion)).Append("\";");
            result.Append("\"").Append(getStringCSV(nfile)).Append("\";");
            result.Append("\"").Append(getStringCSV(hashFile)).Append("\";");
            result.Append("\"").Append(getStringCSV(resultOperacion)).Append("\";");
            result.Append("\"").Append(getStringCSV(fechaHora)).Append("\";");
            result.Append("\"").Append(getStringCSV(tipoFile)).Append("\";");
            result.Append("\"").Append(getStringCSV(cn)).Append("\";");
            result.Append("\"").Append(getStringCSV(hashCert)).Append("\"\r\n");
            
            return result.ToString();
        }

        private static string getTitleCSV()
        {
            StringBuilder title = new StringBuilder();
            title.Append("\"").Append("ID de Operacion").Append("\";");
            title.Append("\"").Append("Nombre de archivo").Append("\";");
            title.Append("\"").Append("Resumen de los datos firmados").Append("\";");
            title.Append("\"").Append("Resultado de la operacion").Append("\";");
            title.Append("\"").Append("Fecha y hora").Append("\";");
            title.Append("\"").Append("Tipo de firma").Append("\";");
            title.Append("\"").Append("Nombre del certificado").Append("\";");
            title.Append("\"").Append("Resumen del certificado").Append("\"\r\n");
            
            return title.ToString();
        }
        public static void Log()
        {
            if (!logIsActive)
            {
                return;
            }
            if (Utils.isEmpty(getPath()))
            {
                return;
            }
            try
            {
                // The stream is opened only once and then reused until logging is switched off.
                if (logFile == null || !logIsOpened)
                {
                    if (!Directory.Exists((Directory.GetParent(getPath()).ToString())))
                    {
                        CryptoUtils.createRecursiveFolder(Directory.GetParent(path).ToString());
                    }
                    // An existing file is appended to without a new header, so the header appears
                    // only once per file.
                    if (File.Exists(getPath()))
                    {
                        logFile = new FileStream(getPath(), FileMode.Append);
                    }
                    else
                    {
                        logFile = new FileStream(getPath(), FileMode.CreateNew);
                        byte[] buf = encoder.GetBytes(getTitleCSV());
                        logFile.Write(buf, 0, buf.Length);
                        logFile.Flush();
                    }
                    logIsOpened = true;
                }


                    // Each record is flushed at once so it reaches the file even if the process
                    // later exits without closing the stream.
                    byte[] bytes = encoder.GetBytes(getLogCSV());
                    logFile.Write(bytes, 0, bytes.Length);
                    logFile.Flush();
                
            }
            catch (Exception e)
            {
                // Any failure inside the try is discarded here, so the caller gets no error and
                // the record may be missing.
                e.Message.ToString();
            }
        }
    }

}
