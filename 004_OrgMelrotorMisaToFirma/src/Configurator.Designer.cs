using Org.Melrotor.MisaTo.Firma.Properties;
namespace Org.Melrotor.MisaTo.Firma {
    partial class Configurator {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.Button aceptaBut;
        private System.Windows.Forms.Button cancelBut;
        internal System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabPage1;
        private System.Windows.Forms.TabPage tabPage2;
        private System.Windows.Forms.TabPage tabPage3;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox sURL;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox sPass;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox sUser;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox mPDF;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.TextBox lPDF;
        private System.Windows.Forms.PictureBox pictureBox2;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.TextBox nameCert;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Button verCerti;
        private System.Windows.Forms.Button confCert;
        private System.Windows.Forms.PictureBox pictureBox3;
        private System.Windows.Forms.TabPage tabPage4;
        private System.Windows.Forms.TextBox textCarp;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Button confCarp;
        private System.Windows.Forms.Button restabCarp;
        private System.Windows.Forms.PictureBox pictureBox4;
        private System.Windows.Forms.CheckBox defNativ;
        private System.Windows.Forms.TabPage tabPage5;
        private System.Windows.Forms.PictureBox pictureBox5;
        private System.Windows.Forms.Button restabBut;
        private System.Windows.Forms.Button resetDefPDF;
        private System.Windows.Forms.Button resetDefTS;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.TextBox csizeConf;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.Button restabAdvanced;
        private System.Windows.Forms.CheckBox checkAuth;
        private System.Windows.Forms.Button seeCarpet;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.CheckBox activChecks;
        private System.Windows.Forms.TabPage tabPage6;
        private System.Windows.Forms.CheckBox showSign;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.ComboBox positionsOp;
        private System.Windows.Forms.Button resetDefApp;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.PictureBox pictureBox6;
        private System.Windows.Forms.TabPage tabPage8;
        private System.Windows.Forms.TabPage tabPage7;
        private System.Windows.Forms.CheckBox enableLogSig;
        private System.Windows.Forms.Button resetDefSigLog;
        private System.Windows.Forms.TextBox rutaLogFirma;
        private System.Windows.Forms.Label label14;
        private System.Windows.Forms.PictureBox pictureBox7;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Button resetDefOutMode;
        private System.Windows.Forms.Label label15;
        private System.Windows.Forms.PictureBox pictureBox8;
        private System.Windows.Forms.RadioButton radioModeCustom;
        private System.Windows.Forms.RadioButton radioModeCustody;
        private System.Windows.Forms.RadioButton radioModeAuthen;
        private System.Windows.Forms.RadioButton radioModeSimple;
        private System.Windows.Forms.TextBox textExpression;
        private System.Windows.Forms.Label label16;
        private System.Windows.Forms.CheckBox checkStart;
        private System.Windows.Forms.RadioButton radioModeDefault;
        private System.Windows.Forms.Label label17;
        private System.Windows.Forms.TextBox passPDFBox;
        private System.Windows.Forms.Button applyBut;
        private System.Windows.Forms.TabPage tabPage9;
        private System.Windows.Forms.PictureBox pictureBox9;
        private System.Windows.Forms.CheckBox cancNoStamp;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.RadioButton basicSignRadio;
        private System.Windows.Forms.RadioButton extendedSignRadio;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.CheckBox cancNoRevocBox;
        private System.Windows.Forms.Label label19;
        private System.Windows.Forms.CheckBox usarServ;
        private System.Windows.Forms.RadioButton onlyReferencesSigRadio;
        private System.Windows.Forms.Label label20;
        private System.Windows.Forms.Label label21;
        private System.Windows.Forms.TextBox timeCacheBox;
        private System.Windows.Forms.ComboBox pagePosBox;
        private System.Windows.Forms.TextBox pageBox;
        private System.Windows.Forms.Button advPDFButton;
        private System.Windows.Forms.Label label22;
        private System.Windows.Forms.TextBox ImagePathBox;
        private System.Windows.Forms.Button pdfimageButton;
        private System.Windows.Forms.Button pdfRemoveImageButton;
        private System.Windows.Forms.Panel panelPDF;
        private System.Windows.Forms.Label label23;
        private System.Windows.Forms.CheckBox useOnlySignPurposeBox;
        private System.Windows.Forms.CheckBox cancExpiredCertBox;
        private System.Windows.Forms.CheckBox cancRevCertBox;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.CheckBox onlyImgCheckBox;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if(disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Configurator));
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.cancRevCertBox = new System.Windows.Forms.CheckBox();
            this.useOnlySignPurposeBox = new System.Windows.Forms.CheckBox();
            this.label21 = new System.Windows.Forms.Label();
            this.timeCacheBox = new System.Windows.Forms.TextBox();
            this.label20 = new System.Windows.Forms.Label();
            this.checkStart = new System.Windows.Forms.CheckBox();
            this.activChecks = new System.Windows.Forms.CheckBox();
            this.pictureBox3 = new System.Windows.Forms.PictureBox();
            this.restabBut = new System.Windows.Forms.Button();
            this.confCert = new System.Windows.Forms.Button();
            this.verCerti = new System.Windows.Forms.Button();
            this.nameCert = new System.Windows.Forms.TextBox();
            this.label7 = new System.Windows.Forms.Label();
            this.tabPage9 = new System.Windows.Forms.TabPage();
            this.cancExpiredCertBox = new System.Windows.Forms.CheckBox();
            this.usarServ = new System.Windows.Forms.CheckBox();
            this.label19 = new System.Windows.Forms.Label();
            this.button1 = new System.Windows.Forms.Button();
            this.cancNoRevocBox = new System.Windows.Forms.CheckBox();
            this.panel3 = new System.Windows.Forms.Panel();
            this.onlyReferencesSigRadio = new System.Windows.Forms.RadioButton();
            this.extendedSignRadio = new System.Windows.Forms.RadioButton();
            this.basicSignRadio = new System.Windows.Forms.RadioButton();
            this.pictureBox9 = new System.Windows.Forms.PictureBox();
            this.cancNoStamp = new System.Windows.Forms.CheckBox();
            this.tabPage3 = new System.Windows.Forms.TabPage();
            this.checkAuth = new System.Windows.Forms.CheckBox();
            this.resetDefTS = new System.Windows.Forms.Button();
            this.label3 = new System.Windows.Forms.Label();
            this.sPass = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.sUser = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.sURL = new System.Windows.Forms.TextBox();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.tabPage4 = new System.Windows.Forms.TabPage();
            this.label23 = new System.Windows.Forms.Label();
            this.seeCarpet = new System.Windows.Forms.Button();
            this.restabCarp = new System.Windows.Forms.Button();
            this.textCarp = new System.Windows.Forms.TextBox();
            this.label8 = new System.Windows.Forms.Label();
            this.confCarp = new System.Windows.Forms.Button();
            this.pictureBox4 = new System.Windows.Forms.PictureBox();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.passPDFBox = new System.Windows.Forms.TextBox();
            this.label17 = new System.Windows.Forms.Label();
            this.resetDefPDF = new System.Windows.Forms.Button();
            this.defNativ = new System.Windows.Forms.CheckBox();
            this.label5 = new System.Windows.Forms.Label();
            this.lPDF = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.mPDF = new System.Windows.Forms.TextBox();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.tabPage6 = new System.Windows.Forms.TabPage();
            this.panelPDF = new System.Windows.Forms.Panel();
            this.onlyImgCheckBox = new System.Windows.Forms.CheckBox();
            this.pdfRemoveImageButton = new System.Windows.Forms.Button();
            this.label12 = new System.Windows.Forms.Label();
            this.pdfimageButton = new System.Windows.Forms.Button();
            this.positionsOp = new System.Windows.Forms.ComboBox();
            this.label22 = new System.Windows.Forms.Label();
            this.label13 = new System.Windows.Forms.Label();
            this.ImagePathBox = new System.Windows.Forms.TextBox();
            this.pagePosBox = new System.Windows.Forms.ComboBox();
            this.advPDFButton = new System.Windows.Forms.Button();
            this.pageBox = new System.Windows.Forms.TextBox();
            this.resetDefApp = new System.Windows.Forms.Button();
            this.showSign = new System.Windows.Forms.CheckBox();
            this.pictureBox6 = new System.Windows.Forms.PictureBox();
            this.tabPage8 = new System.Windows.Forms.TabPage();
            this.textExpression = new System.Windows.Forms.TextBox();
            this.resetDefOutMode = new System.Windows.Forms.Button();
            this.panel2 = new System.Windows.Forms.Panel();
            this.radioModeDefault = new System.Windows.Forms.RadioButton();
            this.label16 = new System.Windows.Forms.Label();
            this.radioModeCustom = new System.Windows.Forms.RadioButton();
            this.radioModeCustody = new System.Windows.Forms.RadioButton();
            this.radioModeAuthen = new System.Windows.Forms.RadioButton();
            this.radioModeSimple = new System.Windows.Forms.RadioButton();
            this.pictureBox8 = new System.Windows.Forms.PictureBox();
            this.tabPage7 = new System.Windows.Forms.TabPage();
            this.label15 = new System.Windows.Forms.Label();
            this.enableLogSig = new System.Windows.Forms.CheckBox();
            this.resetDefSigLog = new System.Windows.Forms.Button();
            this.rutaLogFirma = new System.Windows.Forms.TextBox();
            this.label14 = new System.Windows.Forms.Label();
            this.pictureBox7 = new System.Windows.Forms.PictureBox();
            this.tabPage5 = new System.Windows.Forms.TabPage();
            this.label9 = new System.Windows.Forms.Label();
            this.label11 = new System.Windows.Forms.Label();
            this.restabAdvanced = new System.Windows.Forms.Button();
            this.label10 = new System.Windows.Forms.Label();
            this.csizeConf = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.pictureBox5 = new System.Windows.Forms.PictureBox();
            this.aceptaBut = new System.Windows.Forms.Button();
            this.cancelBut = new System.Windows.Forms.Button();
            this.applyBut = new System.Windows.Forms.Button();
            this.tabControl1.SuspendLayout();
            this.tabPage1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).BeginInit();
            this.tabPage9.SuspendLayout();
            this.panel3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox9)).BeginInit();
            this.tabPage3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.tabPage4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox4)).BeginInit();
            this.tabPage2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
            this.tabPage6.SuspendLayout();
            this.panelPDF.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox6)).BeginInit();
            this.tabPage8.SuspendLayout();
            this.panel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox8)).BeginInit();
            this.tabPage7.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox7)).BeginInit();
            this.tabPage5.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox5)).BeginInit();
            this.SuspendLayout();
            // 
            // tabControl1
            // 
            resources.ApplyResources(this.tabControl1, "tabControl1");
            this.tabControl1.BackgroundImage = null;
            this.tabControl1.Controls.Add(this.tabPage1);
            this.tabControl1.Controls.Add(this.tabPage9);
            this.tabControl1.Controls.Add(this.tabPage3);
            this.tabControl1.Controls.Add(this.tabPage4);
            this.tabControl1.Controls.Add(this.tabPage2);
            this.tabControl1.Controls.Add(this.tabPage6);
            this.tabControl1.Controls.Add(this.tabPage8);
            this.tabControl1.Controls.Add(this.tabPage7);
            this.tabControl1.Controls.Add(this.tabPage5);
            this.tabControl1.Multiline = true;
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            // 
            // tabPage1
            // 
            resources.ApplyResources(this.tabPage1, "tabPage1");
            this.tabPage1.BackColor = System.Drawing.SystemColors.Control;
            this.tabPage1.BackgroundImage = null;
            this.tabPage1.Controls.Add(this.cancRevCertBox);
            this.tabPage1.Controls.Add(this.useOnlySignPurposeBox);
            this.tabPage1.Controls.Add(this.label21);
            this.tabPage1.Controls.Add(this.timeCacheBox);
            this.tabPage1.Controls.Add(this.label20);
            this.tabPage1.Controls.Add(this.checkStart);
            this.tabPage1.Controls.Add(this.activChecks);
            this.tabPage1.Controls.Add(this.pictureBox3);
            this.tabPage1.Controls.Add(this.restabBut);
            this.tabPage1.Controls.Add(this.confCert);
            this.tabPage1.Controls.Add(this.verCerti);
            this.tabPage1.Controls.Add(this.nameCert);
            this.tabPage1.Controls.Add(this.label7);
            this.tabPage1.Name = "tabPage1";
            // 
            // cancRevCertBox
            // 
            resources.ApplyResources(this.cancRevCertBox, "cancRevCertBox");
            this.cancRevCertBox.BackgroundImage = null;
            this.cancRevCertBox.Name = "cancRevCertBox";
            this.cancRevCertBox.UseVisualStyleBackColor = true;
            this.cancRevCertBox.CheckedChanged += new System.EventHandler(this.onlySignPurposeBox_CheckedChanged);
            // 
            // useOnlySignPurposeBox
            // 
            resources.ApplyResources(this.useOnlySignPurposeBox, "useOnlySignPurposeBox");
            this.useOnlySignPurposeBox.BackgroundImage = null;
            this.useOnlySignPurposeBox.Name = "useOnlySignPurposeBox";
            this.useOnlySignPurposeBox.UseVisualStyleBackColor = true;
            this.useOnlySignPurposeBox.CheckedChanged += new System.EventHandler(this.onlySignPurposeBox_CheckedChanged);
            // 
            // label21
            // 
            resources.ApplyResources(this.label21, "label21");
            this.label21.Name = "label21";
            // 
            // timeCacheBox
            // 
            resources.ApplyResources(this.timeCacheBox, "timeCacheBox");
            this.timeCacheBox.BackgroundImage = null;
            this.timeCacheBox.Name = "timeCacheBox";
            this.timeCacheBox.TextChanged += new System.EventHandler(this.timeCacheBox_TextChanged);
            this.timeCacheBox.Leave += new System.EventHandler(this.timeCacheBox_Leave);
            // 
            // label20
            // 
            resources.ApplyResources(this.label20, "label20");
            this.label20.Name = "label20";
            // 
            // checkStart
            // 
            resources.ApplyResources(this.checkStart, "checkStart");
            this.checkStart.BackgroundImage = null;
            this.checkStart.Name = "checkStart";
            this.checkStart.UseVisualStyleBackColor = true;
            this.checkStart.CheckedChanged += new System.EventHandler(this.activChecks_CheckedChanged);
            // 
            // activChecks
            // 
            resources.ApplyResources(this.activChecks, "activChecks");
            this.activChecks.BackgroundImage = null;
            this.activChecks.Checked = true;
            this.activChecks.CheckState = System.Windows.Forms.CheckState.Checked;
            this.activChecks.Name = "activChecks";
            this.activChecks.UseVisualStyleBackColor = true;
            this.activChecks.CheckedChanged += new System.EventHandler(this.activChecks_CheckedChanged);
            // 
            // pictureBox3
            // 
            resources.ApplyResources(this.pictureBox3, "pictureBox3");
            this.pictureBox3.BackgroundImage = null;
            this.pictureBox3.Image = global::Org.Melrotor.MisaTo.Firma.Properties.Resources.configurar_certificado;
            this.pictureBox3.ImageLocation = null;
            this.pictureBox3.Name = "pictureBox3";
            this.pictureBox3.TabStop = false;
            // 
            // restabBut
            // 
            resources.ApplyResources(this.restabBut, "restabBut");
            this.restabBut.BackgroundImage = null;
            this.restabBut.Name = "restabBut";
            this.restabBut.UseVisualStyleBackColor = true;
            this.restabBut.Click += new System.EventHandler(this.resetCertConf_Click);
            // 
            // confCert
            // 
            resources.ApplyResources(this.confCert, "confCert");
            this.confCert.BackgroundImage = null;
            this.confCert.Name = "confCert";
            this.confCert.UseVisualStyleBackColor = true;
            this.confCert.Click += new System.EventHandler(this.confCert_Click);
            // 
            // verCerti
            // 
            resources.ApplyResources(this.verCerti, "verCerti");
            this.verCerti.BackgroundImage = null;
            this.verCerti.Name = "verCerti";
            this.verCerti.UseVisualStyleBackColor = true;
            this.verCerti.Click += new System.EventHandler(this.verCerti_Click);
            // 
            // nameCert
            // 
            resources.ApplyResources(this.nameCert, "nameCert");
            this.nameCert.BackgroundImage = null;
            this.nameCert.Name = "nameCert";
            this.nameCert.ReadOnly = true;
            this.nameCert.GotFocus += new System.EventHandler(this.nameCert_GotFocus);
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            // 
            // tabPage9
            // 
            resources.ApplyResources(this.tabPage9, "tabPage9");
            this.tabPage9.BackgroundImage = null;
            this.tabPage9.Controls.Add(this.cancExpiredCertBox);
            this.tabPage9.Controls.Add(this.usarServ);
            this.tabPage9.Controls.Add(this.label19);
            this.tabPage9.Controls.Add(this.button1);
            this.tabPage9.Controls.Add(this.cancNoRevocBox);
            this.tabPage9.Controls.Add(this.panel3);
            this.tabPage9.Controls.Add(this.pictureBox9);
            this.tabPage9.Controls.Add(this.cancNoStamp);
            this.tabPage9.Name = "tabPage9";
            this.tabPage9.UseVisualStyleBackColor = true;
            // 
            // cancExpiredCertBox
            // 
            resources.ApplyResources(this.cancExpiredCertBox, "cancExpiredCertBox");
            this.cancExpiredCertBox.BackgroundImage = null;
            this.cancExpiredCertBox.Name = "cancExpiredCertBox";
            this.cancExpiredCertBox.UseVisualStyleBackColor = true;
            this.cancExpiredCertBox.CheckedChanged += new System.EventHandler(this.cancExporRevokedBox_CheckedChanged);
            // 
            // usarServ
            // 
            resources.ApplyResources(this.usarServ, "usarServ");
            this.usarServ.BackgroundImage = null;
            this.usarServ.Name = "usarServ";
            this.usarServ.UseVisualStyleBackColor = true;
            this.usarServ.CheckedChanged += new System.EventHandler(this.usarServ_CheckedChanged_2);
            // 
            // label19
            // 
            resources.ApplyResources(this.label19, "label19");
            this.label19.ForeColor = System.Drawing.Color.Green;
            this.label19.Name = "label19";
            // 
            // button1
            // 
            resources.ApplyResources(this.button1, "button1");
            this.button1.BackgroundImage = null;
            this.button1.Name = "button1";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.resetSignConf_Click);
            // 
            // cancNoRevocBox
            // 
            resources.ApplyResources(this.cancNoRevocBox, "cancNoRevocBox");
            this.cancNoRevocBox.BackgroundImage = null;
            this.cancNoRevocBox.Name = "cancNoRevocBox";
            this.cancNoRevocBox.UseVisualStyleBackColor = true;
            this.cancNoRevocBox.CheckedChanged += new System.EventHandler(this.cancNoRevocBox_CheckedChanged);
            // 
            // panel3
            // 
            resources.ApplyResources(this.panel3, "panel3");
            this.panel3.BackgroundImage = null;
            this.panel3.Controls.Add(this.onlyReferencesSigRadio);
            this.panel3.Controls.Add(this.extendedSignRadio);
            this.panel3.Controls.Add(this.basicSignRadio);
            this.panel3.Name = "panel3";
            // 
            // onlyReferencesSigRadio
            // 
            resources.ApplyResources(this.onlyReferencesSigRadio, "onlyReferencesSigRadio");
            this.onlyReferencesSigRadio.BackgroundImage = null;
            this.onlyReferencesSigRadio.Name = "onlyReferencesSigRadio";
            this.onlyReferencesSigRadio.TabStop = true;
            this.onlyReferencesSigRadio.UseVisualStyleBackColor = true;
            this.onlyReferencesSigRadio.CheckedChanged += new System.EventHandler(this.onlyReferencesSigRadio_CheckedChanged);
            // 
            // extendedSignRadio
            // 
            resources.ApplyResources(this.extendedSignRadio, "extendedSignRadio");
            this.extendedSignRadio.BackgroundImage = null;
            this.extendedSignRadio.Name = "extendedSignRadio";
            this.extendedSignRadio.TabStop = true;
            this.extendedSignRadio.UseVisualStyleBackColor = true;
            this.extendedSignRadio.CheckedChanged += new System.EventHandler(this.extendedSignRadio_CheckedChanged);
            // 
            // basicSignRadio
            // 
            resources.ApplyResources(this.basicSignRadio, "basicSignRadio");
            this.basicSignRadio.BackgroundImage = null;
            this.basicSignRadio.Name = "basicSignRadio";
            this.basicSignRadio.TabStop = true;
            this.basicSignRadio.UseVisualStyleBackColor = true;
            this.basicSignRadio.CheckedChanged += new System.EventHandler(this.basicSignRadio_CheckedChanged);
            // 
            // pictureBox9
            // 
            resources.ApplyResources(this.pictureBox9, "pictureBox9");
            this.pictureBox9.BackgroundImage = null;
            this.pictureBox9.Image = global::Org.Melrotor.MisaTo.Firma.Properties.Resources.configurar_firma;
            this.pictureBox9.ImageLocation = null;
            this.pictureBox9.Name = "pictureBox9";
            this.pictureBox9.TabStop = false;
            // 
            // cancNoStamp
            // 
            resources.ApplyResources(this.cancNoStamp, "cancNoStamp");
            this.cancNoStamp.BackgroundImage = null;
            this.cancNoStamp.Name = "cancNoStamp";
            this.cancNoStamp.UseVisualStyleBackColor = true;
            this.cancNoStamp.CheckedChanged += new System.EventHandler(this.cancNoStamp_CheckedChanged);
            // 
            // tabPage3
            // 
            resources.ApplyResources(this.tabPage3, "tabPage3");
            this.tabPage3.BackgroundImage = null;
            this.tabPage3.Controls.Add(this.checkAuth);
            this.tabPage3.Controls.Add(this.resetDefTS);
            this.tabPage3.Controls.Add(this.label3);
            this.tabPage3.Controls.Add(this.sPass);
            this.tabPage3.Controls.Add(this.label2);
            this.tabPage3.Controls.Add(this.sUser);
            this.tabPage3.Controls.Add(this.label1);
            this.tabPage3.Controls.Add(this.sURL);
            this.tabPage3.Controls.Add(this.pictureBox1);
            this.tabPage3.Name = "tabPage3";
            this.tabPage3.UseVisualStyleBackColor = true;
            // 
            // checkAuth
            // 
            resources.ApplyResources(this.checkAuth, "checkAuth");
            this.checkAuth.BackgroundImage = null;
            this.checkAuth.Checked = true;
            this.checkAuth.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkAuth.Name = "checkAuth";
            this.checkAuth.UseVisualStyleBackColor = true;
            this.checkAuth.CheckedChanged += new System.EventHandler(this.checkAuth_CheckedChanged);
            // 
            // resetDefTS
            // 
            resources.ApplyResources(this.resetDefTS, "resetDefTS");
            this.resetDefTS.BackgroundImage = null;
            this.resetDefTS.Name = "resetDefTS";
            this.resetDefTS.UseVisualStyleBackColor = true;
            this.resetDefTS.Click += new System.EventHandler(this.resetTimeStampConf_Click);
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // sPass
            // 
            resources.ApplyResources(this.sPass, "sPass");
            this.sPass.BackgroundImage = null;
            this.sPass.Name = "sPass";
            this.sPass.UseSystemPasswordChar = true;
            this.sPass.TextChanged += new System.EventHandler(this.sPass_TextChanged);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // sUser
            // 
            resources.ApplyResources(this.sUser, "sUser");
            this.sUser.BackgroundImage = null;
            this.sUser.Name = "sUser";
            this.sUser.TextChanged += new System.EventHandler(this.sUser_TextChanged);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // sURL
            // 
            resources.ApplyResources(this.sURL, "sURL");
            this.sURL.BackgroundImage = null;
            this.sURL.Name = "sURL";
            this.sURL.TextChanged += new System.EventHandler(this.sURL_TextChanged);
            // 
            // pictureBox1
            // 
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.BackgroundImage = null;
            this.pictureBox1.Image = global::Org.Melrotor.MisaTo.Firma.Properties.Resources.configurar_tiempo;
            this.pictureBox1.ImageLocation = null;
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.TabStop = false;
            // 
            // tabPage4
            // 
            resources.ApplyResources(this.tabPage4, "tabPage4");
            this.tabPage4.BackgroundImage = null;
            this.tabPage4.Controls.Add(this.label23);
            this.tabPage4.Controls.Add(this.seeCarpet);
            this.tabPage4.Controls.Add(this.restabCarp);
            this.tabPage4.Controls.Add(this.textCarp);
            this.tabPage4.Controls.Add(this.label8);
            this.tabPage4.Controls.Add(this.confCarp);
            this.tabPage4.Controls.Add(this.pictureBox4);
            this.tabPage4.Name = "tabPage4";
            this.tabPage4.UseVisualStyleBackColor = true;
            // 
            // label23
            // 
            resources.ApplyResources(this.label23, "label23");
            this.label23.ForeColor = System.Drawing.Color.DarkGreen;
            this.label23.Name = "label23";
            // 
            // seeCarpet
            // 
            resources.ApplyResources(this.seeCarpet, "seeCarpet");
            this.seeCarpet.BackgroundImage = null;
            this.seeCarpet.Name = "seeCarpet";
            this.seeCarpet.UseVisualStyleBackColor = true;
            this.seeCarpet.Click += new System.EventHandler(this.seeCarpet_Click);
            // 
            // restabCarp
            // 
            resources.ApplyResources(this.restabCarp, "restabCarp");
            this.restabCarp.BackgroundImage = null;
            this.restabCarp.Name = "restabCarp";
            this.restabCarp.UseVisualStyleBackColor = true;
            this.restabCarp.Click += new System.EventHandler(this.resetOutputDir_Click);
            // 
            // textCarp
            // 
            resources.ApplyResources(this.textCarp, "textCarp");
            this.textCarp.BackgroundImage = null;
            this.textCarp.Name = "textCarp";
            this.textCarp.ReadOnly = true;
            this.textCarp.TextChanged += new System.EventHandler(this.textCarp_TextChanged);
            // 
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.Name = "label8";
            // 
            // confCarp
            // 
            resources.ApplyResources(this.confCarp, "confCarp");
            this.confCarp.BackgroundImage = null;
            this.confCarp.Name = "confCarp";
            this.confCarp.UseVisualStyleBackColor = true;
            this.confCarp.Click += new System.EventHandler(this.confOutputDir_Click);
            // 
            // pictureBox4
            // 
            resources.ApplyResources(this.pictureBox4, "pictureBox4");
            this.pictureBox4.BackgroundImage = null;
            this.pictureBox4.Image = global::Org.Melrotor.MisaTo.Firma.Properties.Resources.conf_carpetaguardar;
            this.pictureBox4.ImageLocation = null;
            this.pictureBox4.Name = "pictureBox4";
            this.pictureBox4.TabStop = false;
            // 
            // tabPage2
            // 
            resources.ApplyResources(this.tabPage2, "tabPage2");
            this.tabPage2.BackgroundImage = null;
            this.tabPage2.Controls.Add(this.passPDFBox);
            this.tabPage2.Controls.Add(this.label17);
            this.tabPage2.Controls.Add(this.resetDefPDF);
            this.tabPage2.Controls.Add(this.defNativ);
            this.tabPage2.Controls.Add(this.label5);
            this.tabPage2.Controls.Add(this.lPDF);
            this.tabPage2.Controls.Add(this.label4);
            this.tabPage2.Controls.Add(this.mPDF);
            this.tabPage2.Controls.Add(this.pictureBox2);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.UseVisualStyleBackColor = true;
            // 
            // passPDFBox
            // 
            resources.ApplyResources(this.passPDFBox, "passPDFBox");
            this.passPDFBox.BackgroundImage = null;
            this.passPDFBox.Name = "passPDFBox";
            this.passPDFBox.UseSystemPasswordChar = true;
            this.passPDFBox.TextChanged += new System.EventHandler(this.passPDFBox_TextChanged);
            // 
            // label17
            // 
            resources.ApplyResources(this.label17, "label17");
            this.label17.Name = "label17";
            // 
            // resetDefPDF
            // 
            resources.ApplyResources(this.resetDefPDF, "resetDefPDF");
            this.resetDefPDF.BackgroundImage = null;
            this.resetDefPDF.Name = "resetDefPDF";
            this.resetDefPDF.UseVisualStyleBackColor = true;
            this.resetDefPDF.Click += new System.EventHandler(this.resetPDFConf_Click);
            // 
            // defNativ
            // 
            resources.ApplyResources(this.defNativ, "defNativ");
            this.defNativ.BackgroundImage = null;
            this.defNativ.Name = "defNativ";
            this.defNativ.UseVisualStyleBackColor = true;
            this.defNativ.CheckedChanged += new System.EventHandler(this.defNativ_CheckedChanged);
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // lPDF
            // 
            resources.ApplyResources(this.lPDF, "lPDF");
            this.lPDF.BackgroundImage = null;
            this.lPDF.Name = "lPDF";
            this.lPDF.TextChanged += new System.EventHandler(this.lPDF_TextChanged);
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // mPDF
            // 
            resources.ApplyResources(this.mPDF, "mPDF");
            this.mPDF.BackgroundImage = null;
            this.mPDF.Name = "mPDF";
            this.mPDF.TextChanged += new System.EventHandler(this.mPDF_TextChanged);
            // 
            // pictureBox2
            // 
            resources.ApplyResources(this.pictureBox2, "pictureBox2");
            this.pictureBox2.BackgroundImage = null;
            this.pictureBox2.Image = global::Org.Melrotor.MisaTo.Firma.Properties.Resources.configurar_pdf;
            this.pictureBox2.ImageLocation = null;
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.TabStop = false;
            // 
            // tabPage6
            // 
            resources.ApplyResources(this.tabPage6, "tabPage6");
            this.tabPage6.BackgroundImage = null;
            this.tabPage6.Controls.Add(this.panelPDF);
            this.tabPage6.Controls.Add(this.resetDefApp);
            this.tabPage6.Controls.Add(this.showSign);
            this.tabPage6.Controls.Add(this.pictureBox6);
            this.tabPage6.Name = "tabPage6";
            this.tabPage6.UseVisualStyleBackColor = true;
            // 
            // panelPDF
            // 
            resources.ApplyResources(this.panelPDF, "panelPDF");
            this.panelPDF.BackColor = System.Drawing.Color.Transparent;
            this.panelPDF.BackgroundImage = null;
            this.panelPDF.Controls.Add(this.onlyImgCheckBox);
            this.panelPDF.Controls.Add(this.pdfRemoveImageButton);
            this.panelPDF.Controls.Add(this.label12);
            this.panelPDF.Controls.Add(this.pdfimageButton);
            this.panelPDF.Controls.Add(this.positionsOp);
            this.panelPDF.Controls.Add(this.label22);
            this.panelPDF.Controls.Add(this.label13);
            this.panelPDF.Controls.Add(this.ImagePathBox);
            this.panelPDF.Controls.Add(this.pagePosBox);
            this.panelPDF.Controls.Add(this.advPDFButton);
            this.panelPDF.Controls.Add(this.pageBox);
            this.panelPDF.Name = "panelPDF";
            // 
            // onlyImgCheckBox
            // 
            resources.ApplyResources(this.onlyImgCheckBox, "onlyImgCheckBox");
            this.onlyImgCheckBox.BackgroundImage = null;
            this.onlyImgCheckBox.Name = "onlyImgCheckBox";
            this.onlyImgCheckBox.UseVisualStyleBackColor = true;
            this.onlyImgCheckBox.CheckedChanged += new System.EventHandler(this.onlyImgCheckBox_CheckedChanged);
            // 
            // pdfRemoveImageButton
            // 
            resources.ApplyResources(this.pdfRemoveImageButton, "pdfRemoveImageButton");
            this.pdfRemoveImageButton.BackgroundImage = null;
            this.pdfRemoveImageButton.Name = "pdfRemoveImageButton";
            this.pdfRemoveImageButton.UseVisualStyleBackColor = true;
            this.pdfRemoveImageButton.Click += new System.EventHandler(this.PDFRemoveImageButton_Click);
            // 
            // label12
            // 
            resources.ApplyResources(this.label12, "label12");
            this.label12.Name = "label12";
            // 
            // pdfimageButton
            // 
            resources.ApplyResources(this.pdfimageButton, "pdfimageButton");
            this.pdfimageButton.BackgroundImage = null;
            this.pdfimageButton.Name = "pdfimageButton";
            this.pdfimageButton.UseVisualStyleBackColor = true;
            this.pdfimageButton.Click += new System.EventHandler(this.PDFimagebutton_Click);
            // 
            // positionsOp
            // 
            resources.ApplyResources(this.positionsOp, "positionsOp");
            this.positionsOp.BackgroundImage = null;
            this.positionsOp.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.positionsOp.FormattingEnabled = true;
            this.positionsOp.Items.AddRange(new object[] {
            resources.GetString("positionsOp.Items"),
            resources.GetString("positionsOp.Items1"),
            resources.GetString("positionsOp.Items2"),
            resources.GetString("positionsOp.Items3"),
            resources.GetString("positionsOp.Items4"),
            resources.GetString("positionsOp.Items5"),
            resources.GetString("positionsOp.Items6")});
            this.positionsOp.Name = "positionsOp";
            this.positionsOp.SelectedIndexChanged += new System.EventHandler(this.positionsOp_SelectedIndexChanged);
            this.positionsOp.SelectedValueChanged += new System.EventHandler(this.positionsOp_SelectedValueChanged);
            // 
            // label22
            // 
            resources.ApplyResources(this.label22, "label22");
            this.label22.Name = "label22";
            // 
            // label13
            // 
            resources.ApplyResources(this.label13, "label13");
            this.label13.Name = "label13";
            // 
            // ImagePathBox
            // 
            resources.ApplyResources(this.ImagePathBox, "ImagePathBox");
            this.ImagePathBox.BackgroundImage = null;
            this.ImagePathBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.ImagePathBox.Name = "ImagePathBox";
            this.ImagePathBox.ReadOnly = true;
            // 
            // pagePosBox
            // 
            resources.ApplyResources(this.pagePosBox, "pagePosBox");
            this.pagePosBox.BackgroundImage = null;
            this.pagePosBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.pagePosBox.FormattingEnabled = true;
            this.pagePosBox.Items.AddRange(new object[] {
            resources.GetString("pagePosBox.Items"),
            resources.GetString("pagePosBox.Items1"),
            resources.GetString("pagePosBox.Items2")});
            this.pagePosBox.Name = "pagePosBox";
            this.pagePosBox.SelectedIndexChanged += new System.EventHandler(this.pagePosBox_SelectedIndexChanged);
            // 
            // advPDFButton
            // 
            resources.ApplyResources(this.advPDFButton, "advPDFButton");
            this.advPDFButton.BackgroundImage = null;
            this.advPDFButton.Name = "advPDFButton";
            this.advPDFButton.UseVisualStyleBackColor = true;
            this.advPDFButton.Click += new System.EventHandler(this.advPDFButton_Click);
            // 
            // pageBox
            // 
            resources.ApplyResources(this.pageBox, "pageBox");
            this.pageBox.BackgroundImage = null;
            this.pageBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pageBox.Name = "pageBox";
            this.pageBox.Leave += new System.EventHandler(this.pageBox_Leave);
            // 
            // resetDefApp
            // 
            resources.ApplyResources(this.resetDefApp, "resetDefApp");
            this.resetDefApp.BackgroundImage = null;
            this.resetDefApp.Name = "resetDefApp";
            this.resetDefApp.UseVisualStyleBackColor = true;
            this.resetDefApp.Click += new System.EventHandler(this.resetDefApp_Click);
            // 
            // showSign
            // 
            resources.ApplyResources(this.showSign, "showSign");
            this.showSign.BackgroundImage = null;
            this.showSign.Name = "showSign";
            this.showSign.UseVisualStyleBackColor = true;
            this.showSign.CheckedChanged += new System.EventHandler(this.showSign_CheckedChanged);
            // 
            // pictureBox6
            // 
            resources.ApplyResources(this.pictureBox6, "pictureBox6");
            this.pictureBox6.BackgroundImage = null;
            this.pictureBox6.Image = global::Org.Melrotor.MisaTo.Firma.Properties.Resources.conf_opcionespsd;
            this.pictureBox6.ImageLocation = null;
            this.pictureBox6.Name = "pictureBox6";
            this.pictureBox6.TabStop = false;
            // 
            // tabPage8
            // 
            resources.ApplyResources(this.tabPage8, "tabPage8");
            this.tabPage8.BackgroundImage = null;
            this.tabPage8.Controls.Add(this.textExpression);
            this.tabPage8.Controls.Add(this.resetDefOutMode);
            this.tabPage8.Controls.Add(this.panel2);
            this.tabPage8.Controls.Add(this.pictureBox8);
            this.tabPage8.Name = "tabPage8";
            this.tabPage8.UseVisualStyleBackColor = true;
            // 
            // textExpression
            // 
            resources.ApplyResources(this.textExpression, "textExpression");
            this.textExpression.BackColor = System.Drawing.Color.LightYellow;
            this.textExpression.BackgroundImage = null;
            this.textExpression.Name = "textExpression";
            this.textExpression.TextChanged += new System.EventHandler(this.textExpression_TextChanged);
            // 
            // resetDefOutMode
            // 
            resources.ApplyResources(this.resetDefOutMode, "resetDefOutMode");
            this.resetDefOutMode.BackgroundImage = null;
            this.resetDefOutMode.Cursor = System.Windows.Forms.Cursors.Hand;
            this.resetDefOutMode.Name = "resetDefOutMode";
            this.resetDefOutMode.UseVisualStyleBackColor = true;
            this.resetDefOutMode.Click += new System.EventHandler(this.resetOututMode_Click);
            // 
            // panel2
            // 
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.BackgroundImage = null;
            this.panel2.Controls.Add(this.radioModeDefault);
            this.panel2.Controls.Add(this.label16);
            this.panel2.Controls.Add(this.radioModeCustom);
            this.panel2.Controls.Add(this.radioModeCustody);
            this.panel2.Controls.Add(this.radioModeAuthen);
            this.panel2.Controls.Add(this.radioModeSimple);
            this.panel2.Name = "panel2";
            // 
            // radioModeDefault
            // 
            resources.ApplyResources(this.radioModeDefault, "radioModeDefault");
            this.radioModeDefault.BackgroundImage = null;
            this.radioModeDefault.Name = "radioModeDefault";
            this.radioModeDefault.TabStop = true;
            this.radioModeDefault.UseVisualStyleBackColor = true;
            this.radioModeDefault.CheckedChanged += new System.EventHandler(this.outputMode_CheckedChanged);
            // 
            // label16
            // 
            resources.ApplyResources(this.label16, "label16");
            this.label16.ForeColor = System.Drawing.Color.DarkGreen;
            this.label16.Name = "label16";
            // 
            // radioModeCustom
            // 
            resources.ApplyResources(this.radioModeCustom, "radioModeCustom");
            this.radioModeCustom.BackgroundImage = null;
            this.radioModeCustom.Name = "radioModeCustom";
            this.radioModeCustom.TabStop = true;
            this.radioModeCustom.UseVisualStyleBackColor = true;
            this.radioModeCustom.CheckedChanged += new System.EventHandler(this.outputMode_CheckedChanged);
            // 
            // radioModeCustody
            // 
            resources.ApplyResources(this.radioModeCustody, "radioModeCustody");
            this.radioModeCustody.BackgroundImage = null;
            this.radioModeCustody.Name = "radioModeCustody";
            this.radioModeCustody.TabStop = true;
            this.radioModeCustody.UseVisualStyleBackColor = true;
            this.radioModeCustody.CheckedChanged += new System.EventHandler(this.outputMode_CheckedChanged);
            // 
            // radioModeAuthen
            // 
            resources.ApplyResources(this.radioModeAuthen, "radioModeAuthen");
            this.radioModeAuthen.BackgroundImage = null;
            this.radioModeAuthen.Name = "radioModeAuthen";
            this.radioModeAuthen.TabStop = true;
            this.radioModeAuthen.UseVisualStyleBackColor = true;
            this.radioModeAuthen.CheckedChanged += new System.EventHandler(this.outputMode_CheckedChanged);
            // 
            // radioModeSimple
            // 
            resources.ApplyResources(this.radioModeSimple, "radioModeSimple");
            this.radioModeSimple.BackgroundImage = null;
            this.radioModeSimple.Name = "radioModeSimple";
            this.radioModeSimple.TabStop = true;
            this.radioModeSimple.UseVisualStyleBackColor = true;
            this.radioModeSimple.CheckedChanged += new System.EventHandler(this.outputMode_CheckedChanged);
            // 
            // pictureBox8
            // 
            resources.ApplyResources(this.pictureBox8, "pictureBox8");
            this.pictureBox8.BackgroundImage = null;
            this.pictureBox8.Image = global::Org.Melrotor.MisaTo.Firma.Properties.Resources.conf_renombrar;
            this.pictureBox8.ImageLocation = null;
            this.pictureBox8.Name = "pictureBox8";
            this.pictureBox8.TabStop = false;
            // 
            // tabPage7
            // 
            resources.ApplyResources(this.tabPage7, "tabPage7");
            this.tabPage7.BackgroundImage = null;
            this.tabPage7.Controls.Add(this.label15);
            this.tabPage7.Controls.Add(this.enableLogSig);
            this.tabPage7.Controls.Add(this.resetDefSigLog);
            this.tabPage7.Controls.Add(this.rutaLogFirma);
            this.tabPage7.Controls.Add(this.label14);
            this.tabPage7.Controls.Add(this.pictureBox7);
            this.tabPage7.Name = "tabPage7";
            this.tabPage7.UseVisualStyleBackColor = true;
            // 
            // label15
            // 
            resources.ApplyResources(this.label15, "label15");
            this.label15.ForeColor = System.Drawing.Color.DarkGreen;
            this.label15.Name = "label15";
            // 
            // enableLogSig
            // 
            resources.ApplyResources(this.enableLogSig, "enableLogSig");
            this.enableLogSig.BackgroundImage = null;
            this.enableLogSig.Name = "enableLogSig";
            this.enableLogSig.UseVisualStyleBackColor = true;
            this.enableLogSig.CheckedChanged += new System.EventHandler(this.enableLogSig_CheckedChanged);
            // 
            // resetDefSigLog
            // 
            resources.ApplyResources(this.resetDefSigLog, "resetDefSigLog");
            this.resetDefSigLog.BackgroundImage = null;
            this.resetDefSigLog.Cursor = System.Windows.Forms.Cursors.Hand;
            this.resetDefSigLog.Name = "resetDefSigLog";
            this.resetDefSigLog.UseVisualStyleBackColor = true;
            this.resetDefSigLog.Click += new System.EventHandler(this.resetSigLogConf_Click);
            // 
            // rutaLogFirma
            // 
            resources.ApplyResources(this.rutaLogFirma, "rutaLogFirma");
            this.rutaLogFirma.BackColor = System.Drawing.Color.LightYellow;
            this.rutaLogFirma.BackgroundImage = null;
            this.rutaLogFirma.Name = "rutaLogFirma";
            this.rutaLogFirma.TextChanged += new System.EventHandler(this.rutaLogFirma_TextChanged);
            // 
            // label14
            // 
            resources.ApplyResources(this.label14, "label14");
            this.label14.Name = "label14";
            // 
            // pictureBox7
            // 
            resources.ApplyResources(this.pictureBox7, "pictureBox7");
            this.pictureBox7.BackgroundImage = null;
            this.pictureBox7.Image = global::Org.Melrotor.MisaTo.Firma.Properties.Resources.conf_guardarlog;
            this.pictureBox7.ImageLocation = null;
            this.pictureBox7.Name = "pictureBox7";
            this.pictureBox7.TabStop = false;
            // 
            // tabPage5
            // 
            resources.ApplyResources(this.tabPage5, "tabPage5");
            this.tabPage5.BackgroundImage = null;
            this.tabPage5.Controls.Add(this.label9);
            this.tabPage5.Controls.Add(this.label11);
            this.tabPage5.Controls.Add(this.restabAdvanced);
            this.tabPage5.Controls.Add(this.label10);
            this.tabPage5.Controls.Add(this.csizeConf);
            this.tabPage5.Controls.Add(this.label6);
            this.tabPage5.Controls.Add(this.pictureBox5);
            this.tabPage5.Name = "tabPage5";
            this.tabPage5.UseVisualStyleBackColor = true;
            // 
            // label9
            // 
            resources.ApplyResources(this.label9, "label9");
            this.label9.ForeColor = System.Drawing.Color.Blue;
            this.label9.Name = "label9";
            // 
            // label11
            // 
            resources.ApplyResources(this.label11, "label11");
            this.label11.ForeColor = System.Drawing.Color.OrangeRed;
            this.label11.Name = "label11";
            // 
            // restabAdvanced
            // 
            resources.ApplyResources(this.restabAdvanced, "restabAdvanced");
            this.restabAdvanced.BackgroundImage = null;
            this.restabAdvanced.Cursor = System.Windows.Forms.Cursors.Hand;
            this.restabAdvanced.Name = "restabAdvanced";
            this.restabAdvanced.UseVisualStyleBackColor = true;
            this.restabAdvanced.Click += new System.EventHandler(this.resetAdvancedConf_Click);
            // 
            // label10
            // 
            resources.ApplyResources(this.label10, "label10");
            this.label10.ForeColor = System.Drawing.Color.Red;
            this.label10.Name = "label10";
            // 
            // csizeConf
            // 
            resources.ApplyResources(this.csizeConf, "csizeConf");
            this.csizeConf.BackColor = System.Drawing.SystemColors.Control;
            this.csizeConf.BackgroundImage = null;
            this.csizeConf.Name = "csizeConf";
            this.csizeConf.TextChanged += new System.EventHandler(this.csizeConf_TextChanged);
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // pictureBox5
            // 
            resources.ApplyResources(this.pictureBox5, "pictureBox5");
            this.pictureBox5.BackgroundImage = null;
            this.pictureBox5.Image = global::Org.Melrotor.MisaTo.Firma.Properties.Resources.opciones_avanzadas;
            this.pictureBox5.ImageLocation = null;
            this.pictureBox5.Name = "pictureBox5";
            this.pictureBox5.TabStop = false;
            // 
            // aceptaBut
            // 
            resources.ApplyResources(this.aceptaBut, "aceptaBut");
            this.aceptaBut.BackgroundImage = null;
            this.aceptaBut.Name = "aceptaBut";
            this.aceptaBut.UseVisualStyleBackColor = true;
            this.aceptaBut.Click += new System.EventHandler(this.aceptaBut_Click);
            // 
            // cancelBut
            // 
            resources.ApplyResources(this.cancelBut, "cancelBut");
            this.cancelBut.BackgroundImage = null;
            this.cancelBut.Name = "cancelBut";
            this.cancelBut.UseVisualStyleBackColor = true;
            this.cancelBut.Click += new System.EventHandler(this.cancelBut_Click);
            // 
            // applyBut
            // 
            resources.ApplyResources(this.applyBut, "applyBut");
            this.applyBut.BackgroundImage = null;
            this.applyBut.Name = "applyBut";
            this.applyBut.UseVisualStyleBackColor = true;
            this.applyBut.Click += new System.EventHandler(this.applyBut_Click);
            // 
            // Configurator
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.BackgroundImage = null;
            this.Controls.Add(this.applyBut);
            this.Controls.Add(this.cancelBut);
            this.Controls.Add(this.aceptaBut);
            this.Controls.Add(this.tabControl1);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Configurator";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.tabControl1.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.tabPage1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).EndInit();
            this.tabPage9.ResumeLayout(false);
            this.tabPage9.PerformLayout();
            this.panel3.ResumeLayout(false);
            this.panel3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox9)).EndInit();
            this.tabPage3.ResumeLayout(false);
            this.tabPage3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.tabPage4.ResumeLayout(false);
            this.tabPage4.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox4)).EndInit();
            this.tabPage2.ResumeLayout(false);
            this.tabPage2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
            this.tabPage6.ResumeLayout(false);
            this.tabPage6.PerformLayout();
            this.panelPDF.ResumeLayout(false);
            this.panelPDF.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox6)).EndInit();
            this.tabPage8.ResumeLayout(false);
            this.tabPage8.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox8)).EndInit();
            this.tabPage7.ResumeLayout(false);
            this.tabPage7.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox7)).EndInit();
            this.tabPage5.ResumeLayout(false);
            this.tabPage5.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox5)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
