/*
 * Tracks one file queued in the interface: its display name, a localized status text, a status
 * icon, and an IO object holding its paths. Status changes go through change_status, which stores
 * the new status and an optional error detail and then rebuilds the text and icon. When
 * change_status is called off the thread that created the object, the rebuild is handed to
 * backwork's NotifyLock, and it is skipped if no worker is set. After each rebuild the owning
 * grid, if one is set, is refreshed so it repaints the new values. Static helpers search an
 * ArrayList of these objects by input folder, input file path or name.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using System.Threading;

namespace Org.Melrotor.MisaTo.Firma
{
    /// <summary>
    /// The data of a FILE you can add to the interface
    /// </summary>
    internal class FileData
    {
        private string name = "";
        private string state = "";
        /// <summary>
        /// A 1x1 bitmap used as the icon for waiting files, so the grid cell gets an image instead
        /// of null.
        /// </summary>
        private Image blank = new Bitmap(1, 1);
        private Image result;
        public DataGridView parent_grid = null;
        private status _status;
        private string _error;
        public MyBackgroundWorker backwork;
        /// <summary>
        /// The thread that ran the constructor; update_status compares the current thread against
        /// it to decide whether it can touch the grid directly.
        /// </summary>
        private Thread mythread;
        public FileDataIO IO = new FileDataIO();


        public string Nombre
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
            }
        }
        public string Estado
        {
            get
            {
                return state;
            }
            set
            {
                state = value;
            }
        }
        public enum status { 
            START, 
            PROCESSING, 
            SIGNING, 
            FINISHED, 
            ERROR };

        /// <summary>
        /// Change the status to a new state
        /// </summary>
        public void change_status(status st)
        {
            _status = st;
            // Clearing the detail means a later ERROR set through this overload shows plain
            // "Error", not an old message.
            _error = null;
            update_status();
        }
        /// <summary>
        /// Change the status to a new state
        /// </summary>
        public void change_status(status st, string errorDetail)
        {
            _status = st;
            _error = errorDetail;
            update_status();
        }


        void update_status_back(MyBackgroundWorker w, object o)
        {
            update_status_work();            
        }
        void update_status()
        {
            // Off the owning thread, the rebuild is passed to backwork. If backwork is null, the
            // update is dropped, and state and result keep their old values until the next call on
            // the owning thread.
            if (!(Thread.CurrentThread == mythread))
            {
                if (backwork != null)
                {
                    backwork.NotifyLock(update_status_back, this);
                }
                return;
            }
            update_status_work();            
        }
        void update_status_work()
        {
            if (_status == status.START)
            {
                state = Principal.resmgr.GetString("stWaiting");
                result = blank;
            }
            else if (_status == status.PROCESSING)
            {
                state = Principal.resmgr.GetString("stProcessing");
                result = Melrotor.MisaTo.Firma.Properties.Resources.espera;
            }
            else if (_status == status.ERROR)
            {
                // For example, errorDetail "timeout" gives state "Error. timeout", and a null
                // detail gives just "Error". This text isn't taken from the resource manager,
                // unlike the other states.
                if (_error == null)
                {
                    state = "Error";
                }
                else
                {
                    state = "Error. " + _error;
                }
                result = Melrotor.MisaTo.Firma.Properties.Resources.no;
            }
            else if (_status == status.SIGNING)
            {
                state = Principal.resmgr.GetString("stSigning");
                result = Melrotor.MisaTo.Firma.Properties.Resources.espera;
            }
            else if (_status == status.FINISHED)
            {
                state = Principal.resmgr.GetString("stCompleted");
                result = Melrotor.MisaTo.Firma.Properties.Resources.si;
            }
            if (parent_grid != null)
            {
                parent_grid.Refresh();
            }
        }
        public Image Resultado
        {
            get
            {
                return result;
            }
            set
            {
                result = value;
            }
        }
        public FileData()
        {
            // The creating thread is treated as the one allowed to refresh parent_grid, so build
            // these objects on that thread.
            mythread = Thread.CurrentThread;
            result = blank;
        }

        /// <summary>
        /// Returns each distinct inputFolder once, in the order first seen. Contains compares
        /// strings exactly, so paths that differ only in case count as different. Every element
        /// must be a FileData or the cast throws.
        /// </summary>
        public static System.Collections.ArrayList getAllDirs(System.Collections.ArrayList files)
        {
            System.Collections.ArrayList output = new System.Collections.ArrayList();
            for (int i = 0; i < files.Count; i++)
            {
                FileData fi = (FileData)files[i];                
                if (!output.Contains(fi.IO.inputFolder))
                {
                    output.Add(fi.IO.inputFolder);
                }
            }
            return output;
        }
        /// <summary>
        /// Exact, case-sensitive comparison against IO.fileIn; an empty list gives false.
        /// </summary>
        public static bool Exists(System.Collections.ArrayList files, string path)
        {
            for (int i = 0; i < files.Count; i++)
            {
                FileData fi = (FileData) files[i];
                if (fi.IO.fileIn.Equals(path))
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Returns the index of the first entry whose IO.name equals name, or -1 when none matches.
        /// </summary>
        public static int positionOfFile(System.Collections.ArrayList files, string name)
        {
            for (int i = 0; i < files.Count; i++)
            {
                FileData fi = (FileData)files[i];
                if (fi.IO.name.Equals(name))
                {
                    return i;
                }
            }
            return -1;
        }
    }
}
