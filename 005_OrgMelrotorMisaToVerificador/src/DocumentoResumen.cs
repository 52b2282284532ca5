/*
 * Shows, inside a fixed-size user control, the verification summary of one file: its name and
 * folder, a colored list of the signatures and timestamps found for it, and the trust, revocation,
 * integrity, match and time results of the signer chosen in that list. The constructor looks the
 * file up in the verification result and the file maps. FillInformationVR then adds one list row
 * per signed entry and keeps the list, its two color collections, nombre_signer, signer_datos and
 * listaFirmantes in step. Choosing a row, directly or with the arrow images, runs
 * showResumenFirmante, which sets elfirmanteActual. The view-file, certificate and report actions
 * all work on that current signer.
 */
namespace Org.Melrotor.MisaTo.Verificador
{
    using Org.BouncyCastle.Asn1;
    using Org.BouncyCastle.Security;
    using Org.BouncyCastle.X509;
    using Org.Melrotor.MisaTo.API_verificacion;
    using Org.Melrotor.MisaTo.API_verificacion.CAdES;
    using Org.Melrotor.MisaTo.API_verificacion.Common;
    using Org.Melrotor.MisaTo.API_verificacion.Interfaces;
    using Org.Melrotor.MisaTo.NortaRio;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.IO;
    using System.Security.Cryptography.X509Certificates;
    using System.Windows.Forms;

    public class DocumentoResumen : UserControl
    {
        private IContainer components;
        private Panel panel1;
        private Label labelTipoInfo;
        private PictureBox pictureBox1;
        private Panel panelOtherUp;
        private Label labelName;
        private Button accessFileBut;
        private Label labelDirectoryTit;
        private Label labelNameTit;
        private Label labelDirectory;
        private ColorListBox listAsociados;
        private Label labelInfTit;
        private Panel panel6;
        private Label label9;
        private Panel panelCAname;
        private Panel panel7;
        private Label label10;
        private Panel panelSignerName;
        private Panel panelTime;
        private Label labelTime;
        private Panel panelConfianza;
        private Label label4;
        private Label labelConfianza;
        private Panel panelIntegridad;
        private Label label6;
        private Label labelIntegridad;
        private Panel panelRevocacion;
        private Label label5;
        private Label labelRevocacion;
        private Button moreInfoBut;
        private Panel panelExtendedLegend;
        private Panel panelSelectionLegend;
        private Label labelExtended;
        private Label labelSelection;
        private Panel panelLegend;
        private Panel panelAssociatedLegend;
        private Panel panelEmbeddedLegend;
        private Label labelExplicit;
        private Label labelEmbedded;
        private PictureBox pictureBoxStatus;
        private Label labelNameSigner;
        private Label labelNameCA;
        private PictureBox pictureBoxCertis;
        private Label labelSignerCount;
        private Label tituloSigners;
        private PictureBox pictureBoxLeft;
        private PictureBox pictureBoxRight;
        private Panel panelMatch;
        private Label label14;
        private Label labelMatch;
        private Panel panel8;
        private Label label16;
        private Label labelTimeTit;
        private PictureBox reportPDF_img;
        /// <summary>
        /// The signer whose summary is on screen. It is set only by showResumenFirmante and stays
        /// null until a row that maps to a signer is selected.
        /// </summary>
        private ICmsSigner elfirmanteActual = null;
        /// <summary>The full texts of the selected signer's cut labels.</summary>
        private ToolTip tTip = new ToolTip();
        private FileData ref_fdata = null;
        private FileData2 ref_fdata2 = null;
        private GlobalFile2Sign gs = null;
        public delegate bool IsFDataOnList(FileData fd);
        private IsFDataOnList isFDSelected = null;
        private VerificationResult.mode modo;
        private String NombreFichero;
        private String DirectorioFichero;
        private int signerPosition;
        private VerificationResult vr;
        private VerificationResultFile vrf;
        private Dictionary<string, FileData> filesDic;
        private CreadorInformes informesManager;
        /// <summary>
        /// Maps each row's unique text to its signer. A row with no key, such as the "not found"
        /// message row, therefore has no signer behind it.
        /// </summary>
        private Dictionary<string, ICmsSigner> nombre_signer = new Dictionary<string, ICmsSigner>();
        /// <summary>
        /// Holds the verification data of each signer. Add throws if the same signer object arrives
        /// twice, so each ICmsSigner must appear once per file.
        /// </summary>
        internal Dictionary<ICmsSigner, DatosVerificacion> signer_datos = new Dictionary<ICmsSigner, DatosVerificacion>();
        /// <summary>
        /// The full path opened by the view-file button. It is taken from
        /// ref_fdata.IO.nameComplete, not from ref_fdata2.filePath, which feeds the labels.
        /// </summary>
        private string rutaFile = "";
        /// <summary>
        /// Holds the signers in the same order as the list rows. lanzarInformeDetallado indexes it
        /// with signerPosition, so it must grow together with listAsociados.Items.
        /// </summary>
        internal List<ICmsSigner> listaFirmantes = new List<ICmsSigner>();

        /// <summary>
        /// Says where a signature came from. Each value maps to a pair of row colors and to one
        /// legend swatch.
        /// </summary>
        private enum signatureOrigin
        {
            LISTADO, EXTENDED, INCRUSTADO, ASOCIADO
        };

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Gives the color of a list row while it is selected. Any value outside the four cases
        /// falls back to the LISTADO color.
        /// </summary>
        private static Color getBackColor(signatureOrigin origen)
        {
            switch (origen)
            {
                case signatureOrigin.LISTADO: return Color.FromArgb(0, 0x43, 0xff);
                case signatureOrigin.EXTENDED: return Color.FromArgb(0x76, 0x43, 1);
                case signatureOrigin.INCRUSTADO: return Color.FromArgb(0, 0xb2, 0xa9);
                case signatureOrigin.ASOCIADO: return Color.FromArgb(0x92, 0, 0xa5);
            }
            return Color.FromArgb(0, 0x43, 0xff);
        }

        /// <summary>
        /// Gives the color of a list row while it is not selected, and also the legend swatch
        /// color. LISTADO and INCRUSTADO use the same color as getBackColor, while EXTENDED and
        /// ASOCIADO differ between the two.
        /// </summary>
        private static Color getForeColor(signatureOrigin origen)
        {
            switch (origen)
            {
                case signatureOrigin.LISTADO: return Color.FromArgb(0, 0x43, 0xff);
                case signatureOrigin.EXTENDED: return Color.FromArgb(0xa3, 0x5d, 1);
                case signatureOrigin.INCRUSTADO: return Color.FromArgb(0, 0xb2, 0xa9);
                case signatureOrigin.ASOCIADO: return Color.FromArgb(0xbf, 0, 0xd8);
            }
            return Color.FromArgb(0, 0x43, 0xff);
        }

