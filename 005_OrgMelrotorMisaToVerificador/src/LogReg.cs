using Org.Melrotor.MisaTo.Verificador.Properties;
using System;
using System.IO;
using System.Text;

namespace Org.Melrotor.MisaTo.Verificador {
    
    /// <summary>
    /// Keeps one append stream open across calls and flushes after every entry. Nothing closes it
    /// except turning logging off.
    /// </summary>
    internal static class LogReg {
        static bool logIsActive = true;
        static bool logIsOpened = false;
        static FileStream logFile = null;
        static UTF8Encoding encoder = new UTF8Encoding();

        /// <summary>
        /// Retorna la ruta por defecto del fichero de registro.
        /// </summary>
        public static String getDefaultPath() {
            return Environment.GetFolderPath(Environment.SpecialFolder.Personal) + Path.DirectorySeparatorChar + "MisaTo.log";
        }

        /// <summary>
        /// Retorna la ruta del fichero de registro. En caso, de no existir le pone un valor por defecto.
        /// </summary>
        private static String getPath() {
            // An empty setting is replaced with the default path, so later reads return that same
            // default.
            if (Utilities.isEmpty(MisaTo.Verificador.Properties.Settings.Default.logPath)) {
                Settings.Default.logPath = getDefaultPath();
            }
            return Settings.Default.logPath;
        }

        /// <summary>
        /// Retorna o establece la ruta del fichero de registro.
        /// </summary>
        public static String path {
            get { return getPath(); }
            set {
                // A null value throws here. Turning logging off closes the current stream, and the
                // next Log call opens the new path. While inactive, only the setting changes.
                if (!value.Equals(getPath()) && active == true) {
                    active = false; /// cierra el actual fichero de registro
                    Settings.Default.logPath = value;
                    active = true; /// crea un nuevo fichero de registro
                }
                Settings.Default.logPath = value;
            }
        }

        /// <summary>
        /// Retorna o establece si esta activa la opcion de escritura de registros en fichero
        /// </summary>
        public static bool active {
            get { return logIsActive; }
            set {
                // Only an on-to-off change closes the stream. Turning logging back on opens
                // nothing until the next Log call.
                if (logIsActive == true && value == false) {
                    if (logIsOpened == true) {
                        logFile.Close();
                        logFile = null;
                        logIsOpened = false;
                    }
                }
                logIsActive = value;
            }
        }

        /// <summary>
        /// Anota un comentario en el registro
        /// </summary>
        /// <param name="data">Datos a añadir en el registro</param>
        public static void Log(String data) {
            if (logIsActive == false) { return; }
            if (Utilities.isEmpty(getPath())) { return; }
            try {
                // The file is opened lazily on the first write. CreateNew throws if the file
                // appears after the existence check, and that entry is lost.
                if (logFile == null || logIsOpened == false) {
                    if (File.Exists(getPath())) {
                        logFile = new FileStream(getPath(), FileMode.Append);
                    }
                    else {
                        logFile = new FileStream(getPath(), FileMode.CreateNew);
                    }
                    logIsOpened = true;
                }
                // Every entry ends in CRLF. GetBytes never adds a byte order mark.
                Byte[] info = encoder.GetBytes(data + "\r\n");
                logFile.Write(info, 0, info.Length);
                logFile.Flush();
            }
            catch (Exception e) {
                e.Message.ToString();
            }
        }

        /// <summary>
        /// Anota una excepcion en el registro
        /// </summary>
        /// <param name="e">Excepcion a añadir en el registro</param>
        public static void Log(Exception e) {
            // Writes two entries. An exception that was never thrown has a null stack trace, which
            // logs as an empty line.
            Log(e.Message);
            Log(e.StackTrace);
        }
    }
}
