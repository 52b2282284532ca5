/*
 * Lets the user pick one file to verify and any number of signature or timestamp files to check
 * against it, each shown in its own data grid. Picking the file (selSignandFile_Click) builds a
 * FileData for it and points every listed signature's matchFilePath at that file's path. Adding
 * signatures (button1_Click) points each new entry at the same path. After each change, the grid
 * is rebound and the parent MainVerify's files list is rebuilt, with the file first and the
 * signatures after it. setup must run before any button is used, because the handlers and
 * activarBotones read parent.
 */
using Org.Melrotor.MisaTo.API_verificacion.Common;
using Org.Melrotor.MisaTo.Verificador.Properties;
using Org.Melrotor.MisaTo.NortaRio;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace Org.Melrotor.MisaTo.Verificador {
    
    public class ModoSimple : UserControl {
        /// <summary>
        /// Host form, set in setup. It supplies the default folder for the open dialogs, the shared
        /// files list and the iniOper button.
        /// </summary>
        private MainVerify parent;
        /// <summary>
        /// File to verify; null until one is picked. While null, activarBotones disables adding
        /// signatures, which keeps button1_Click from reading its IO path.
        /// </summary>
        private FileData fileData2Match = null;
        private IContainer components = null;
        private Button selFile;
        private Button clearAll;
        private Button quitarBut;
        public Panel panelModo;
        private Button selSignature;
        private BindingSource signatureBindingSource;
        private DataGridViewTextBoxColumn nombreDataGridViewTextBoxColumn;
        private DataGridViewImageColumn resultDataGridViewImageColumn;
        private BindingSource filebindingSource;
        private DataGridViewTextBoxColumn nombreDataGridViewTextBoxColumn1;
        private DataGridViewImageColumn resultDataGridViewImageColumn1;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private DataGridViewImageColumn Resultado;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
        private DataGridViewImageColumn Column1;
        internal DataGridView dataGridViewFile;
        internal DataGridView dataGridViewSignatures;
        /// <summary>
        /// Signature files to check. Their order matches the rows of dataGridViewSignatures, and
        /// quitarBut_Click relies on that.
        /// </summary>
        List<FileData> signs2Match = new List<FileData>();
        public ModoSimple() {
            InitializeComponent();
            // doblebuffered evita parpadeos
            Type dgvType = dataGridViewFile.GetType();
            // DoubleBuffered is not public on DataGridView, so it is set through reflection on
            // both grids.
            PropertyInfo pi = dgvType.GetProperty("DoubleBuffered", BindingFlags.Instance | BindingFlags.NonPublic);
            pi.SetValue(dataGridViewFile, true, null);
            Type dgvType2 = dataGridViewSignatures.GetType();
            PropertyInfo pi2 = dgvType2.GetProperty("DoubleBuffered", BindingFlags.Instance | BindingFlags.NonPublic);
            pi2.SetValue(dataGridViewSignatures, true, null);

            // Maps the designer's column headers to a key, which the switch then swaps for
            // translated text. For example, "Nombre" becomes Lang.getString("File name"). Headers
            // not in the map keep their text.
            var gridFileHeaders = new Dictionary<String, String>() {
                {"Nombre", "Filename"},
                {"Resultado", "Processed"},
            };

            foreach (DataGridViewColumn c in dataGridViewFile.Columns) {
                String headerText = c.HeaderText;
                if (gridFileHeaders.ContainsKey(headerText)) {
                    switch (gridFileHeaders[headerText]) {
                        case "Filename":
                            c.HeaderText = Lang.getString("File name");
                            break;
                        case "Processed":
                            c.HeaderText = Lang.getString("Processed");
                            break;
                        default:
                            break;
                    }
                }
            }

            var gridSignatureHeaders = new Dictionary<String, String>() {
                {"Nombre", "Signature"},
                {"Resultado", "Processed"},
            };
            foreach (DataGridViewColumn c in dataGridViewSignatures.Columns) {
                String headerText = c.HeaderText;
                if (gridSignatureHeaders.ContainsKey(headerText)) {
                    switch (gridSignatureHeaders[headerText]) {
                        case "Processed":
                            c.HeaderText = Lang.getString("Processed");
                            break;
                        case "Signature":
                            c.HeaderText = Lang.getString("Signatures / TimeStamp to contrast");
                            break;
                        default:
                            break;
                    }
                }
            }
            // Runs after the grid headers are translated, so the rest of the control's texts are
            // localized too.
            Lang.changeFormLang(this);
        }

        /// <summary>
        /// Binds the control to its host and forgets any picked file. It does not clear signs2Match
        /// or rebind the grids.
        /// </summary>
        public void setup(MainVerify m) {
            parent = m;
            fileData2Match = null;
            activarBotones();
        }

        /// <summary>
        /// Evento de pulsar un boton que busca el fichero a contrastar.
        /// </summary>
        private void selSignandFile_Click(object sender, EventArgs e) {
            if (parent == null) { return; }
            OpenFileDialog openFile = new OpenFileDialog();
            openFile.Filter = Lang.getString("All files") + "|*.*";
            openFile.InitialDirectory = parent.getDefaultFilePath();
            openFile.Multiselect = false;
            if (openFile.ShowDialog() != DialogResult.OK) { return; }
            String filePath;
            try {
                filePath = openFile.FileName;
            } catch (Exception) {
                return;
            }
            parent.setDefaultFilePath(filePath);
            /// Elige el nuevo fichero ignorando restricciones de extension
            fileData2Match = new FileData();
            fileData2Match.Nombre = Path.GetFileName(openFile.FileName);
            fileData2Match.IO.setFileIn(openFile.FileName);
            fileData2Match.matchFilePath = openFile.FileName;
            fileData2Match.processAsFile = true;
            fileData2Match.change_status(FileData2.status.nStale);
            fileData2Match.parent_grid = dataGridViewFile;
            fileData2Match.strict = true;
            // Signatures added earlier are retargeted to the new file, so changing the file does
            // not leave them pointing at the old path.
            foreach (FileData filesigned in signs2Match) {
                filesigned.matchFilePath = fileData2Match.IO.nameComplete;
            }
            setupGridFile();
            refreshParentFiles();
            activarBotones();
        }

        /// <summary>
        /// Operacion de añadir un nuevo fichero de firmas a la lista de ficheros
        /// </summary>
        private void button1_Click(object sender, EventArgs e) {
            OpenFileDialog openFile = new OpenFileDialog();
            // Unlike the file dialog, this one is filtered to signature extensions and allows
            // several files at once.
            String filter = Lang.getString("Signature files") + "|" + SpecialExtensions.signFilterExtensionsWOPDF;
            openFile.Filter = filter;
            openFile.Multiselect = true;
            openFile.InitialDirectory = parent.getDefaultFilePath();
            if (openFile.ShowDialog() != DialogResult.OK) { return; }
            String filePath;
            try {
                filePath = openFile.FileName;
            } catch (Exception) {
                return;
            }
            parent.setDefaultFilePath(filePath);
            foreach (String newSign in openFile.FileNames) {
                // Files for which FileData.Exists returns true are skipped silently. Otherwise the
                // list is searched by bare file name. A hit asks the user whether to replace that
                // entry: No skips the file, Yes removes the old one before adding.
                if (FileData.Exists(signs2Match, newSign) == false) {
                    int i = FileData.positionOfFile(signs2Match, Path.GetFileName(newSign));
                    if (i != -1) {
                        DialogResult result = MessageBox.Show(Lang.getString("There is another file with the same name") + "(\""
                            + Path.GetFileName(newSign) + "\").\n" +
                            Lang.getString("Do you really want to sign new selected file?"),
                            Lang.getString("Warning: Name conflict"), MessageBoxButtons.YesNo);
                        if (result != DialogResult.Yes) {
                            continue;
                        }
                        else {
                            signs2Match.RemoveAt(i);
                        }
                    }
                    FileData fileData = new FileData();
                    fileData.Nombre = Path.GetFileName(newSign);
                    fileData.IO.setFileIn(newSign);
                    // Safe to read only because selSignature is enabled just when fileData2Match
                    // is set.
                    fileData.matchFilePath = fileData2Match.IO.nameComplete;
                    fileData.change_status(FileData2.status.nStale);
                    fileData.parent_grid = dataGridViewSignatures;
                    fileData.strict = true;
                    signs2Match.Add(fileData);
                }
            }
            // The grid is rebuilt once after the loop rather than once per file.
            setupGridSignatures();
            refreshParentFiles();
            activarBotones();
        }

        private void setupGridFile() {
            // Clearing first means a null file leaves the grid empty instead of showing a stale
            // row.
            filebindingSource.Clear(); // Clear the BindingSource.
            if (fileData2Match != null) {
                filebindingSource.Add(fileData2Match);
            }
            dataGridViewFile.Refresh();
        }

        private void setupGridSignatures() {
            setupGridSignatures(signs2Match);
        }

        private void setupGridSignatures(List<FileData> scol) {

            signatureBindingSource.Clear(); // Clear the BindingSource.
            // An empty or null list leaves the grid with no rows after the Clear.
            if (scol != null && scol.Count > 0) {
                foreach (FileData sign in scol) {
                    signatureBindingSource.Add(sign);
                }
            }
            dataGridViewSignatures.Refresh();
        }

        private void refreshParentFiles() {
            // The shared list is rebuilt from scratch, with the file to verify always at index 0
            // and the signatures after it in list order.
            parent.files.Clear();
            parent.files.Add(fileData2Match);
            foreach (FileData signed in signs2Match) {
                parent.files.Add(signed);
            }
        }

        /// <summary>
        /// All removal buttons and the parent's start button depend only on whether a file to
        /// verify is picked, not on how many signatures there are.
        /// </summary>
        private void activarBotones() {
            if (fileData2Match != null) {
                selSignature.Enabled = true;
                quitarBut.Enabled = true;
                clearAll.Enabled = true;
                parent.iniOper.Enabled = true;
            }
            else {
                selSignature.Enabled = false;
                quitarBut.Enabled = false;
                clearAll.Enabled = false;
                parent.iniOper.Enabled = false;
            }
        }

        /// <summary>
        /// Elimina las firmas seleccionadas en la tabla. No elimina el fichero a contrastar.
        /// </summary>
        private void quitarBut_Click(object sender, EventArgs e) {
            try {
                // Walks backwards so that RemoveAt does not shift the indices of rows not yet
                // checked. Row i is taken to be signs2Match[i]. Any exception, such as a row count
                // that differs from the list, is written to the log, and the grid is rebuilt
                // anyway.
                for (int i = signs2Match.Count - 1; i >= 0; i--) {
                    if (dataGridViewSignatures.Rows[i].Selected) {
                        signs2Match.RemoveAt(i);
                    }
                }
            } catch (Exception ex) {
                LogReg.Log(ex.Message);
            }
            setupGridSignatures();
            refreshParentFiles();
            activarBotones();
        }

        /// <summary>
        /// Elimina todas las firmas excepto el fichero a contrastar.
        /// </summary>
        private void clearAll_Click(object sender, EventArgs e) {
            // Only the signatures are cleared. The file to verify stays, so the buttons stay
            // enabled.
            signs2Match.Clear();
            setupGridSignatures();
            refreshParentFiles();
            activarBotones();
        }

        /// <summary>
        /// Resets both lists and grids. It does not rebuild parent.files, so callers that need it
        /// cleared must do that themselves.
        /// </summary>
        public void clearFilesAndSigns() {
            signs2Match.Clear();
            fileData2Match = null;
            setupGridFile();
            setupGridSignatures();
            activarBotones();
        }

        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Column generation is off, so each grid shows just a name column bound to Nombre and an
        /// image column bound to Resultado. The header texts these resources apply are what the
        /// constructor's dictionaries match against.
        /// </summary>
        private void InitializeComponent() {
            components = new Container();
            DataGridViewCellStyle signaturesHeaderStyle = new DataGridViewCellStyle();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ModoSimple));
            DataGridViewCellStyle signaturesCellStyle = new DataGridViewCellStyle();
            DataGridViewCellStyle fileHeaderStyle = new DataGridViewCellStyle();
            panelModo = new Panel();
            dataGridViewSignatures = new DataGridView();
            dataGridViewTextBoxColumn2 = new DataGridViewTextBoxColumn();
            Column1 = new DataGridViewImageColumn();
            signatureBindingSource = new BindingSource(components);
            dataGridViewFile = new DataGridView();
            dataGridViewTextBoxColumn1 = new DataGridViewTextBoxColumn();
            Resultado = new DataGridViewImageColumn();
            filebindingSource = new BindingSource(components);
            selSignature = new Button();
            selFile = new Button();
            quitarBut = new Button();
            clearAll = new Button();
            panelModo.SuspendLayout();
            ((ISupportInitialize)dataGridViewSignatures).BeginInit();
            ((ISupportInitialize)signatureBindingSource).BeginInit();
            ((ISupportInitialize)dataGridViewFile).BeginInit();
            ((ISupportInitialize)filebindingSource).BeginInit();
            SuspendLayout();
            // panelModo
            panelModo.Controls.Add(dataGridViewSignatures);
            panelModo.Controls.Add(dataGridViewFile);
            panelModo.Controls.Add(selSignature);
            panelModo.Controls.Add(selFile);
            panelModo.Controls.Add(quitarBut);
            panelModo.Controls.Add(clearAll);
            resources.ApplyResources(panelModo, "panelModo");
            panelModo.Name = "panelModo";
            // dataGridViewSignatures
            dataGridViewSignatures.AllowUserToAddRows = false;
            dataGridViewSignatures.AllowUserToDeleteRows = false;
            dataGridViewSignatures.AllowUserToResizeColumns = false;
            dataGridViewSignatures.AllowUserToResizeRows = false;
            dataGridViewSignatures.AutoGenerateColumns = false;
            dataGridViewSignatures.BackgroundColor = SystemColors.Window;
            signaturesHeaderStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            signaturesHeaderStyle.BackColor = Color.FromArgb(240, 240, 240);
            signaturesHeaderStyle.Font = new Font("Microsoft Sans Serif", 10.5f, FontStyle.Regular, GraphicsUnit.Pixel);
            signaturesHeaderStyle.ForeColor = SystemColors.WindowText;
            signaturesHeaderStyle.SelectionBackColor = SystemColors.Highlight;
            signaturesHeaderStyle.SelectionForeColor = SystemColors.HighlightText;
            signaturesHeaderStyle.WrapMode = DataGridViewTriState.True;
            dataGridViewSignatures.ColumnHeadersDefaultCellStyle = signaturesHeaderStyle;
            resources.ApplyResources(dataGridViewSignatures, "dataGridViewSignatures");
            dataGridViewSignatures.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            dataGridViewSignatures.Columns.AddRange(new DataGridViewColumn[] { dataGridViewTextBoxColumn2, Column1 });
            dataGridViewSignatures.DataSource = signatureBindingSource;
            signaturesCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            signaturesCellStyle.BackColor = SystemColors.Window;
            signaturesCellStyle.Font = new Font("Microsoft Sans Serif", 10.5f, FontStyle.Regular, GraphicsUnit.Pixel);
            signaturesCellStyle.ForeColor = SystemColors.ControlText;
            signaturesCellStyle.SelectionBackColor = Color.FromArgb(210, 210, 210);
            signaturesCellStyle.SelectionForeColor = SystemColors.ControlText;
            signaturesCellStyle.WrapMode = DataGridViewTriState.False;
            dataGridViewSignatures.DefaultCellStyle = signaturesCellStyle;
            dataGridViewSignatures.MultiSelect = false;
            dataGridViewSignatures.Name = "dataGridViewSignatures";
            dataGridViewSignatures.ReadOnly = true;
            dataGridViewSignatures.RowHeadersVisible = false;
            dataGridViewSignatures.RowTemplate.Height = 21;
            dataGridViewSignatures.RowTemplate.Resizable = DataGridViewTriState.False;
            dataGridViewSignatures.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            // dataGridViewTextBoxColumn2
            dataGridViewTextBoxColumn2.DataPropertyName = "Nombre";
            resources.ApplyResources(dataGridViewTextBoxColumn2, "dataGridViewTextBoxColumn2");
            dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
            dataGridViewTextBoxColumn2.ReadOnly = true;
            // Column1
            Column1.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            Column1.DataPropertyName = "Resultado";
            resources.ApplyResources(Column1, "Column1");
            Column1.Name = "Column1";
            Column1.ReadOnly = true;
            // signatureBindingSource
            signatureBindingSource.DataSource = typeof(FileData);
            // dataGridViewFile
            dataGridViewFile.AllowUserToAddRows = false;
            dataGridViewFile.AllowUserToDeleteRows = false;
            dataGridViewFile.AllowUserToResizeColumns = false;
            dataGridViewFile.AllowUserToResizeRows = false;
            dataGridViewFile.AutoGenerateColumns = false;
            dataGridViewFile.BackgroundColor = SystemColors.Window;
            fileHeaderStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            fileHeaderStyle.BackColor = Color.FromArgb(240, 240, 240);
            fileHeaderStyle.Font = new Font("Microsoft Sans Serif", 10.5f, FontStyle.Regular, GraphicsUnit.Pixel);
            fileHeaderStyle.ForeColor = SystemColors.WindowText;
            fileHeaderStyle.SelectionBackColor = SystemColors.Highlight;
            fileHeaderStyle.SelectionForeColor = SystemColors.HighlightText;
            fileHeaderStyle.WrapMode = DataGridViewTriState.True;
            dataGridViewFile.ColumnHeadersDefaultCellStyle = fileHeaderStyle;
            resources.ApplyResources(dataGridViewFile, "dataGridViewFile");
            dataGridViewFile.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            dataGridViewFile.Columns.AddRange(new DataGridViewColumn[] { dataGridViewTextBoxColumn1, Resultado });
            dataGridViewFile.DataSource = filebindingSource;
            dataGridViewFile.GridColor = SystemColors.Control;
            dataGridViewFile.MultiSelect = false;
            dataGridViewFile.Name = "dataGridViewFile";
            dataGridViewFile.ReadOnly = true;
            dataGridViewFile.RowHeadersVisible = false;
            dataGridViewFile.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            // dataGridViewTextBoxColumn1
            dataGridViewTextBoxColumn1.DataPropertyName = "Nombre";
            resources.ApplyResources(dataGridViewTextBoxColumn1, "dataGridViewTextBoxColumn1");
            dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            dataGridViewTextBoxColumn1.ReadOnly = true;
            // Resultado
            Resultado.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            Resultado.DataPropertyName = "Resultado";
            resources.ApplyResources(Resultado, "Resultado");
            Resultado.Name = "Resultado";
            Resultado.ReadOnly = true;
            // filebindingSource
            filebindingSource.DataSource = typeof(FileData);
            // selSignature
            selSignature.Cursor = Cursors.Hand;
            resources.ApplyResources(selSignature, "selSignature");
            selSignature.Image = Properties.Resources.anadir_files;
            selSignature.Name = "selSignature";
            selSignature.UseVisualStyleBackColor = true;
            selSignature.Click += new EventHandler(button1_Click);
            // selFile
            selFile.Cursor = Cursors.Hand;
            resources.ApplyResources(selFile, "selFile");
            selFile.Image = Properties.Resources.anadir_files;
            selFile.Name = "selFile";
            selFile.UseVisualStyleBackColor = true;
            selFile.Click += new EventHandler(selSignandFile_Click);
            // quitarBut
            quitarBut.Cursor = Cursors.Hand;
            resources.ApplyResources(quitarBut, "quitarBut");
            quitarBut.Image = Properties.Resources.eliminar_item;
            quitarBut.Name = "quitarBut";
            quitarBut.UseVisualStyleBackColor = true;
            quitarBut.Click += new EventHandler(quitarBut_Click);
            // clearAll
            clearAll.Cursor = Cursors.Hand;
            resources.ApplyResources(clearAll, "clearAll");
            clearAll.Image = Properties.Resources.borrar_tabla;
            clearAll.Name = "clearAll";
            clearAll.UseVisualStyleBackColor = true;
            clearAll.Click += new EventHandler(clearAll_Click);
            // ModoSimple
            AutoScaleMode = AutoScaleMode.None;
            BackColor = Color.FromArgb(240, 240, 240);
            Controls.Add(panelModo);
            resources.ApplyResources(this, "$this");
            Name = "ModoSimple";
            panelModo.ResumeLayout(false);
            ((ISupportInitialize)dataGridViewSignatures).EndInit();
            ((ISupportInitialize)signatureBindingSource).EndInit();
            ((ISupportInitialize)dataGridViewFile).EndInit();
            ((ISupportInitialize)filebindingSource).EndInit();
            ResumeLayout(false);
        }
    }
}