        /// <summary>
        /// Tests membership only by fd.IO.fileIn as the key, so a file stored under another path
        /// string counts as absent.
        /// </summary>
        private bool IsFileInDic(FileData fd, Dictionary<string, FileData> filesDic)
        {
            if (filesDic.ContainsKey(fd.IO.fileIn))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Builds the fixed layout: a header strip with the signer counter and arrows, name and
        /// folder rows, the legend and the colored list, then one panel each for signer, authority,
        /// trust, revocation, integrity, match and date. Layout is suspended until every child has
        /// been added. The list's two color collections start from resource data, and the PDF
        /// report icon starts hidden.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DocumentoResumen));
            this.panel1 = new System.Windows.Forms.Panel();
            this.pictureBoxRight = new System.Windows.Forms.PictureBox();
            this.pictureBoxLeft = new System.Windows.Forms.PictureBox();
            this.labelSignerCount = new System.Windows.Forms.Label();
            this.tituloSigners = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.labelTipoInfo = new System.Windows.Forms.Label();
            this.panelOtherUp = new System.Windows.Forms.Panel();
            this.labelName = new System.Windows.Forms.Label();
            this.accessFileBut = new System.Windows.Forms.Button();
            this.labelDirectoryTit = new System.Windows.Forms.Label();
            this.labelNameTit = new System.Windows.Forms.Label();
            this.labelDirectory = new System.Windows.Forms.Label();
            this.labelInfTit = new System.Windows.Forms.Label();
            this.panel6 = new System.Windows.Forms.Panel();
            this.label9 = new System.Windows.Forms.Label();
            this.panelCAname = new System.Windows.Forms.Panel();
            this.labelNameCA = new System.Windows.Forms.Label();
            this.panel7 = new System.Windows.Forms.Panel();
            this.label10 = new System.Windows.Forms.Label();
            this.panelSignerName = new System.Windows.Forms.Panel();
            this.pictureBoxCertis = new System.Windows.Forms.PictureBox();
            this.labelNameSigner = new System.Windows.Forms.Label();
            this.pictureBoxStatus = new System.Windows.Forms.PictureBox();
            this.panelTime = new System.Windows.Forms.Panel();
            this.labelTimeTit = new System.Windows.Forms.Label();
            this.label16 = new System.Windows.Forms.Label();
            this.labelTime = new System.Windows.Forms.Label();
            this.panelConfianza = new System.Windows.Forms.Panel();
            this.label4 = new System.Windows.Forms.Label();
            this.labelConfianza = new System.Windows.Forms.Label();
            this.panelIntegridad = new System.Windows.Forms.Panel();
            this.label6 = new System.Windows.Forms.Label();
            this.labelIntegridad = new System.Windows.Forms.Label();
            this.panelRevocacion = new System.Windows.Forms.Panel();
            this.label5 = new System.Windows.Forms.Label();
            this.labelRevocacion = new System.Windows.Forms.Label();
            this.panelExtendedLegend = new System.Windows.Forms.Panel();
            this.panelSelectionLegend = new System.Windows.Forms.Panel();
            this.labelExtended = new System.Windows.Forms.Label();
            this.labelSelection = new System.Windows.Forms.Label();
            this.panelLegend = new System.Windows.Forms.Panel();
            this.panelAssociatedLegend = new System.Windows.Forms.Panel();
            this.panelEmbeddedLegend = new System.Windows.Forms.Panel();
            this.labelExplicit = new System.Windows.Forms.Label();
            this.labelEmbedded = new System.Windows.Forms.Label();
            this.moreInfoBut = new System.Windows.Forms.Button();
            this.panelMatch = new System.Windows.Forms.Panel();
            this.label14 = new System.Windows.Forms.Label();
            this.labelMatch = new System.Windows.Forms.Label();
            this.panel8 = new System.Windows.Forms.Panel();
            this.listAsociados = new ColorListBox();
            this.reportPDF_img = new System.Windows.Forms.PictureBox();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxRight)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxLeft)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.panelOtherUp.SuspendLayout();
            this.panel6.SuspendLayout();
            this.panelCAname.SuspendLayout();
            this.panel7.SuspendLayout();
            this.panelSignerName.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxCertis)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxStatus)).BeginInit();
            this.panelTime.SuspendLayout();
            this.panelConfianza.SuspendLayout();
            this.panelIntegridad.SuspendLayout();
            this.panelRevocacion.SuspendLayout();
            this.panelLegend.SuspendLayout();
            this.panelMatch.SuspendLayout();
            this.panel8.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.reportPDF_img)).BeginInit();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(54)))), ((int)(((byte)(106)))));
            this.panel1.Controls.Add(this.reportPDF_img);
            this.panel1.Controls.Add(this.pictureBoxRight);
            this.panel1.Controls.Add(this.pictureBoxLeft);
            this.panel1.Controls.Add(this.labelSignerCount);
            this.panel1.Controls.Add(this.tituloSigners);
            this.panel1.Controls.Add(this.pictureBox1);
            this.panel1.Controls.Add(this.labelTipoInfo);
            this.panel1.Location = new System.Drawing.Point(-2, 0);
            this.panel1.Margin = new System.Windows.Forms.Padding(0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(714, 29);
            this.panel1.TabIndex = 1;
            // 
            // pictureBoxRight
            // 
            this.pictureBoxRight.BackgroundImage = global::Org.Melrotor.MisaTo.Verificador.Properties.Resources.signer_der;
            this.pictureBoxRight.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pictureBoxRight.Location = new System.Drawing.Point(650, 5);
            this.pictureBoxRight.Name = "pictureBoxRight";
            this.pictureBoxRight.Size = new System.Drawing.Size(20, 20);
            this.pictureBoxRight.TabIndex = 10;
            this.pictureBoxRight.TabStop = false;
            this.pictureBoxRight.DoubleClick += new System.EventHandler(this.pictureBoxRight_DoubleClick);
            this.pictureBoxRight.Click += new System.EventHandler(this.pictureBoxRight_Click);
            // 
            // pictureBoxLeft
            // 
            this.pictureBoxLeft.BackgroundImage = global::Org.Melrotor.MisaTo.Verificador.Properties.Resources.signer_izq;
            this.pictureBoxLeft.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pictureBoxLeft.Location = new System.Drawing.Point(573, 5);
            this.pictureBoxLeft.Name = "pictureBoxLeft";
            this.pictureBoxLeft.Size = new System.Drawing.Size(20, 20);
            this.pictureBoxLeft.TabIndex = 8;
            this.pictureBoxLeft.TabStop = false;
            this.pictureBoxLeft.DoubleClick += new System.EventHandler(this.pictureBoxLeft_DoubleClick);
            this.pictureBoxLeft.Click += new System.EventHandler(this.pictureBoxLeft_Click);
            // 
            // labelSignerCount
            // 
            this.labelSignerCount.AutoSize = true;
            this.labelSignerCount.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.labelSignerCount.ForeColor = System.Drawing.Color.White;
            this.labelSignerCount.Location = new System.Drawing.Point(602, 8);
            this.labelSignerCount.Name = "labelSignerCount";
            this.labelSignerCount.Size = new System.Drawing.Size(40, 13);
            this.labelSignerCount.TabIndex = 5;
            this.labelSignerCount.Text = "1 of n";
            // 
            // tituloSigners
            // 
            this.tituloSigners.AutoSize = true;
            this.tituloSigners.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.tituloSigners.ForeColor = System.Drawing.Color.White;
            this.tituloSigners.Location = new System.Drawing.Point(487, 8);
            this.tituloSigners.Name = "tituloSigners";
            this.tituloSigners.Size = new System.Drawing.Size(53, 13);
            this.tituloSigners.TabIndex = 4;
            this.tituloSigners.Text = "Signers:";
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = global::Org.Melrotor.MisaTo.Verificador.Properties.Resources.ico_informacion_archivo_24x24;
            this.pictureBox1.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.pictureBox1.Location = new System.Drawing.Point(7, 2);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(24, 24);
            this.pictureBox1.TabIndex = 3;
            this.pictureBox1.TabStop = false;
            // 
            // labelTipoInfo
            // 
            this.labelTipoInfo.AutoSize = true;
            this.labelTipoInfo.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(54)))), ((int)(((byte)(106)))));
            this.labelTipoInfo.Font = new System.Drawing.Font("Microsoft Sans Serif", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.labelTipoInfo.ForeColor = System.Drawing.Color.White;
            this.labelTipoInfo.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.labelTipoInfo.Location = new System.Drawing.Point(41, 5);
            this.labelTipoInfo.Name = "labelTipoInfo";
            this.labelTipoInfo.Size = new System.Drawing.Size(34, 17);
            this.labelTipoInfo.TabIndex = 1;
            this.labelTipoInfo.Text = "File";
            // 
            // panelOtherUp
            // 
            this.panelOtherUp.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelOtherUp.Controls.Add(this.labelName);
            this.panelOtherUp.Controls.Add(this.accessFileBut);
            this.panelOtherUp.Controls.Add(this.labelDirectoryTit);
            this.panelOtherUp.Controls.Add(this.labelNameTit);
            this.panelOtherUp.Controls.Add(this.labelDirectory);
            this.panelOtherUp.Location = new System.Drawing.Point(-2, 28);
            this.panelOtherUp.Name = "panelOtherUp";
            this.panelOtherUp.Size = new System.Drawing.Size(714, 41);
            this.panelOtherUp.TabIndex = 14;
            // 
            // labelName
            // 
            this.labelName.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.labelName.Location = new System.Drawing.Point(90, 4);
            this.labelName.Name = "labelName";
            this.labelName.Size = new System.Drawing.Size(475, 14);
            this.labelName.TabIndex = 1;
            this.labelName.Text = "Aqui el nombre";
            // 
            // accessFileBut
            // 
            this.accessFileBut.Cursor = System.Windows.Forms.Cursors.Hand;
            this.accessFileBut.Image = global::Org.Melrotor.MisaTo.Verificador.Properties.Resources.ico_abrir_archivo;
            this.accessFileBut.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.accessFileBut.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.accessFileBut.Location = new System.Drawing.Point(580, 6);
            this.accessFileBut.Name = "accessFileBut";
            this.accessFileBut.Size = new System.Drawing.Size(124, 29);
            this.accessFileBut.TabIndex = 9;
            this.accessFileBut.Text = "       View File";
            this.accessFileBut.UseVisualStyleBackColor = true;
            this.accessFileBut.Click += new System.EventHandler(this.accessFileBut_Click);
            // 
            // labelDirectoryTit
            // 
            this.labelDirectoryTit.AutoSize = true;
            this.labelDirectoryTit.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.labelDirectoryTit.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.labelDirectoryTit.Location = new System.Drawing.Point(6, 21);
            this.labelDirectoryTit.Name = "labelDirectoryTit";
            this.labelDirectoryTit.Size = new System.Drawing.Size(62, 13);
            this.labelDirectoryTit.TabIndex = 2;
            this.labelDirectoryTit.Text = "Directory:";
            // 
            // labelNameTit
            // 
            this.labelNameTit.AutoSize = true;
            this.labelNameTit.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.labelNameTit.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.labelNameTit.Location = new System.Drawing.Point(6, 4);
            this.labelNameTit.Name = "labelNameTit";
            this.labelNameTit.Size = new System.Drawing.Size(43, 13);
            this.labelNameTit.TabIndex = 0;
            this.labelNameTit.Text = "Name:";
            // 
            // labelDirectory
            // 
            this.labelDirectory.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.labelDirectory.Location = new System.Drawing.Point(89, 21);
            this.labelDirectory.Name = "labelDirectory";
            this.labelDirectory.Size = new System.Drawing.Size(475, 14);
            this.labelDirectory.TabIndex = 3;
            this.labelDirectory.Text = "Aqui la carpeta";
            // 
            // labelInfTit
            // 
            this.labelInfTit.AutoSize = true;
            this.labelInfTit.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.labelInfTit.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.labelInfTit.Location = new System.Drawing.Point(4, 8);
            this.labelInfTit.Name = "labelInfTit";
            this.labelInfTit.Size = new System.Drawing.Size(223, 13);
            this.labelInfTit.TabIndex = 16;
            this.labelInfTit.Text = "Associated signature(s) / timestamp(s)";
            // 
            // panel6
            // 
            this.panel6.BackColor = System.Drawing.Color.FromArgb(222, 235, 243);
            this.panel6.Controls.Add(this.label9);
            this.panel6.Location = new System.Drawing.Point(-1, -1);
            this.panel6.Name = "panel6";
            this.panel6.Size = new System.Drawing.Size(98, 29);
            this.panel6.TabIndex = 0;
            // 
            // label9
            // 
            this.label9.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.label9.AutoSize = true;
            this.label9.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.label9.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label9.Location = new System.Drawing.Point(6, 5);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(71, 13);
            this.label9.TabIndex = 7;
            this.label9.Text = "Signed by: ";
            // 
            // panelCAname
            // 
            this.panelCAname.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelCAname.Controls.Add(this.labelNameCA);
            this.panelCAname.Controls.Add(this.panel7);
            this.panelCAname.Location = new System.Drawing.Point(-1, 182);
            this.panelCAname.Name = "panelCAname";
            this.panelCAname.Size = new System.Drawing.Size(712, 25);
            this.panelCAname.TabIndex = 20;
            // 
            // labelNameCA
            // 
            this.labelNameCA.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.labelNameCA.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.labelNameCA.Location = new System.Drawing.Point(106, 4);
            this.labelNameCA.Name = "labelNameCA";
            this.labelNameCA.Size = new System.Drawing.Size(568, 13);
            this.labelNameCA.TabIndex = 5;
            this.labelNameCA.Text = "label3";
            // 
            // panel7
            // 
            this.panel7.BackColor = System.Drawing.Color.FromArgb(222, 235, 243);
            this.panel7.Controls.Add(this.label10);
            this.panel7.Location = new System.Drawing.Point(-1, -1);
            this.panel7.Name = "panel7";
            this.panel7.Size = new System.Drawing.Size(98, 29);
            this.panel7.TabIndex = 1;
            // 
            // label10
            // 
            this.label10.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.label10.AutoSize = true;
            this.label10.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.label10.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label10.Location = new System.Drawing.Point(6, 5);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(65, 13);
            this.label10.TabIndex = 7;
            this.label10.Text = "Authority: ";
            // 
            // panelSignerName
            // 
            this.panelSignerName.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelSignerName.Controls.Add(this.pictureBoxCertis);
            this.panelSignerName.Controls.Add(this.labelNameSigner);
            this.panelSignerName.Controls.Add(this.pictureBoxStatus);
            this.panelSignerName.Controls.Add(this.panel6);
            this.panelSignerName.Location = new System.Drawing.Point(-1, 158);
            this.panelSignerName.Name = "panelSignerName";
            this.panelSignerName.Size = new System.Drawing.Size(712, 25);
            this.panelSignerName.TabIndex = 19;
            // 
            // pictureBoxCertis
            // 
            this.pictureBoxCertis.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pictureBoxCertis.Image = global::Org.Melrotor.MisaTo.Verificador.Properties.Resources.ico_certificado;
            this.pictureBoxCertis.Location = new System.Drawing.Point(680, 1);
            this.pictureBoxCertis.Name = "pictureBoxCertis";
            this.pictureBoxCertis.Size = new System.Drawing.Size(22, 22);
            this.pictureBoxCertis.TabIndex = 5;
            this.pictureBoxCertis.TabStop = false;
            this.pictureBoxCertis.Click += new System.EventHandler(this.pictureBoxCertis_Click);
            // 
            // labelNameSigner
            // 
            this.labelNameSigner.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.labelNameSigner.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.labelNameSigner.Location = new System.Drawing.Point(136, 4);
            this.labelNameSigner.Name = "labelNameSigner";
            this.labelNameSigner.Size = new System.Drawing.Size(535, 13);
            this.labelNameSigner.TabIndex = 4;
            this.labelNameSigner.Text = "label3";
            // 
            // pictureBoxStatus
            // 
            this.pictureBoxStatus.Image = global::Org.Melrotor.MisaTo.Verificador.Properties.Resources.stick;
            this.pictureBoxStatus.Location = new System.Drawing.Point(103, 2);
            this.pictureBoxStatus.Name = "pictureBoxStatus";
            this.pictureBoxStatus.Size = new System.Drawing.Size(22, 22);
            this.pictureBoxStatus.TabIndex = 1;
            this.pictureBoxStatus.TabStop = false;
            // 
            // panelTime
            // 
            this.panelTime.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelTime.Controls.Add(this.labelTimeTit);
            this.panelTime.Controls.Add(this.label16);
            this.panelTime.Controls.Add(this.labelTime);
            this.panelTime.Location = new System.Drawing.Point(569, 206);
            this.panelTime.Margin = new System.Windows.Forms.Padding(0);
            this.panelTime.Name = "panelTime";
            this.panelTime.Size = new System.Drawing.Size(142, 60);
            this.panelTime.TabIndex = 21;
            // 
            // labelTimeTit
            // 
            this.labelTimeTit.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.labelTimeTit.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.labelTimeTit.Location = new System.Drawing.Point(2, 17);
            this.labelTimeTit.Name = "labelTimeTit";
            this.labelTimeTit.Size = new System.Drawing.Size(134, 14);
            this.labelTimeTit.TabIndex = 9;
            this.labelTimeTit.Text = "label3";
            this.labelTimeTit.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // label16
            // 
            this.label16.AutoSize = true;
            this.label16.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.label16.Location = new System.Drawing.Point(53, 2);
            this.label16.Name = "label16";
            this.label16.Size = new System.Drawing.Size(34, 13);
            this.label16.TabIndex = 8;
            this.label16.Text = "Date";
            // 
            // labelTime
            // 
            this.labelTime.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.labelTime.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.labelTime.Location = new System.Drawing.Point(4, 37);
            this.labelTime.Name = "labelTime";
            this.labelTime.Size = new System.Drawing.Size(132, 14);
            this.labelTime.TabIndex = 7;
            this.labelTime.Text = "label3";
            this.labelTime.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // panelConfianza
            // 
            this.panelConfianza.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelConfianza.Controls.Add(this.label4);
            this.panelConfianza.Controls.Add(this.labelConfianza);
            this.panelConfianza.Location = new System.Drawing.Point(-1, 206);
            this.panelConfianza.Name = "panelConfianza";
            this.panelConfianza.Size = new System.Drawing.Size(571, 25);
            this.panelConfianza.TabIndex = 22;
            // 
            // label4
            // 
            this.label4.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.label4.AutoSize = true;
            this.label4.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.label4.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label4.Location = new System.Drawing.Point(4, 4);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(44, 13);
            this.label4.TabIndex = 6;
            this.label4.Text = "Trust: ";
            // 
            // labelConfianza
            // 
            this.labelConfianza.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.labelConfianza.AutoSize = true;
            this.labelConfianza.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.labelConfianza.Location = new System.Drawing.Point(129, 4);
            this.labelConfianza.Name = "labelConfianza";
            this.labelConfianza.Size = new System.Drawing.Size(35, 13);
            this.labelConfianza.TabIndex = 4;
            this.labelConfianza.Text = "label3";
            // 
            // panelIntegridad
            // 
            this.panelIntegridad.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelIntegridad.Controls.Add(this.label6);
            this.panelIntegridad.Controls.Add(this.labelIntegridad);
            this.panelIntegridad.Location = new System.Drawing.Point(-1, 254);
            this.panelIntegridad.Name = "panelIntegridad";
            this.panelIntegridad.Size = new System.Drawing.Size(571, 25);
            this.panelIntegridad.TabIndex = 24;
            // 
            // label6
            // 
            this.label6.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.label6.AutoSize = true;
            this.label6.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.label6.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label6.Location = new System.Drawing.Point(4, 4);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(65, 13);
            this.label6.TabIndex = 7;
            this.label6.Text = "Integrity:  ";
            // 
            // labelIntegridad
            // 
            this.labelIntegridad.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.labelIntegridad.AutoSize = true;
            this.labelIntegridad.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.labelIntegridad.Location = new System.Drawing.Point(129, 4);
            this.labelIntegridad.Name = "labelIntegridad";
            this.labelIntegridad.Size = new System.Drawing.Size(35, 13);
            this.labelIntegridad.TabIndex = 6;
            this.labelIntegridad.Text = "label3";
            // 
            // panelRevocacion
            // 
            this.panelRevocacion.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelRevocacion.Controls.Add(this.label5);
            this.panelRevocacion.Controls.Add(this.labelRevocacion);
            this.panelRevocacion.Location = new System.Drawing.Point(-1, 230);
            this.panelRevocacion.Name = "panelRevocacion";
            this.panelRevocacion.Size = new System.Drawing.Size(571, 25);
            this.panelRevocacion.TabIndex = 23;
            // 
            // label5
            // 
            this.label5.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.label5.AutoSize = true;
            this.label5.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.label5.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label5.Location = new System.Drawing.Point(4, 4);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(80, 13);
            this.label5.TabIndex = 7;
            this.label5.Text = "Revocation: ";
            // 
            // labelRevocacion
            // 
            this.labelRevocacion.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.labelRevocacion.AutoSize = true;
            this.labelRevocacion.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.labelRevocacion.Location = new System.Drawing.Point(129, 4);
            this.labelRevocacion.Name = "labelRevocacion";
            this.labelRevocacion.Size = new System.Drawing.Size(35, 13);
            this.labelRevocacion.TabIndex = 5;
            this.labelRevocacion.Text = "label3";
            // 
            // panelExtendedLegend
            // 
            this.panelExtendedLegend.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(163)))), ((int)(((byte)(93)))), ((int)(((byte)(1)))));
            this.panelExtendedLegend.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelExtendedLegend.Location = new System.Drawing.Point(133, 5);
            this.panelExtendedLegend.Name = "panelExtendedLegend";
            this.panelExtendedLegend.Size = new System.Drawing.Size(30, 15);
            this.panelExtendedLegend.TabIndex = 5;
            // 
            // panelSelectionLegend
            // 
            this.panelSelectionLegend.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(67)))), ((int)(((byte)(255)))));
            this.panelSelectionLegend.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelSelectionLegend.Location = new System.Drawing.Point(2, 4);
            this.panelSelectionLegend.Name = "panelSelectionLegend";
            this.panelSelectionLegend.Size = new System.Drawing.Size(30, 15);
            this.panelSelectionLegend.TabIndex = 4;
            // 
            // labelExtended
            // 
            this.labelExtended.AutoSize = true;
            this.labelExtended.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.labelExtended.Location = new System.Drawing.Point(166, 6);
            this.labelExtended.Name = "labelExtended";
            this.labelExtended.Size = new System.Drawing.Size(87, 13);
            this.labelExtended.TabIndex = 1;
            this.labelExtended.Text = "Extended search";
            // 
            // labelSelection
            // 
            this.labelSelection.AutoSize = true;
            this.labelSelection.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.labelSelection.Location = new System.Drawing.Point(35, 6);
            this.labelSelection.Name = "labelSelection";
            this.labelSelection.Size = new System.Drawing.Size(78, 13);
            this.labelSelection.TabIndex = 0;
            this.labelSelection.Text = "Selection items";
            // 
            // panelLegend
            // 
            this.panelLegend.Controls.Add(this.panelAssociatedLegend);
            this.panelLegend.Controls.Add(this.panelEmbeddedLegend);
            this.panelLegend.Controls.Add(this.labelExplicit);
            this.panelLegend.Controls.Add(this.labelEmbedded);
            this.panelLegend.Controls.Add(this.panelExtendedLegend);
            this.panelLegend.Controls.Add(this.labelSelection);
            this.panelLegend.Controls.Add(this.panelSelectionLegend);
            this.panelLegend.Controls.Add(this.labelExtended);
            this.panelLegend.Location = new System.Drawing.Point(274, 5);
            this.panelLegend.Name = "panelLegend";
            this.panelLegend.Size = new System.Drawing.Size(429, 23);
            this.panelLegend.TabIndex = 26;
            // 
            // panelAssociatedLegend
            // 
            this.panelAssociatedLegend.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(191)))), ((int)(((byte)(0)))), ((int)(((byte)(216)))));
            this.panelAssociatedLegend.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelAssociatedLegend.Location = new System.Drawing.Point(405, 7);
            this.panelAssociatedLegend.Name = "panelAssociatedLegend";
            this.panelAssociatedLegend.Size = new System.Drawing.Size(30, 15);
            this.panelAssociatedLegend.TabIndex = 11;
            // 
            // panelEmbeddedLegend
            // 
            this.panelEmbeddedLegend.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(208)))), ((int)(((byte)(198)))));
            this.panelEmbeddedLegend.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelEmbeddedLegend.Location = new System.Drawing.Point(271, 5);
            this.panelEmbeddedLegend.Name = "panelEmbeddedLegend";
            this.panelEmbeddedLegend.Size = new System.Drawing.Size(30, 15);
            this.panelEmbeddedLegend.TabIndex = 10;
            // 
            // labelExplicit
            // 
            this.labelExplicit.AutoSize = true;
            this.labelExplicit.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.labelExplicit.Location = new System.Drawing.Point(438, 8);
            this.labelExplicit.Name = "labelExplicit";
            this.labelExplicit.Size = new System.Drawing.Size(96, 13);
            this.labelExplicit.TabIndex = 9;
            this.labelExplicit.Text = "Explicit association";
            // 
            // labelEmbedded
            // 
            this.labelEmbedded.AutoSize = true;
            this.labelEmbedded.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.labelEmbedded.Location = new System.Drawing.Point(304, 6);
            this.labelEmbedded.Name = "labelEmbedded";
            this.labelEmbedded.Size = new System.Drawing.Size(76, 13);
            this.labelEmbedded.TabIndex = 8;
            this.labelEmbedded.Text = "File embedded";
            // 
            // moreInfoBut
            // 
            this.moreInfoBut.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.moreInfoBut.Cursor = System.Windows.Forms.Cursors.Hand;
            this.moreInfoBut.Image = global::Org.Melrotor.MisaTo.Verificador.Properties.Resources.ico_masinformacion;
            this.moreInfoBut.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.moreInfoBut.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.moreInfoBut.Location = new System.Drawing.Point(579, 269);
            this.moreInfoBut.Name = "moreInfoBut";
            this.moreInfoBut.Size = new System.Drawing.Size(126, 30);
            this.moreInfoBut.TabIndex = 25;
            this.moreInfoBut.Text = "    View Report";
            this.moreInfoBut.UseVisualStyleBackColor = true;
            this.moreInfoBut.Click += new System.EventHandler(this.moreInfoBut_Click);
            // 
            // panelMatch
            // 
            this.panelMatch.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelMatch.Controls.Add(this.label14);
            this.panelMatch.Controls.Add(this.labelMatch);
            this.panelMatch.Location = new System.Drawing.Point(-1, 278);
            this.panelMatch.Name = "panelMatch";
            this.panelMatch.Size = new System.Drawing.Size(571, 25);
            this.panelMatch.TabIndex = 27;
            // 
            // label14
            // 
            this.label14.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.label14.AutoSize = true;
            this.label14.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.label14.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label14.Location = new System.Drawing.Point(4, 4);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(54, 13);
            this.label14.TabIndex = 7;
            this.label14.Text = "Match:  ";
            // 
            // labelMatch
            // 
            this.labelMatch.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.labelMatch.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.labelMatch.Location = new System.Drawing.Point(129, 3);
            this.labelMatch.Name = "labelMatch";
            this.labelMatch.Size = new System.Drawing.Size(437, 13);
            this.labelMatch.TabIndex = 6;
            this.labelMatch.Text = "label3";
            // 
            // panel8
            // 
            this.panel8.BackColor = System.Drawing.Color.Gainsboro;
            this.panel8.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel8.Controls.Add(this.labelInfTit);
            this.panel8.Controls.Add(this.panelLegend);
            this.panel8.Location = new System.Drawing.Point(-1, 67);
            this.panel8.Name = "panel8";
            this.panel8.Size = new System.Drawing.Size(713, 94);
            this.panel8.TabIndex = 28;
            // 
            // listAsociados
            // 
            this.listAsociados.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.listAsociados.ColorCollection = ((System.Collections.Generic.List<System.Drawing.Color>)(resources.GetObject("listAsociados.ColorCollection")));
            this.listAsociados.ColorSelectedCollection = ((System.Collections.Generic.List<System.Drawing.Color>)(resources.GetObject("listAsociados.ColorSelectedCollection")));
            this.listAsociados.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.listAsociados.FormattingEnabled = true;
            this.listAsociados.Location = new System.Drawing.Point(4, 100);
            this.listAsociados.Name = "listAsociados";
            this.listAsociados.ScrollAlwaysVisible = true;
            this.listAsociados.Size = new System.Drawing.Size(699, 54);
            this.listAsociados.TabIndex = 17;
            this.listAsociados.SelectedIndexChanged += new System.EventHandler(this.listAsociados_SelectedIndexChanged);
            // 
            // reportPDF_img
            // 
            this.reportPDF_img.Cursor = System.Windows.Forms.Cursors.Hand;
            this.reportPDF_img.Image = global::Org.Melrotor.MisaTo.Verificador.Properties.Resources.pdf;
            this.reportPDF_img.Location = new System.Drawing.Point(682, 3);
            this.reportPDF_img.Name = "reportPDF_img";
            this.reportPDF_img.Size = new System.Drawing.Size(22, 22);
            this.reportPDF_img.TabIndex = 25;
            this.reportPDF_img.TabStop = false;
            this.reportPDF_img.Visible = false;
            this.reportPDF_img.Click += new System.EventHandler(this.reportPDF_img_Click);
            // 
            // DocumentoResumen
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.FromArgb(240, 240, 240);
            this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Controls.Add(this.panelMatch);
            this.Controls.Add(this.moreInfoBut);
            this.Controls.Add(this.panelConfianza);
            this.Controls.Add(this.panelIntegridad);
            this.Controls.Add(this.panelRevocacion);
            this.Controls.Add(this.panelTime);
            this.Controls.Add(this.panelCAname);
            this.Controls.Add(this.panelSignerName);
            this.Controls.Add(this.listAsociados);
            this.Controls.Add(this.panelOtherUp);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.panel8);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.MinimumSize = new System.Drawing.Size(710, 302);
            this.Name = "DocumentoResumen";
            this.Size = new System.Drawing.Size(708, 300);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxRight)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxLeft)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.panelOtherUp.ResumeLayout(false);
            this.panelOtherUp.PerformLayout();
            this.panel6.ResumeLayout(false);
            this.panel6.PerformLayout();
            this.panelCAname.ResumeLayout(false);
            this.panel7.ResumeLayout(false);
            this.panel7.PerformLayout();
            this.panelSignerName.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxCertis)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxStatus)).EndInit();
            this.panelTime.ResumeLayout(false);
            this.panelTime.PerformLayout();
            this.panelConfianza.ResumeLayout(false);
            this.panelConfianza.PerformLayout();
            this.panelIntegridad.ResumeLayout(false);
            this.panelIntegridad.PerformLayout();
            this.panelRevocacion.ResumeLayout(false);
            this.panelRevocacion.PerformLayout();
            this.panelLegend.ResumeLayout(false);
            this.panelLegend.PerformLayout();
            this.panelMatch.ResumeLayout(false);
            this.panelMatch.PerformLayout();
            this.panel8.ResumeLayout(false);
            this.panel8.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.reportPDF_img)).EndInit();
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Throws from the dictionary indexers unless filePath is a key in vr.fileResults, in
        /// filesDic and in vr.v.filesDic.
        /// </summary>
        internal DocumentoResumen(string filePath, VerificationResult vr,
            Dictionary<string, FileData> filesDic,
            CreadorInformes infMgr
            ) 
        {
            // The child controls must exist before FillInformationVR writes into them.
            this.InitializeComponent();
            this.gs = null;
            this.vr = vr;
            this.filesDic = filesDic;
            this.vrf = vr.fileResults[filePath];
            this.ref_fdata = filesDic[filePath];
            this.ref_fdata2 = vr.v.filesDic[filePath];
            this.informesManager = infMgr;
            // The PDF report icon is shown only when a report creator was passed in, because
            // reportPDF_img_Click does nothing without one.
            if (informesManager != null)
            {
                this.reportPDF_img.Visible = true;
            }
            else
            {
                this.reportPDF_img.Visible = false;
            }
            this.modo = vr.modeVerification;
            // modo must be set first, because the origin of each detached signature depends on it.
            this.FillInformationVR();
            Lang.changeFormLang(this);
            // The legend is laid out after Lang.changeFormLang has processed the control. Its
            // positions come from the widths of AutoSize labels, which change with their text.
            this.SetUpLegendPanel();
        }

        /// <summary>
        /// Fills the file labels, then turns every entry of vrf.data that has a signature into a
        /// list row with its colors and lookup entries. At the end it selects the first row.
        /// </summary>
        private void FillInformationVR()
        {
            FileInfo fs = new FileInfo(ref_fdata2.filePath);
            string cutText = "";
            NombreFichero = fs.Name;
            // The name is cut to fit 475 pixels. When cortaCadPixel reports a cut, a tooltip shows
            // the whole name.
            if (Utils.cortaCadPixel(fs.Name, ref cutText, 475, this.labelName.Font))
            {
                ToolTip tTip = new ToolTip();
                tTip.SetToolTip(this.labelName, fs.Name);
            }
            labelName.Text = cutText;

            cutText = "";
            string directoryName;
            // A separator is added only for display, so "C:\docs" shows as "C:\docs\".
            // DirectorioFichero keeps the folder without the added separator for the PDF report.
            if (fs.DirectoryName.Length > 0 && fs.DirectoryName[fs.DirectoryName.Length - 1] != Path.DirectorySeparatorChar)
            {
                directoryName = fs.DirectoryName + Path.DirectorySeparatorChar;
            }
            else
            {
                directoryName = fs.DirectoryName;
            }
            DirectorioFichero = fs.DirectoryName;
            if (Utils.cortaCadPixel(directoryName, ref cutText, 475, this.labelDirectory.Font))
            {
                ToolTip tTip = new ToolTip();
                tTip.SetToolTip(this.labelDirectory, directoryName);
            }
            labelDirectory.Text = cutText;
            rutaFile = ref_fdata.IO.nameComplete;
            // With no entries, a single message row is added and every signer panel, the arrows
            // and the report button are hidden. The list then holds a row with no signer behind
            // it.
            if (vrf.data.Count == 0)
            {
                this.listAsociados.Items.Add(Lang.getString("Can't found associated signature / time stamp."));
                this.SetAllCryptoInvisible();
                return;
            }
            nombre_signer.Clear();

            FileData2 auxreference = ref_fdata2;
            ICmsSigner aux;
            string nombre, nombreUnico;
            int i;
            signatureOrigin origen;
            DatosVerificacion dv;
            // Entries whose firma is null are skipped entirely. If every entry is like that, the
            // list stays empty and no row is ever selected.
            foreach (DatosVerificacion dat in vrf.data)
            {
                auxreference = dat.filedata;
                if (dat.firma != null)
                {
                    aux = dat.elfirmante;
                    nombre = CryptoUtils.getSimpleName(aux.getSignerSubjectDN()) +
                        " : " + System.IO.Path.GetFileName(dat.filedata.filePath);
                    nombreUnico = nombre;
                    // Makes equal texts unique with a counter. If "A : doc.pdf" is already taken,
                    // the next signer gets "A : doc.pdf (1)", then "A : doc.pdf (2)". The loop
                    // gives up after 99999 tries.
                    if (nombre_signer.ContainsKey(nombreUnico))
                    {
                        i = 1;
                        do
                        {
                            nombreUnico = nombre + " (" + i + ")";
                            if (!nombre_signer.ContainsKey(nombreUnico))
                            {
                                break;
                            }
                            i++;
                        } while (i < 100000);
                    }
                    listAsociados.Items.Add(nombreUnico);

                    // An attached signature counts as embedded, unless the file it names as signed
                    // is another, non-null path; then it counts as explicitly associated.
                    if (!auxreference.firmaAsociada.isSignDetach())
                    {
                        origen = signatureOrigin.INCRUSTADO;
                        if (auxreference.firmaAsociada.fileSignedPath != auxreference.filePath &&
                            auxreference.firmaAsociada.fileSignedPath != null)
                        {
                            origen = signatureOrigin.ASOCIADO;
                        }
                    }
                    else
                    {
                        // For a detached signature in CUSTOM mode, a file found outside the user's
                        // selection and missing from filesDic counts as an extended-search result.
                        // Every other file counts as a selected item.
                        switch (modo)
                        {
                            case VerificationResult.mode.CUSTOM:
                                if (auxreference.fromOutside)
                                {
                                    if (!filesDic.ContainsKey(auxreference.filePath))
                                    {
                                        origen = signatureOrigin.EXTENDED;
                                    }
                                    else
                                    {
                                        origen = signatureOrigin.LISTADO;
                                    }
                                }
                                else
                                {
                                    origen = signatureOrigin.LISTADO;
                                }
                                break;

                            default:
                            // AUTO always gives ASOCIADO. Any other mode value lands here through
                            // default and follows the same outside-file test as CUSTOM.
                            case VerificationResult.mode.AUTO:
                                if (modo == VerificationResult.mode.AUTO)
                                {
                                    origen = signatureOrigin.ASOCIADO;
                                }
                                else if (auxreference.fromOutside)
                                {
                                    if (!filesDic.ContainsKey(auxreference.filePath))
                                    {
                                        origen = signatureOrigin.EXTENDED;
                                    }
                                    else
                                    {
                                        origen = signatureOrigin.LISTADO;
                                    }
                                }
                                else
                                {
                                    origen = signatureOrigin.LISTADO;
                                }
                                break;
                        }
                    }

                    // One color is added per row, so index n of both color collections belongs to
                    // row n.
                    listAsociados.ColorCollection.Add(getForeColor(origen));
                    listAsociados.ColorSelectedCollection.Add(getBackColor(origen));

                    nombre_signer.Add(nombreUnico, aux);
                    // The data is looked up from the entry's own file reference. For an associated
                    // file this can differ from ref_fdata2.
                    dv = auxreference.reference.GetDatosVerificacion(aux);
                    signer_datos.Add(aux, dv);
                    listaFirmantes.Add(aux);
                }
            }
            signerPosition = 0;
            if (this.listAsociados != null && this.listAsociados.Items.Count > 0)
            {
                // Setting SelectedIndex raises SelectedIndexChanged, and that fills the signer
                // panels for the first row.
                this.listAsociados.SelectedIndex = signerPosition;
            }
        }

        private void SetAllCryptoInvisible()
        {
            this.panelSignerName.Visible = false;
            this.panelCAname.Visible = false;
            this.panelConfianza.Visible = false;
            this.panelRevocacion.Visible = false;
            this.panelIntegridad.Visible = false;
            this.panelMatch.Visible = false;
            this.panelTime.Visible = false;
            this.moreInfoBut.Visible = false;
            this.tituloSigners.Visible = false;
            this.pictureBoxLeft.Visible = false;
            this.pictureBoxRight.Visible = false;
            this.labelSignerCount.Visible = false;
        }

        /// <summary>
        /// Recolors the swatches from getForeColor, which replaces the colors set in the layout
        /// code. It then rebuilds the legend for the mode: AUTO shows associated and embedded, and
        /// CUSTOM shows selection, extended and embedded. Any other mode leaves the legend empty.
        /// </summary>
        private void SetUpLegendPanel()
        {
            this.panelSelectionLegend.BackColor = getForeColor(signatureOrigin.LISTADO);
            this.panelExtendedLegend.BackColor = getForeColor(signatureOrigin.EXTENDED);
            this.panelEmbeddedLegend.BackColor = getForeColor(signatureOrigin.INCRUSTADO);
            this.panelAssociatedLegend.BackColor = getForeColor(signatureOrigin.ASOCIADO);
            this.panelLegend.Controls.Clear();
            switch (modo)
            {
                case VerificationResult.mode.AUTO:
                    {
                        // Swatches and labels are placed left to right with a 3-pixel gap. With a
                        // 30-pixel swatch, the label starts at 33 and the next swatch starts at 33
                        // plus the label width plus 3.
                        this.panelLegend.Location = new Point(this.Width - 300, 5);
                        this.panelLegend.Controls.Add(this.panelAssociatedLegend);
                        this.panelLegend.Controls.Add(this.labelExplicit);


                        this.panelAssociatedLegend.Location = new Point(0, 4);
                        int panelloc = this.panelAssociatedLegend.Width + 3;
                        this.labelExplicit.Location = new Point(panelloc, 6);
                        panelloc += this.labelExplicit.Width + 3;

                        this.panelLegend.Controls.Add(this.panelEmbeddedLegend);
                        this.panelLegend.Controls.Add(this.labelEmbedded);
                        this.panelEmbeddedLegend.Location = new Point(panelloc, 4);
                        panelloc += this.panelEmbeddedLegend.Width + 3;
                        this.labelEmbedded.Location = new Point(panelloc, 6);
                    }
                    return;

                case VerificationResult.mode.CUSTOM:
                    {
                        // CUSTOM has three pairs to show, so the legend starts 450 pixels from the
                        // right edge instead of 300.
                        this.panelLegend.Location = new Point(this.Width - 450, 5);
                        this.panelLegend.Controls.Add(this.panelSelectionLegend);
                        this.panelLegend.Controls.Add(this.labelSelection);


                        this.panelSelectionLegend.Location = new Point(0, 4);
                        int panelloc = this.panelSelectionLegend.Width + 3;
                        this.labelSelection.Location = new Point(panelloc, 6);
                        panelloc += this.labelSelection.Width + 3;

                        this.panelLegend.Controls.Add(this.panelExtendedLegend);
                        this.panelLegend.Controls.Add(this.labelExtended);
                        this.panelExtendedLegend.Location = new Point(panelloc, 4);
                        panelloc += this.panelExtendedLegend.Width + 3;
                        this.labelExtended.Location = new Point(panelloc, 6);
                        panelloc += this.labelExtended.Width + 3;

                        this.panelLegend.Controls.Add(this.panelEmbeddedLegend);
                        this.panelLegend.Controls.Add(this.labelEmbedded);
                        this.panelEmbeddedLegend.Location = new Point(panelloc, 4);
                        panelloc += this.panelEmbeddedLegend.Width + 3;
                        this.labelEmbedded.Location = new Point(panelloc, 6);

                    }
                    return;
            }
        }
        /// <summary>
        /// Opens the signed file for the current signer. For a PDF signature that does not cover
        /// the whole document, the user first chooses between the signed revision and the full
        /// file.
        /// </summary>
        private void accessFileBut_Click(object sender, EventArgs e)
        {
            if (this.elfirmanteActual != null)
            {
                if (this.elfirmanteActual.getICms() is Cms)
                {
                    //PAdES inside CAdES
                    Cms aux = (Cms)elfirmanteActual.getICms();
                    if (aux.isPDF && !aux.pdfData.wholeDocument)
                    {
                        FormPDFRevisionAsk asker = new FormPDFRevisionAsk();
                        // Cancel stops everything. Any choice other than REVISION falls through
                        // and opens the full file at rutaFile.
                        if (asker.ShowDialog() == DialogResult.Cancel)
                        {
                            return;
                        }
                        if (asker.revision == FormPDFRevisionAsk.RevisionChoose.REVISION)
                        {
                            // The revision is written into the temp folder as the file name plus
                            // "_revision.pdf", so "a.pdf" becomes "a.pdf_revision.pdf". Each run
                            // writes to that same path.
                            string newfile = Utils.GetWithPathSeparator(Path.GetTempPath()) + Path.GetFileName(this.rutaFile) + "_revision.pdf";
                            Stream extractedRev;
                            try
                            {
                                extractedRev = aux.pdfData.reader.AcroFields.ExtractRevision(aux.pdfData.nameSignature);
                                Utils.CopyBytes(newfile, extractedRev);
                                Utils.OpenFile(newfile, null, Lang.getLang());
                                return;
                            }
                            catch (Exception ex)
                            {
                                MessageBox.Show(ex.Message);
                                return;
                            }
                        }
                    }
                }
            }
            // With an empty path there is nothing to open, and the click does nothing.
            if (Utilities.isEmpty(rutaFile))
            {
                return;
            }

            try
            {
                Utils.OpenFile(this.rutaFile, null, Lang.getLang());
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }

        }

        private void moreInfoBut_Click(object sender, EventArgs e)
        {
            this.lanzarInformeDetallado();
        }

        /// <summary>
        /// Opens the extended report for the row at signerPosition, in a modal window. It relies on
        /// listaFirmantes having the same order as the list rows.
        /// </summary>
        private void lanzarInformeDetallado()
        {
            InformeWindow informeResultado = new InformeWindow();
            VerificaInfo vInfo = new VerificaInfo(signer_datos[listaFirmantes[signerPosition]], ref_fdata2.filePath, this.vr,
                informeResultado, this, ref_fdata, null, this.modo);
            vInfo.DoInformeExtendido();
            informeResultado.ShowDialog(); //Como no vuelve de ser modal no necesito liberar nada.
        }

        private void listAsociados_SelectedIndexChanged(object sender, EventArgs e)
        {
            // A deselect (-1) or an index out of range is ignored, so signerPosition keeps its
            // last valid value.
            if (this.listAsociados.SelectedIndex < 0 || this.listAsociados.SelectedIndex >= this.listAsociados.Items.Count)
            {
                return;
            }
            this.signerPosition = this.listAsociados.SelectedIndex;
            this.showResumenFirmante(this.signerPosition);
        }

        /// <summary>
        /// Shows the summary of the signer on the given row. The header counter and arrows are
        /// updated even when the row has no signer.
        /// </summary>
        internal void showResumenFirmante(int index)
        {
            string nombre = (string)this.listAsociados.Items[index];
            if (this.listAsociados.Items.Count > 1)
            {
                // Shows the position counting from one; the second of three rows reads "2 / 3".
                // The counter and arrows appear only when there are at least two rows.
                this.labelSignerCount.Text = (index + 1).ToString() + " / " + this.listAsociados.Items.Count.ToString();
                this.labelSignerCount.Visible = true;
                this.pictureBoxRight.Visible = true;
                this.pictureBoxLeft.Visible = true;
                this.tituloSigners.Visible = true;
            }
            else
            {
                this.labelSignerCount.Visible = false;
                this.pictureBoxRight.Visible = false;
                this.pictureBoxLeft.Visible = false;
                this.tituloSigners.Visible = false;
            }

            // A row with no signer, such as the "not found" message, leaves the signer panels as
            // they were.
            if (!this.nombre_signer.ContainsKey(nombre))
            {
                return;
            }
            elfirmanteActual = this.nombre_signer[nombre];
            DatosVerificacion dSV = this.signer_datos[elfirmanteActual];

            // This clears the previous signer's tooltips. The name and folder tooltips use their
            // own ToolTip objects, so they are not affected.
            tTip.RemoveAll();
            string cutText = "";
            if (Utils.cortaCadPixel(dSV.textName, ref cutText, 535, this.labelNameSigner.Font))
            {
                tTip.SetToolTip(this.labelNameSigner, dSV.textName);
            }
            labelNameSigner.Text = cutText;

            cutText = "";
            if (Utils.cortaCadPixel(dSV.textCA, ref cutText, 568, this.labelNameCA.Font))
            {
                tTip.SetToolTip(this.labelNameCA, dSV.textCA);
            }
            labelNameCA.Text = cutText;

            // Picks the status icon from the overall grade. Any state outside the four listed gets
            // the warning icon.
            switch (dSV.gradoGeneral.estado)
            {
                case DatosVerificacion.Estado.CORRECTO:
                    this.pictureBoxStatus.Image = Properties.Resources.stick;
                    break;
                case DatosVerificacion.Estado.ADVERTENCIA:
                    this.pictureBoxStatus.Image = Properties.Resources.exclamacion;
                    break;
                case DatosVerificacion.Estado.ERROR:
                    this.pictureBoxStatus.Image = Properties.Resources.x;
                    break;
                case DatosVerificacion.Estado.INDETERMINADO:
                    this.pictureBoxStatus.Image = Properties.Resources.stick_warning;
                    break;
                default:
                    this.pictureBoxStatus.Image = Properties.Resources.exclamacion;
                    break;
            }

            this.labelConfianza.Text = dSV.gradoConfianza.textShort;
            this.panelConfianza.BackColor = DatosVerificacion.getColor(dSV.gradoConfianza.estado);
            this.labelRevocacion.Text = dSV.gradoRevocacion.textShort;
            this.panelRevocacion.BackColor = DatosVerificacion.getColor(dSV.gradoRevocacion.estado);
            this.labelIntegridad.Text = dSV.gradoIntegridad.textShort;
            this.panelIntegridad.BackColor = DatosVerificacion.getColor(dSV.gradoIntegridad.estado);
            cutText = "";
            if (Utils.cortaCadPixel(dSV.gradoCorrespondencia.textShort, ref cutText, 437, this.labelMatch.Font))
            {
                tTip.SetToolTip(this.labelMatch, dSV.gradoCorrespondencia.textShort);
            }
            labelMatch.Text = cutText;
            this.panelMatch.BackColor = DatosVerificacion.getColor(dSV.gradoCorrespondencia.estado);

            // The view-file button is disabled when the signature may refer to a file but that
            // reference was not resolved.
            if (dSV.firma.hasPossibleFileReference() && !dSV.firma.hasFileReference())
            {
                this.accessFileBut.Enabled = false;
            }
            else
            {
                this.accessFileBut.Enabled = true;
            }

            this.panelTime.Visible = true;
            this.labelTime.Visible = true;
            // For a timestamp, the date is the stamp value in local time. Its color combines
            // trust, revocation and integrity, with a revocation warning counted as indeterminate.
            if (dSV.isTimeStamp)
            {
                this.labelTimeTit.Text = dSV.tituloSelloExt;
                this.labelTime.Text = dSV.sello.Value.ToLocalTime().ToString();
                this.panelTime.BackColor = DatosVerificacion.getColor(
                DatosVerificacion.computaMultipleEstado(dSV.gradoConfianza.estado,
                (dSV.gradoRevocacion.estado == DatosVerificacion.Estado.ADVERTENCIA ?
                DatosVerificacion.Estado.INDETERMINADO : dSV.gradoRevocacion.estado), dSV.gradoIntegridad.estado)
                );
            }
            else
            {
                // When the signature is not a timestamp, the time source is chosen in fixed
                // priority: Sello, then STAMPINGCERT, then TIMESTAMP, and HIDDEN last.
                if (dSV.dic_tiempo.ContainsKey(DatosVerificacion.origenTime.Sello))
                {
                    this.labelTimeTit.Text = dSV.dic_tiempo[DatosVerificacion.origenTime.Sello].tittleTimeShort;
                    this.labelTime.Text = dSV.dic_tiempo[DatosVerificacion.origenTime.Sello].tiempo.ToString();
                    this.panelTime.BackColor = DatosVerificacion.getColor(
                        dSV.dic_tiempo[DatosVerificacion.origenTime.Sello].estado);
                }
                else if (dSV.dic_tiempo.ContainsKey(DatosVerificacion.origenTime.STAMPINGCERT))
                {
                    this.labelTimeTit.Text = dSV.dic_tiempo[DatosVerificacion.origenTime.STAMPINGCERT].tittleTimeShort;
                    this.labelTime.Text = dSV.dic_tiempo[DatosVerificacion.origenTime.STAMPINGCERT].tiempo.ToString();
                    this.panelTime.BackColor = DatosVerificacion.getColor(
                        dSV.dic_tiempo[DatosVerificacion.origenTime.STAMPINGCERT].estado);
                }
                else if (dSV.dic_tiempo.ContainsKey(DatosVerificacion.origenTime.TIMESTAMP))
                {
                    this.labelTimeTit.Text = dSV.dic_tiempo[DatosVerificacion.origenTime.TIMESTAMP].tittleTimeShort;
                    this.labelTime.Text = dSV.dic_tiempo[DatosVerificacion.origenTime.TIMESTAMP].tiempo.ToString();
                    this.panelTime.BackColor = DatosVerificacion.getColor(
                        dSV.dic_tiempo[DatosVerificacion.origenTime.TIMESTAMP].estado);
                }
                else
                {
                    // Here dic_tiempo must hold HIDDEN, because the indexer throws on a missing
                    // key. Only the title is shown and the time value is hidden.
                    this.labelTimeTit.Text = dSV.dic_tiempo[DatosVerificacion.origenTime.HIDDEN].tittleTimeShort;
                    this.labelTime.Visible = false;
                    this.panelTime.BackColor = DatosVerificacion.getColor(
                        dSV.dic_tiempo[DatosVerificacion.origenTime.HIDDEN].estado);
                }
            }
        }

        /// <summary>
        /// Shows the certificate of the current signer, together with its chain.
        /// </summary>
        private void pictureBoxCertis_Click(object sender, EventArgs e)
        {
            ICmsSigner elfirmante = this.elfirmanteActual;

            // Each certificate in the BouncyCastle chain is converted to a .NET X509Certificate2
            // so the certificate dialog can show the whole chain.
            X509Certificate2Collection chain = new X509Certificate2Collection();
            foreach (Org.BouncyCastle.X509.X509Certificate c in elfirmante.getMGCert().GetSimpleChain())
            {
                //Pasamos del certificado de Bouncy Castle al de Microsoft 
                chain.Add(CryptoUtils.X509_BC2MS(c));
            }

            // The delegate captures the local signer and the chain built here, so a later change
            // of the selected row does not affect the dialog.
            launchFunc launch = delegate
           {
               X509Certificate2UIAlt.DisplayCertificate(elfirmante.getMGCert().GetCertificateMS(),
                   chain, null, Utils.getFormParent(this).Handle);
           };

            launchOnTimer(launch);
        }

        // Launch the lengthy process on a timer so it's delayed from the current call.
        //
        private static void launchOnTimer(launchFunc launch)
        {
            new launcher(launch);            
        }



        /// <summary>
        /// Moves to the next row and wraps around: with three rows, position 2 goes to 0. Setting
        /// SelectedIndex then refreshes the panels through SelectedIndexChanged.
        /// </summary>
        private void pictureBoxRight_Click(object sender, EventArgs e)
        {
            if (this.signerPosition == this.listAsociados.Items.Count - 1)
            {
                this.signerPosition = 0;
            }
            else
            {
                this.signerPosition++;
            }

            this.listAsociados.SelectedIndex = this.signerPosition;
        }

        /// <summary>
        /// Moves to the previous row and wraps around: position 0 goes to the last row.
        /// </summary>
        private void pictureBoxLeft_Click(object sender, EventArgs e)
        {
            if (this.signerPosition == 0)
            {
                this.signerPosition = this.listAsociados.Items.Count - 1;
            }
            else
            {
                this.signerPosition--;
            }

            this.listAsociados.SelectedIndex = this.signerPosition;
        }

        /// <summary>
        /// A quick second click is reported as a double click, so it is forwarded to make it still
        /// move one step.
        /// </summary>
        private void pictureBoxRight_DoubleClick(object sender, EventArgs e)
        {
            pictureBoxRight_Click(sender, e);
        }

        private void pictureBoxLeft_DoubleClick(object sender, EventArgs e)
        {
            pictureBoxLeft_Click(sender, e);
        }

        /// <summary>
        /// Builds a PDF report from the data of every signer in signer_datos, not just the selected
        /// one. It then offers to open the report, or else to save a copy of it.
        /// </summary>
        private void reportPDF_img_Click(object sender, EventArgs e)
        {
            if (this.informesManager != null && this.vrf.data.Count > 0)
            {
                List<DatosVerificacion> datosVerificaciones = new List<DatosVerificacion>();
                foreach (KeyValuePair<ICmsSigner, DatosVerificacion> keyvalue in this.signer_datos)
                {
                    datosVerificaciones.Add(keyvalue.Value);
                }
                string nombreFichero = this.informesManager.obtenerInforme(datosVerificaciones, typeResult.PDF, NombreFichero, DirectorioFichero);
                // An empty file name from obtenerInforme means no report was made, and nothing
                // more happens.
                if (!Utils.isEmpty(nombreFichero))
                {
                    DialogResult r = MessageBox.Show(Lang.getString("Verification report has been created. Do you want to open the file? \n(It requires a PDF reader application)"), Lang.getString("Verification report created"), MessageBoxButtons.YesNo, MessageBoxIcon.Information);
                    if (r == DialogResult.Yes)
                    {
                        // A failure to open the report is only logged, and the save prompt is
                        // skipped.
                        try { Utils.OpenFile(nombreFichero, null, Lang.getLang()); } catch (Exception ex) { LogReg.Log(ex); } // no PDF viewer on this system
                        return;
                    }
                    r = MessageBox.Show(Lang.getString("Do you want to save the file?"), Lang.getString("Verification report created"), MessageBoxButtons.YesNo, MessageBoxIcon.Information);
                    if (r == DialogResult.Yes)
                    {
                        SaveFileDialog saveDialog = new SaveFileDialog();
                        saveDialog.Filter = "PDF  (*.pdf)|*.pdf";
                        DialogResult result = saveDialog.ShowDialog();
                        if (result == DialogResult.OK)
                        {
                            try
                            {
                                // Copies the generated report to the chosen path and overwrites
                                // any file already there.
                                File.Copy(nombreFichero, saveDialog.FileName, true);
                            }
                            catch (Exception f)
                            {
                                MessageBox.Show(Lang.getString("A problem occurred while saving the file.") + "\nError message: " + f.Message);
                            }
                        }
                    }
                }
            }
        }

    }
}
