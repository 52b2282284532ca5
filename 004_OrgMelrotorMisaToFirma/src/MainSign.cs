/*
 * Builds the signing panel and runs signing batches. Chosen files become FileData entries in an
 * ArrayList bound to the grid. Sign or Time-stamp goes through start, which checks the list and
 * the folder, asks for confirmation, gets a certificate when signing, and copies the settings into
 * shared static state through prepare. It then hands doWork and endWork to a MyBackgroundWorker.
 * doWork calls signFile for each file, which picks a signer, runs the files through it, sets the
 * row's state and writes a LogSign entry. endWork re-enables the buttons and reports whether every
 * file succeeded.
 */
using System;
using System.Collections;
using System.IO;
using System.Windows.Forms;
using Org.Melrotor.MisaTo.Firma.Properties;

[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Security.Tests")]

namespace Org.Melrotor.MisaTo.Firma
{
    /// <summary>
    /// The signing panel and its menu: the list of files, the output folder, and the Sign and
    /// Time-stamp actions that run the signers of SignManager.cs on a MyBackgroundWorker.
    /// </summary>
    class MainSign : PluginBase.FormPlugin
    {
        public Panel panelWork = new Panel();
        public MenuStrip menuStrip1 = new MenuStrip();
        private DataGridViewWithBars grid = new DataGridViewWithBars();
        private TextBox textOut = new TextBox();
        private Button butSign, butTS;
        private ArrayList files = new ArrayList();
        internal ManageCert cert;
        private FileDataIO.SignType? forcedType;
        private bool allOK;

        private static string str(string key) { return Principal.resmgr.GetString(key); }

        public MainSign()
        {
            grid.Dock = DockStyle.Fill;
            grid.ReadOnly = true;
            grid.AllowUserToAddRows = false;
            grid.RowHeadersVisible = false;
            grid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            grid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            grid.AutoGenerateColumns = false;
            foreach (string c in new string[] { "Nombre", "Estado", "Resultado" })
            {
                // Resultado is an image column and the other two are text columns.
                // DataPropertyName binds each column to the FileData property of that name, such
                // as Nombre.
                DataGridViewColumn col = c == "Resultado" ? (DataGridViewColumn)new DataGridViewImageColumn() : new DataGridViewTextBoxColumn();
                col.DataPropertyName = c;
                // Header keys are "col" plus the column name, for example "colEstado".
                col.HeaderText = str("col" + c);
                grid.Columns.Add(col);
            }
            FlowLayoutPanel top = new FlowLayoutPanel(), bottom = new FlowLayoutPanel();
            top.Dock = DockStyle.Top; top.Height = 34;
            bottom.Dock = DockStyle.Bottom; bottom.Height = 34;
            top.Controls.Add(button(str("selFiles"), addFiles_Click));
            top.Controls.Add(button(str("removeFiles"), removeFiles_Click));
            Label l = new Label();
            l.Text = str("outputFolder"); l.AutoSize = true; l.Margin = new Padding(3, 8, 3, 0);
            bottom.Controls.Add(l);
            textOut.Width = 260; textOut.ReadOnly = true;
            // An empty outputFolder setting falls back to FileDataIO.outputFolder.
            textOut.Text = Utils.isEmpty(Settings.Default.outputFolder) ? FileDataIO.outputFolder : Settings.Default.outputFolder;
            bottom.Controls.Add(textOut);
            bottom.Controls.Add(button("...", chooseFolder_Click));
            bottom.Controls.Add(butSign = button(str("signFiles"), sign_Click));
            bottom.Controls.Add(butTS = button(str("advSello"), timeStamp_Click));
            panelWork.Dock = DockStyle.Fill;
            panelWork.Controls.Add(grid);
            // The Fill grid is added before the top and bottom bars. WinForms docks from the
            // last-added control backwards, so the grid takes only the space the bars leave.
            panelWork.Controls.Add(top);
            panelWork.Controls.Add(bottom);
            Controls.Add(panelWork);
            menuStrip1.Items.Add(str("menuOptions"), null, options_Click);
            menuStrip1.Items.Add(str("menuLicense"), null, delegate { new License().ShowDialog(); });
            menuStrip1.Items.Add(str("menuUpdates"), null, updates_Click);
            // Added after panelWork for the same docking reason, so the menu sits above the work
            // area.
            Controls.Add(menuStrip1);
            Size = new System.Drawing.Size(700, 450);
        }

        private Button button(string text, EventHandler h)
        {
            Button b = new Button();
            b.Text = text; b.AutoSize = true; b.Click += h;
            return b;
        }

        private void refreshGrid()
        {
            // Clearing DataSource first makes the grid rebind to the same ArrayList. The list
            // raises no change events, so without this, added or removed rows would not appear.
            grid.DataSource = null;
            grid.DataSource = files;
        }

        internal void addFile(string path)
        {
            // When FileData.Exists finds path in files, the call returns without adding a row.
            if (FileData.Exists(files, path)) return;
            FileData fd = new FileData();
            fd.IO = new FileDataIO(path);
            fd.Nombre = fd.IO.name;
            fd.parent_grid = grid;
            fd.change_status(FileData.status.START);
            files.Add(fd);
            refreshGrid();
        }

        private void addFiles_Click(object sender, EventArgs e)
        {
            OpenFileDialog ofd = new OpenFileDialog();
            ofd.Multiselect = true;
            ofd.Title = str("selFilesTittle");
            ofd.Filter = str("filterFiles");
            if (ofd.ShowDialog(this) != DialogResult.OK) return;
            foreach (string f in ofd.FileNames) addFile(f);
        }

        private void removeFiles_Click(object sender, EventArgs e)
        {
            // Removes each selected row's bound FileData from the list, then rebinds once after
            // the loop.
            foreach (DataGridViewRow r in grid.SelectedRows) files.Remove(r.DataBoundItem);
            refreshGrid();
        }

        private void chooseFolder_Click(object sender, EventArgs e)
        {
            FolderBrowserDialog fbd = new FolderBrowserDialog();
            fbd.Description = str("adselDir");
            fbd.SelectedPath = textOut.Text;
            if (fbd.ShowDialog(this) == DialogResult.OK) textOut.Text = fbd.SelectedPath;
        }

        private void options_Click(object sender, EventArgs e)
        {
            Configurator c = new Configurator();
            if (c.ShowDialog(this) != DialogResult.OK) return;
            // A new certificate replaces cert only when the configurator reports a completed valid
            // selection; otherwise the earlier one stays.
            if (c.hasCompletedValidCertificateSelection) cert = c.getManageCert();
            // The text box changes only when the setting is non-empty, so clearing it in the
            // options keeps the current folder.
            if (!Utils.isEmpty(Settings.Default.outputFolder)) textOut.Text = Settings.Default.outputFolder;
        }

        private void updates_Click(object sender, EventArgs e)
        {
            UPDManager.Actualiz a = UPDManager.Actualiz.NO;
            // An error while checking is logged and leaves a as NO, so the user then sees the
            // no-updates message.
            try { a = new UPDManager().checkUpdates(); }
            catch (Exception ex) { PluginBase.PluginConnect.Log(ex); }
            if (a == UPDManager.Actualiz.YES) new UpdaterAdviser().ShowDialog(this);
            else MessageBox.Show(this, str("thereNotUpdate"), str("thereNotUpdateTittle"));
        }

        /// <summary>
        /// The certificate to sign with: the one chosen before, the one remembered in the
        /// settings, or one the user chooses now; with activeChecks it is checked online and the
        /// user sees its warnings (checkCert).
        /// </summary>
        internal ManageCert getCert()
        {
            bool online = Settings.Default.activeChecks;
            StoreManager sm = new StoreManager();
            // Without a cached certificate, preLoadCert is asked for one. When online, a cached
            // certificate only has its chain's revocation refreshed.
            if (cert == null) cert = Principal.helper.preLoadCert(this, true, online);
            else if (online) cert.GetRevocation4Chain(true);
            if (cert == null)
            {
                StoreManager.SelResult r = Principal.helper.SelCertificate(sm, online, this);
                if (r != StoreManager.SelResult.OK)
                {
                    // NoCertSel counts as a silent cancel. Any other non-OK result is shown with
                    // the text keyed by its enum name.
                    if (r != StoreManager.SelResult.NoCertSel) MessageBox.Show(this, str(r.ToString()), str("adselCert"));
                    return null;
                }
                cert = sm.certChain;
            }
            // checkCert works on sm.certChain, so it is set even when cert came from the cache.
            sm.certChain = cert;
            // critical always includes an invalid signature and adds revoked, expired and
            // wrong-purpose as the settings ask. For example, with only cancExpCert set it is
            // NOT_SIGNATURE_VALID | CERT_EXPIRED.
            ManageCert._ChainFlagsEnum critical = ManageCert._ChainFlagsEnum.NOT_SIGNATURE_VALID;
            if (Settings.Default.cancRevCert) critical |= ManageCert._ChainFlagsEnum.CERT_REVOKED;
            if (Settings.Default.cancExpCert) critical |= ManageCert._ChainFlagsEnum.CERT_EXPIRED;
            if (Settings.Default.useOnlyDSPurpose) critical |= ManageCert._ChainFlagsEnum.CERT_PURPOSE_INVALID;
            // Offline, no check runs. Online, every flag other than the critical ones and
            // CERT_SELF_SIGNED is passed as the warning set. A false result clears the cache, so
            // the next call starts again.
            if (online && !sm.checkCert(critical, ManageCert._ChainFlagsEnum.ALL & ~critical & ~ManageCert._ChainFlagsEnum.CERT_SELF_SIGNED, this))
                return cert = null;
            return cert;
        }

        /// <summary>
        /// Called by the host when it first shows the panel: with checkOnStart, the remembered
        /// certificate is checked now as before signing, and its warnings shown.
        /// </summary>
        public override void startAfterShow()
        {
            // Runs only when a serial number is remembered; the certificate it finds stays in cert
            // for the first Sign.
            if (Settings.Default.checkOnStart && !Utils.isEmpty(Settings.Default.nSerie)) getCert();
        }

        private void sign_Click(object sender, EventArgs e) { start(null); }

        private void timeStamp_Click(object sender, EventArgs e) { start(FileDataIO.SignType.TST); }

        private void start(FileDataIO.SignType? type)
        {
            if (files.Count == 0) { MessageBox.Show(this, str("selFiles"), str("selFilesTittle")); return; }
            // In SIMPLE mode the output folder may not be any of the files' own folders.
            if (FileDataIO.modeExpression == FileDataIO.modeExpressionValues.SIMPLE && FileData.getAllDirs(files).Contains(textOut.Text))
            {
                MessageBox.Show(this, str("sameDir"), str("adv"));
                return;
            }
            if (MessageBox.Show(this, str("confirmSign"), str("adFirm"), MessageBoxButtons.YesNo) != DialogResult.Yes) return;
            // Time-stamping needs no certificate, so getCert runs only for Sign (type null). A
            // null result cancels the batch.
            if (type == null && getCert() == null) return;
            prepare(textOut.Text);
            forcedType = type;
            allOK = true;
            // forcedType and allOK are read by the worker. The buttons stay disabled until
            // endWork, so a second batch cannot start over this shared state.
            butSign.Enabled = butTS.Enabled = false;
            MyBackgroundWorker bw = new MyBackgroundWorker(doWork, endWork);
            bw.RunWorkerAsync(null);
        }

        /// <summary>Copies the settings to the names the signers read.</summary>
        internal void prepare(string outputFolder)
        {
            // Writes static state on FileDataIO, PDFConfig and Principal that signFile and the
            // signers read, so it must run before any file is signed.
            FileDataIO.setOutputFolder(outputFolder);
            PDFConfig pc = Principal.helper.pdfconf;
            pc.reason = Settings.Default.motivPDF;
            pc.location = Settings.Default.locatPDF;
            pc.pass4PDF = Settings.Default.passPDF;
            pc.onlyImage = Settings.Default.onlyImage4PDF;
            Principal.manageCert = cert;
            // With no certificate, as when time-stamping, SubjectSign and NameSign keep whatever
            // values they already had.
            if (cert != null)
            {
                FileDataIO.SubjectSign = cert.GetCertificateBC().SubjectDN.ToString();
                FileDataIO.NameSign = CryptoUtils.getSimpleName(FileDataIO.SubjectSign);
            }
            FileDataIO.initializeTrans();
        }

        private void doWork(MyBackgroundWorker bw)
        {
            foreach (FileData fd in files)
            {
                fd.backwork = bw;
                // A set forcedType wins. Otherwise a name ending in .pdf, in any case, becomes PDF
                // when nativPDF is on, and anything else PKCS7. For example, "Report.PDF" with
                // nativPDF off is signed as PKCS7.
                FileDataIO.SignType type = forcedType ?? (fd.IO.name.ToLower().EndsWith(".pdf") && Settings.Default.nativPDF ? FileDataIO.SignType.PDF : FileDataIO.SignType.PKCS7);
                // A failure marks the batch as failed, but the loop goes on with the next file.
                if (signFile(fd, type, bw) != SignManager.Result.OK) allOK = false;
            }
        }

        private void endWork(MyBackgroundWorker bw)
        {
            butSign.Enabled = butTS.Enabled = true;
            // Repaints the rows with the states set during the run.
            grid.Refresh();
            MessageBox.Show(this, str(allOK ? "OKSignature" : "FailSignature"), str("adFirm"));
        }

        /// <summary>
        /// Signs (or time-stamps) one file into the output folder, shows its state and writes the
        /// signature log line. An output already there is overwritten only when the user says so;
        /// a detached signature or time-stamp gets the document copied beside it under its name.
        /// </summary>
        internal SignManager.ResultDetailed signFile(FileData fd, FileDataIO.SignType type, MyBackgroundWorker bw)
        {
            fd.change_status(FileData.status.PROCESSING);
            FileDataIO.initializeSign();
            fd.IO.type = type;
            // copy holds only for non-PDF output (PKCS7 or TST) when copyOriginalFile is set.
            // existingOutput receives it and returns a path already present, or null.
            bool copy = type != FileDataIO.SignType.PDF && FileDataIO.copyOriginalFile;
            string exists = fd.IO.existingOutput(copy);
            if (exists != null)
            {
                // With bw null, askOverwrite is called directly. Otherwise it goes through
                // bw.NotifyLock, and overwrite is read only after that call returns.
                if (bw == null) askOverwrite(null, exists);
                else bw.NotifyLock(askOverwrite, exists);
                if (overwrite != DialogResult.Yes)
                {
                    fd.change_status(FileData.status.ERROR, str("nameExists") + " " + Path.GetFileName(exists));
                    return new SignManager.ResultDetailed(SignManager.Result.FAIL, str("nameExists"));
                }
            }
            // PDF gets PDFManager, PKCS7 gets CMSManager, and any other type (TST) gets
            // TSTManager.
            SignManager sm = type == FileDataIO.SignType.PDF ? new PDFManager() : type == FileDataIO.SignType.PKCS7 ? (SignManager)new CMSManager() : new TSTManager();
            if (sm is PDFManager) ((PDFManager)sm).pdfconfig = Principal.helper.pdfconf;
            sm.nameOrig = fd.IO.name;
            sm.bw = bw;
            sm.config = new CryptoConfig();
            sm.config.manageCert = Principal.manageCert;
            // The options are read again from the settings for every file.
            sm.appconfig = AppConfig.fromSettings();
            SignManager.ResultDetailed r;
            try
            {
                // An exception while opening a file or signing is logged and turned into a FAIL
                // result carrying its message, so the batch continues.
                sm.dataOrig = fd.IO.openSourceFile();
                sm.dataDest = fd.IO.openSignedFile();
                if (copy) sm.dataCopy = fd.IO.openCopyFile();
                fd.change_status(FileData.status.SIGNING);
                r = sm.firmar();
                // The source is copied only after a successful signature.
                if (r == SignManager.Result.OK) fd.IO.copySource();
            }
            catch (Exception e)
            {
                PluginBase.PluginConnect.Log(e);
                r = new SignManager.ResultDetailed(SignManager.Result.FAIL, e.Message);
            }
            // Files are closed in both outcomes, and abortFiles follows the close only on failure.
            fd.IO.closeAllFiles();
            if (r == SignManager.Result.OK) fd.change_status(FileData.status.FINISHED);
            else
            {
                fd.IO.abortFiles();
                fd.change_status(FileData.status.ERROR, r.info);
            }
            LogSign.nfile = fd.IO.fileIn;
            LogSign.idOperacion = FileDataIO.id;
            LogSign.fechaHora = FileDataIO.datetime;
            LogSign.tipoFile = FileDataIO.getSignType(type);
            LogSign.resultOperacion = r == SignManager.Result.OK ? "OK" : "FAIL " + r.info;
            // Time-stamps and runs without a certificate log no signer name or hash. Otherwise the
            // hash is the hex of digest with "SHA1" over the encoded certificate.
            if (type != FileDataIO.SignType.TST && Principal.manageCert != null)
            {
                LogSign.cn = FileDataIO.NameSign;
                LogSign.hashCert = Utils.ToHex(new digest(Principal.manageCert.GetCertificateBC().GetEncoded(), "SHA1").hash);
            }
            LogSign.Log();
            // Clear resets the static LogSign fields, so one file's values do not carry over to
            // the next line.
            LogSign.Clear();
            return r;
        }

        /// <summary>
        /// Shared between askOverwrite and signFile; it holds the latest answer.
        /// </summary>
        private DialogResult overwrite;

        /// <summary>Asks whether the existing output path may be overwritten (answer in overwrite).</summary>
        private void askOverwrite(MyBackgroundWorker bw, object path)
        {
            // The message shows the warning, the path and the question on separate lines.
            overwrite = MessageBox.Show(this, str("nameExists") + "\n" + path + "\n" + str("nameContinue"), str("nameAdvise"), MessageBoxButtons.YesNo);
        }
    }
}
