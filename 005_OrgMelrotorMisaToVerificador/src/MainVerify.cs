/*
 * Stacks the ModoSimple selection view and a hidden results panel inside panelWork. The play item
 * runs verifica on the selected files, and mostrar then fills the results panel with one
 * DocumentoResumen per file and swaps which panel is visible. The back item disposes the summaries
 * and returns to an empty selection. verifica makes three passes over the selection: it resets and
 * registers each file, reads each one, then collects signers and sets each file's status.
 * Settings.Default keeps the start folder and the operation mode.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Org.Melrotor.MisaTo.API_verificacion;
using Org.Melrotor.MisaTo.API_verificacion.Common;
using Org.Melrotor.MisaTo.NortaRio;
using Org.Melrotor.MisaTo.PluginBase;
using Org.Melrotor.MisaTo.Verificador.Properties;

namespace Org.Melrotor.MisaTo.Verificador
{
    /// <summary>
    /// The verifier's window. Everything it shows sits in panelWork (the selection of ModoSimple,
    /// then one DocumentoResumen per verified file) and menuStrip1, which the center takes over
    /// when the verifier runs as its "verify" plug-in.
    /// </summary>
    public class MainVerify : FormPlugin
    {
        public Panel panelWork;
        public MenuStrip menuStrip1;
        public Form backreference;
        /// <summary>The selection to verify: the document first, then its signatures.</summary>
        public List<FileData> files = new List<FileData>();
        public ToolStripMenuItem iniOper;
        private ToolStripMenuItem volver;
        private ToolStripMenuItem idioma;
        private ToolStripMenuItem licencia;
        private ModoSimple modoSimple;
        private FlowLayoutPanel panelResultados;

        public MainVerify()
        {
            // InitializeComponent creates modoSimple, so it must run before setup.
            InitializeComponent();
            modoSimple.setup(this);
            Lang.changeFormLang(this);
        }

        private void InitializeComponent()
        {
            panelWork = new Panel();
            menuStrip1 = new MenuStrip();
            iniOper = new ToolStripMenuItem(Lang.getString("iniOper"), Properties.Resources.ico_play, iniOper_Click);
            volver = new ToolStripMenuItem(Lang.getString("New verification"), Properties.Resources.ico_volver, volver_Click);
            idioma = new ToolStripMenuItem(Lang.getString("Language"));
            idioma.DropDownItems.Add(new ToolStripMenuItem("English", null, delegate { cambiaIdioma("en"); }));
            idioma.DropDownItems.Add(new ToolStripMenuItem("Español", null, delegate { cambiaIdioma("es"); }));
            idioma.Visible = false;
            licencia = new ToolStripMenuItem(Lang.getString("Terms of Use"), null, delegate { new License().ShowDialog(); });
            volver.Enabled = false;
            menuStrip1.Items.AddRange(new ToolStripItem[] { iniOper, volver, idioma, licencia });
            modoSimple = new ModoSimple();
            modoSimple.Dock = DockStyle.Fill;
            panelResultados = new FlowLayoutPanel();
            panelResultados.Dock = DockStyle.Fill;
            panelResultados.FlowDirection = FlowDirection.TopDown;
            panelResultados.WrapContents = false;
            panelResultados.AutoScroll = true;
            panelResultados.Visible = false;
            panelWork.Dock = DockStyle.Fill;
            Controls.Add(panelWork);
            Controls.Add(menuStrip1);
            panelWork.Controls.Add(panelResultados);
            panelWork.Controls.Add(modoSimple);
            MainMenuStrip = menuStrip1;
            ClientSize = new Size(800, 560);
            Text = "MisaTo - " + Lang.getString("VERIFY");
        }

        /// <summary>Only when the verifier runs on its own; in the center the language is the center's.</summary>
        protected override void OnLoad(EventArgs e)
        {
            // Checked at load rather than in the constructor, so a backreference assigned after
            // construction still hides the menu.
            idioma.Visible = backreference == null;
            base.OnLoad(e);
        }

        /// <summary>The window is made again in the new language; the selection and results are dropped.</summary>
        private void cambiaIdioma(string lang)
        {
            Utils.setupCulture(lang);
            Lang.restartLang();
            // Clearing first keeps the old menu and panel from sitting next to the new ones that
            // InitializeComponent adds.
            Controls.Clear();
            InitializeComponent();
            modoSimple.setup(this);
            Lang.changeFormLang(this);
            // InitializeComponent hides this item and OnLoad does not run again, so it is shown
            // here.
            idioma.Visible = true;
        }

        public string getDefaultFilePath()
        {
            string dir = Settings.Default.startFolder;
            // Falls back to the user's documents folder when the saved folder is empty or no
            // longer exists.
            if (Utils.isEmpty(dir) || !Directory.Exists(dir))
                dir = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            return dir;
        }

        public void setDefaultFilePath(string file)
        {
            try
            {
                // Only the file's folder is stored. A failure to save is logged and not shown to
                // the user.
                Settings.Default.startFolder = Path.GetDirectoryName(file);
                Settings.Default.Save();
            }
            catch (Exception e)
            {
                LogReg.Log(e);
            }
        }

        private void iniOper_Click(object sender, EventArgs e)
        {
            // The old cursor comes back in finally, even when verifica or mostrar throws.
            Cursor old = panelWork.Cursor;
            panelWork.Cursor = Cursors.WaitCursor;
            try
            {
                mostrar(verifica(files));
            }
            finally
            {
                panelWork.Cursor = old;
            }
        }

        private void volver_Click(object sender, EventArgs e)
        {
            foreach (Control c in panelResultados.Controls)
                c.Dispose();
            panelResultados.Controls.Clear();
            panelResultados.Visible = false;
            modoSimple.Visible = true;
            modoSimple.clearFilesAndSigns();
            volver.Enabled = false;
        }

        /// <summary>
        /// Reads every selected file, pairs detached signatures and time-stamps with their
        /// documents (the one the user chose, else by digest among the selection, else by name in
        /// the document's folder), and rates every signer found for each file.
        /// </summary>
        internal static VerificationResult verifica(List<FileData> seleccion)
        {
            Program.start();
            // Replaced on every run, so files found outside the selection in an earlier run are
            // not listed again.
            Program.globalFile2Sign = new GlobalFile2Sign();
            VerificationResult vr = new VerificationResult();
            vr.modeVerification = (VerificationResult.mode)Settings.Default.modoOperacion;
            foreach (FileData fd in seleccion)
            {
                // Fresh firma and FileRef objects keep an earlier run's results out of this one.
                // All documents are registered with globalMatches before any file is read.
                fd.firmaAsociada = new firma(new firma.GlobalMatches(), fd);
                fd.reference = new FileRef();
                // Keyed by path, so a path selected twice keeps its last FileData.
                vr.v.filesDic[fd.filePath] = fd;
                if (fd.processAsFile)
                    Program.globalMatches.addFile(fd.filePath, fd);
            }
            foreach (FileData fd in seleccion)
            {
                fd.change_status(FileData2.status.procesando);
                // Lets the grid repaint the busy icon before the blocking read.
                Application.DoEvents();
                try
                {
                    if (fd.processAsFile)
                    {
                        fd.firmaAsociada.start(fd.filePath, null, null);
                        new archivo(fd).searchSign(null);
                    }
                    else
                    {
                        // In strict mode the paired document is passed and no search follows.
                        // Otherwise a signature that needs its data searches for the signed file.
                        fd.firmaAsociada.start(fd.filePath, fd.strict ? fd.matchFilePath : null, null);
                        if (!fd.strict && fd.firmaAsociada.needFile)
                            foreach (MyCms cms in fd.firmaAsociada.myCms)
                                cms.searchFileSigned(false);
                    }
                }
                catch (Exception e)
                {
                    // One file's failure is logged and the loop goes on. Its status stays
                    // procesando until the third pass sets it.
                    LogReg.Log(e);
                }
            }
            // Runs only after every file was read, so all the digests waiting to be matched are
            // compared in one go.
            Program.globalMatches.processHashes();

            foreach (FileData fd in seleccion)
            {
                VerificationResultFile r = new VerificationResultFile();
                agrega(r, fd);
                if (fd.processAsFile)
                {
                    // A document also collects the signers of every selected signature file whose
                    // signed path is this document.
                    foreach (FileData otra in seleccion)
                        if (otra != fd && !otra.processAsFile && fd.filePath.Equals(otra.firmaAsociada.fileSignedPath))
                            agrega(r, otra);
                    if (Program.globalFile2Sign.files.ContainsKey(fd))
                        foreach (FileData encontrada in Program.globalFile2Sign.files[fd])
                            if (!vr.v.filesDic.ContainsKey(encontrada.filePath))
                            {
                                // Files found for this document that are not in the selection are
                                // flagged and their signers added too.
                                encontrada.fromOutside = true;
                                agrega(r, encontrada);
                            }
                }
                vr.fileResults[fd.filePath] = r;
                DatosVerificacion.Estado peor = DatosVerificacion.Estado.correcto;
                foreach (DatosVerificacion d in r.data)
                    peor = DatosVerificacion.computaMultipleEstado(peor, d.gradoGeneral.estado, peor);
                // No signer at all means a warning for a file processed as a document and an error
                // for a signature file. Otherwise invalido gives ERROR, incierto gives advertencia
                // and anything else gives correcto.
                if (r.data.Count == 0)
                    fd.change_status(fd.processAsFile ? FileData2.status.advertencia : FileData2.status.ERROR);
                else if (peor == DatosVerificacion.Estado.invalido)
                    fd.change_status(FileData2.status.ERROR);
                else if (peor == DatosVerificacion.Estado.incierto)
                    fd.change_status(FileData2.status.advertencia);
                else
                    fd.change_status(FileData2.status.correcto);
            }
            return vr;
        }

        private static void agrega(VerificationResultFile r, FileData firmaFile)
        {
            // One DatosVerificacion per signer of every CMS in the file, built through that file's
            // own FileRef.
            foreach (MyCms cms in firmaFile.firmaAsociada.myCms)
                foreach (MySigner s in cms.signers)
                    r.data.Add(firmaFile.reference.GetDatosVerificacion(s));
        }

        private void mostrar(VerificationResult vr)
        {
            // A new path map built from the window's current files and passed to every summary.
            Dictionary<string, FileData> filesDic = new Dictionary<string, FileData>();
            foreach (FileData fd in files)
                filesDic[fd.filePath] = fd;
            panelResultados.Controls.Clear();
            foreach (FileData fd in files)
            {
                try
                {
                    panelResultados.Controls.Add(new DocumentoResumen(fd.filePath, vr, filesDic, Program.informesManager));
                }
                catch (Exception e)
                {
                    // A summary that fails to build is logged and left out, and the other files
                    // still show.
                    LogReg.Log(e);
                }
            }
            modoSimple.Visible = false;
            panelResultados.Visible = true;
            volver.Enabled = true;
        }
    }
}
