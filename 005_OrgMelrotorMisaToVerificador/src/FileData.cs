using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Org.Melrotor.MisaTo.API_verificacion.Common;

namespace Org.Melrotor.MisaTo.Verificador
{
    /// <summary>
    /// One file of the selection (a document or a signature/time-stamp file): its paths, the
    /// signature read from it and its state, shown as a row of the grid it sits in.
    /// </summary>
    public class FileData : FileData2, INotifyPropertyChanged
    {
        public FileDataIO IO = new FileDataIO();
        public string Nombre { get; set; }
        /// <summary>The document this signature file is checked against.</summary>
        public string matchFilePath;
        /// <summary>Verified as a document (its signatures are looked for), not as a signature.</summary>
        public bool processAsFile = false;
        /// <summary>Only the document the user paired it with counts, no search by name.</summary>
        public bool strict = false;
        public DataGridView parent_grid;
        public MyBackgroundWorker2 backwork;
        public status _status = status.nStale;
        public string statusDetail = "";

        public event PropertyChangedEventHandler PropertyChanged;

        public FileData()
        {
            firmaAsociada = new firma(new firma.GlobalMatches(), this);
        }

        public override string filePath
        {
            get { return IO.fileIn; }
            set { IO.setFileIn(value); }
        }

        public Image Resultado
        {
            get
            {
                switch (_status)
                {
                    case status.procesando:
                    case status.HASHING: return Properties.Resources.cargando;
                    case status.correcto: return Properties.Resources.stick;
                    case status.advertencia: return Properties.Resources.exclamacion;
                    case status.ERROR: return Properties.Resources.x;
                }
                return Properties.Resources.espera;
            }
        }

        public void change_status(status s)
        {
            change_status(s, "");
        }

        public void change_status(status s, string detail)
        {
            _status = s;
            statusDetail = detail;
            if (parent_grid != null && parent_grid.IsHandleCreated && parent_grid.InvokeRequired)
                parent_grid.BeginInvoke(new MethodInvoker(notifyResult));
            else
                notifyResult();
        }

        private void notifyResult()
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs("Resultado"));
        }

        public static bool Exists(List<FileData> list, string path)
        {
            return list.Exists(f => f.IO.fileIn == path);
        }

        public static int positionOfFile(List<FileData> list, string name)
        {
            return list.FindIndex(f => f.IO.name == name);
        }
    }
}
