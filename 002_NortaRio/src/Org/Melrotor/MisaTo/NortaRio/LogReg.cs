/*
 * Keeps one append stream to the log file, opened on the first entry, and writes each entry as
 * UTF-8 text with CRLF, flushing after every write. Turning active off closes the stream. Setting
 * path turns logging off and then restores the previous state, so the old stream is closed and the
 * next Log opens the file at the new path.
 */
using System;
using System.IO;
using System.Text;

namespace Org.Melrotor.MisaTo.NortaRio
{
    /// <summary>
    /// The suite's log file: one append stream, flushed after every entry, closed when logging is
    /// turned off.
    /// </summary>
    public static class LogReg
    {
        static bool logIsActive = true;
        static FileStream logFile = null;
        static string logPath = null;
        static UTF8Encoding encoder = new UTF8Encoding();

        public static String getDefaultPath()
        {
            return Environment.GetFolderPath(Environment.SpecialFolder.Personal) + Path.DirectorySeparatorChar + "MisaTo.log";
        }

        public static String path
        {
            // An empty or whitespace-only logPath falls back to the log file in the Personal
            // folder.
            get { return Utils.isEmpty(logPath) ? getDefaultPath() : logPath; }
            set
            {
                bool was = active;
                active = false;
                logPath = value;
                active = was;
            }
        }

        public static bool active
        {
            get { return logIsActive; }
            set
            {
                if (!value && logFile != null)
                {
                    logFile.Close();
                    logFile = null;
                }
                logIsActive = value;
            }
        }

        public static void Log(String data)
        {
            if (!logIsActive) return;
            try
            {
                // The stream opens here on the first entry after activation or a path change. Any
                // open or write failure is swallowed, so Log never throws to its caller.
                if (logFile == null) logFile = new FileStream(path, FileMode.Append);
                Byte[] info = encoder.GetBytes(data + "\r\n");
                logFile.Write(info, 0, info.Length);
                logFile.Flush();
            }
            catch (Exception)
            {
            }
        }

        public static void Log(Exception e)
        {
            Log(e.Message);
            Log(e.StackTrace);
        }
    }
}
