namespace Org.Melrotor.MisaTo.ACenter
{
    partial class MainSuite
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainSuite));
            this.labelNamePlugin = new System.Windows.Forms.Label();
            this.pictureBoxPanelControl = new System.Windows.Forms.PictureBox();
            this.labelPanelControl = new System.Windows.Forms.Label();
            this.imageListFirmar = new System.Windows.Forms.ImageList(this.components);
            this.panelMenu = new System.Windows.Forms.Panel();
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.opcionesGlobalesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.labelVerificar = new System.Windows.Forms.Label();
            this.labelFirmar = new System.Windows.Forms.Label();
            this.useDefaultCheck = new System.Windows.Forms.CheckBox();
            this.pictureBoxVerificar = new System.Windows.Forms.PictureBox();
            this.pictureBoxFirmar = new System.Windows.Forms.PictureBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.labelActualizar = new System.Windows.Forms.Label();
            this.labelSoporte = new System.Windows.Forms.Label();
            this.labelAyuda = new System.Windows.Forms.Label();
            this.labelLicense = new NonflickLabel();
            this.labelOpciones = new System.Windows.Forms.Label();
            this.pictureBox8 = new System.Windows.Forms.PictureBox();
            this.pictureBox7 = new System.Windows.Forms.PictureBox();
            this.pictureBox6 = new System.Windows.Forms.PictureBox();
            this.pictureBox5 = new System.Windows.Forms.PictureBox();
            this.pictureBox4 = new System.Windows.Forms.PictureBox();
            this.panelWork = new System.Windows.Forms.Panel();
            this.panelControl = new System.Windows.Forms.Panel();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.label1 = new System.Windows.Forms.Label();
            this.panel2 = new System.Windows.Forms.Panel();
            this.label2 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.panelInfoPersonal = new System.Windows.Forms.Panel();
            this.panelMelrotorNews = new System.Windows.Forms.Panel();
            this.tableNews = new System.Windows.Forms.TableLayoutPanel();
            this.newsWait = new System.Windows.Forms.PictureBox();
            this.labelSoportePie = new System.Windows.Forms.Label();
            this.labelActualizaPie = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.labelAcercade = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.panelButtons = new PanelNoflick();
            this.labelLicensePie = new NonflickLabel();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxPanelControl)).BeginInit();
            this.panelMenu.SuspendLayout();
            this.menuStrip1.SuspendLayout();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxVerificar)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxFirmar)).BeginInit();
            this.groupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox8)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox7)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox6)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox5)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox4)).BeginInit();
            this.panelWork.SuspendLayout();
            this.panelControl.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.panel2.SuspendLayout();
            this.panelMelrotorNews.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.newsWait)).BeginInit();
            this.SuspendLayout();
            // 
            // labelNamePlugin
            // 
            this.labelNamePlugin.AccessibleDescription = null;
            this.labelNamePlugin.AccessibleName = null;
            resources.ApplyResources(this.labelNamePlugin, "labelNamePlugin");
            this.labelNamePlugin.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(5)))), ((int)(((byte)(109)))), ((int)(((byte)(183)))));
            this.labelNamePlugin.ForeColor = System.Drawing.Color.White;
            this.labelNamePlugin.Name = "labelNamePlugin";
            // 
            // pictureBoxPanelControl
            // 
            this.pictureBoxPanelControl.AccessibleDescription = null;
            this.pictureBoxPanelControl.AccessibleName = null;
            resources.ApplyResources(this.pictureBoxPanelControl, "pictureBoxPanelControl");
            this.pictureBoxPanelControl.BackColor = System.Drawing.Color.Transparent;
            this.pictureBoxPanelControl.BackgroundImage = null;
            this.pictureBoxPanelControl.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pictureBoxPanelControl.ErrorImage = null;
            this.pictureBoxPanelControl.Font = null;
            this.pictureBoxPanelControl.ImageLocation = null;
            this.pictureBoxPanelControl.Name = "pictureBoxPanelControl";
            this.pictureBoxPanelControl.TabStop = false;
            this.pictureBoxPanelControl.Click += new System.EventHandler(this.pictureBox1_Click);
            // 
            // labelPanelControl
            // 
            this.labelPanelControl.AccessibleDescription = null;
            this.labelPanelControl.AccessibleName = null;
            resources.ApplyResources(this.labelPanelControl, "labelPanelControl");
            this.labelPanelControl.BackColor = System.Drawing.Color.Transparent;
            this.labelPanelControl.Cursor = System.Windows.Forms.Cursors.Hand;
            this.labelPanelControl.ForeColor = System.Drawing.Color.White;
            this.labelPanelControl.Name = "labelPanelControl";
            this.labelPanelControl.Click += new System.EventHandler(this.label3_Click);
            // 
            // imageListFirmar
            // 
            this.imageListFirmar.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListFirmar.ImageStream")));
            this.imageListFirmar.TransparentColor = System.Drawing.Color.Transparent;
            this.imageListFirmar.Images.SetKeyName(0, "firmar1.png");
            this.imageListFirmar.Images.SetKeyName(1, "firmar2.png");
            this.imageListFirmar.Images.SetKeyName(2, "firmar3.png");
            // 
            // panelMenu
            // 
            this.panelMenu.AccessibleDescription = null;
            this.panelMenu.AccessibleName = null;
            resources.ApplyResources(this.panelMenu, "panelMenu");
            this.panelMenu.BackgroundImage = null;
            this.panelMenu.Controls.Add(this.menuStrip1);
            this.panelMenu.Font = null;
            this.panelMenu.Name = "panelMenu";
            // 
            // menuStrip1
            // 
            this.menuStrip1.AccessibleDescription = null;
            this.menuStrip1.AccessibleName = null;
            resources.ApplyResources(this.menuStrip1, "menuStrip1");
            this.menuStrip1.BackColor = System.Drawing.Color.Transparent;
            this.menuStrip1.BackgroundImage = null;
            this.menuStrip1.Font = null;
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.opcionesGlobalesToolStripMenuItem});
            this.menuStrip1.Name = "menuStrip1";
            // 
            // opcionesGlobalesToolStripMenuItem
            // 
            this.opcionesGlobalesToolStripMenuItem.AccessibleDescription = null;
            this.opcionesGlobalesToolStripMenuItem.AccessibleName = null;
            resources.ApplyResources(this.opcionesGlobalesToolStripMenuItem, "opcionesGlobalesToolStripMenuItem");
            this.opcionesGlobalesToolStripMenuItem.BackgroundImage = null;
            this.opcionesGlobalesToolStripMenuItem.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(5)))), ((int)(((byte)(109)))), ((int)(((byte)(183)))));
            this.opcionesGlobalesToolStripMenuItem.Name = "opcionesGlobalesToolStripMenuItem";
            this.opcionesGlobalesToolStripMenuItem.ShortcutKeyDisplayString = null;
            this.opcionesGlobalesToolStripMenuItem.Click += new System.EventHandler(this.opcionesGlobalesToolStripMenuItem_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.AccessibleDescription = null;
            this.groupBox1.AccessibleName = null;
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(240)))), ((int)(((byte)(240)))), ((int)(((byte)(240)))));
            this.groupBox1.BackgroundImage = null;
            this.groupBox1.Controls.Add(this.labelVerificar);
            this.groupBox1.Controls.Add(this.labelFirmar);
            this.groupBox1.Controls.Add(this.useDefaultCheck);
            this.groupBox1.Controls.Add(this.pictureBoxVerificar);
            this.groupBox1.Controls.Add(this.pictureBoxFirmar);
            this.groupBox1.ForeColor = System.Drawing.Color.Black;
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // labelVerificar
            // 
            this.labelVerificar.AccessibleDescription = null;
            this.labelVerificar.AccessibleName = null;
            resources.ApplyResources(this.labelVerificar, "labelVerificar");
            this.labelVerificar.Cursor = System.Windows.Forms.Cursors.Hand;
            this.labelVerificar.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(5)))), ((int)(((byte)(109)))), ((int)(((byte)(183)))));
            this.labelVerificar.Name = "labelVerificar";
            this.labelVerificar.Click += new System.EventHandler(this.labelVerificar_Click);
            // 
            // labelFirmar
            // 
            this.labelFirmar.AccessibleDescription = null;
            this.labelFirmar.AccessibleName = null;
            resources.ApplyResources(this.labelFirmar, "labelFirmar");
            this.labelFirmar.Cursor = System.Windows.Forms.Cursors.Hand;
            this.labelFirmar.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(5)))), ((int)(((byte)(109)))), ((int)(((byte)(183)))));
            this.labelFirmar.Name = "labelFirmar";
            this.labelFirmar.Click += new System.EventHandler(this.labelFirmar_Click);
            // 
            // useDefaultCheck
            // 
            this.useDefaultCheck.AccessibleDescription = null;
            this.useDefaultCheck.AccessibleName = null;
            resources.ApplyResources(this.useDefaultCheck, "useDefaultCheck");
            this.useDefaultCheck.BackgroundImage = null;
            this.useDefaultCheck.Name = "useDefaultCheck";
            this.useDefaultCheck.UseVisualStyleBackColor = true;
            // 
            // pictureBoxVerificar
            // 
            this.pictureBoxVerificar.AccessibleDescription = null;
            this.pictureBoxVerificar.AccessibleName = null;
            resources.ApplyResources(this.pictureBoxVerificar, "pictureBoxVerificar");
            this.pictureBoxVerificar.BackgroundImage = null;
            this.pictureBoxVerificar.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pictureBoxVerificar.Font = null;
            this.pictureBoxVerificar.ImageLocation = null;
            this.pictureBoxVerificar.Name = "pictureBoxVerificar";
            this.pictureBoxVerificar.TabStop = false;
            this.pictureBoxVerificar.Click += new System.EventHandler(this.pictureBoxVerificar_Click);
            // 
            // pictureBoxFirmar
            // 
            this.pictureBoxFirmar.AccessibleDescription = null;
            this.pictureBoxFirmar.AccessibleName = null;
            resources.ApplyResources(this.pictureBoxFirmar, "pictureBoxFirmar");
            this.pictureBoxFirmar.BackgroundImage = null;
            this.pictureBoxFirmar.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pictureBoxFirmar.Font = null;
            this.pictureBoxFirmar.ImageLocation = null;
            this.pictureBoxFirmar.Name = "pictureBoxFirmar";
            this.pictureBoxFirmar.TabStop = false;
            this.pictureBoxFirmar.Click += new System.EventHandler(this.pictureBoxFirmar_Click);
            // 
            // groupBox2
            // 
            this.groupBox2.AccessibleDescription = null;
            this.groupBox2.AccessibleName = null;
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(240)))), ((int)(((byte)(240)))), ((int)(((byte)(240)))));
            this.groupBox2.BackgroundImage = null;
            this.groupBox2.Controls.Add(this.labelActualizar);
            this.groupBox2.Controls.Add(this.labelSoporte);
            this.groupBox2.Controls.Add(this.labelAyuda);
            this.groupBox2.Controls.Add(this.labelLicense);
            this.groupBox2.Controls.Add(this.labelOpciones);
            this.groupBox2.Controls.Add(this.pictureBox8);
            this.groupBox2.Controls.Add(this.pictureBox7);
            this.groupBox2.Controls.Add(this.pictureBox6);
            this.groupBox2.Controls.Add(this.pictureBox5);
            this.groupBox2.Controls.Add(this.pictureBox4);
            this.groupBox2.ForeColor = System.Drawing.Color.Black;
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // labelActualizar
            // 
            this.labelActualizar.AccessibleDescription = null;
            this.labelActualizar.AccessibleName = null;
            resources.ApplyResources(this.labelActualizar, "labelActualizar");
            this.labelActualizar.Cursor = System.Windows.Forms.Cursors.Hand;
            this.labelActualizar.Name = "labelActualizar";
            this.labelActualizar.Click += new System.EventHandler(this.labelActualizar_Click);
            // 
            // labelSoporte
            // 
            this.labelSoporte.AccessibleDescription = null;
            this.labelSoporte.AccessibleName = null;
            resources.ApplyResources(this.labelSoporte, "labelSoporte");
            this.labelSoporte.Cursor = System.Windows.Forms.Cursors.Hand;
            this.labelSoporte.Name = "labelSoporte";
            this.labelSoporte.Click += new System.EventHandler(this.labelSoporte_Click);
            // 
            // labelAyuda
            // 
            this.labelAyuda.AccessibleDescription = null;
            this.labelAyuda.AccessibleName = null;
            resources.ApplyResources(this.labelAyuda, "labelAyuda");
            this.labelAyuda.Cursor = System.Windows.Forms.Cursors.Hand;
            this.labelAyuda.Name = "labelAyuda";
            this.labelAyuda.Click += new System.EventHandler(this.labelAyuda_Click);
            // 
            // labelLicense
            // 
            this.labelLicense.AccessibleDescription = null;
            this.labelLicense.AccessibleName = null;
            resources.ApplyResources(this.labelLicense, "labelLicense");
            this.labelLicense.Cursor = System.Windows.Forms.Cursors.Hand;
            this.labelLicense.Name = "labelLicense";
            this.labelLicense.Click += new System.EventHandler(this.labelLicense_Click);
            // 
            // labelOpciones
            // 
            this.labelOpciones.AccessibleDescription = null;
            this.labelOpciones.AccessibleName = null;
            resources.ApplyResources(this.labelOpciones, "labelOpciones");
            this.labelOpciones.Cursor = System.Windows.Forms.Cursors.Hand;
            this.labelOpciones.Name = "labelOpciones";
            this.labelOpciones.Click += new System.EventHandler(this.labelOpciones_Click);
            // 
            // pictureBox8
            // 
            this.pictureBox8.AccessibleDescription = null;
            this.pictureBox8.AccessibleName = null;
            resources.ApplyResources(this.pictureBox8, "pictureBox8");
            this.pictureBox8.BackgroundImage = null;
            this.pictureBox8.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pictureBox8.Font = null;
            this.pictureBox8.ImageLocation = null;
            this.pictureBox8.Name = "pictureBox8";
            this.pictureBox8.TabStop = false;
            this.pictureBox8.Click += new System.EventHandler(this.pictureBox8_Click);
            // 
            // pictureBox7
            // 
            this.pictureBox7.AccessibleDescription = null;
            this.pictureBox7.AccessibleName = null;
            resources.ApplyResources(this.pictureBox7, "pictureBox7");
            this.pictureBox7.BackgroundImage = null;
            this.pictureBox7.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pictureBox7.Font = null;
            this.pictureBox7.ImageLocation = null;
            this.pictureBox7.Name = "pictureBox7";
            this.pictureBox7.TabStop = false;
            this.pictureBox7.Click += new System.EventHandler(this.pictureBox7_Click);
            // 
            // pictureBox6
            // 
            this.pictureBox6.AccessibleDescription = null;
            this.pictureBox6.AccessibleName = null;
            resources.ApplyResources(this.pictureBox6, "pictureBox6");
            this.pictureBox6.BackgroundImage = null;
            this.pictureBox6.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pictureBox6.Font = null;
            this.pictureBox6.ImageLocation = null;
            this.pictureBox6.Name = "pictureBox6";
            this.pictureBox6.TabStop = false;
            this.pictureBox6.Click += new System.EventHandler(this.pictureBox6_Click);
            // 
            // pictureBox5
            // 
            this.pictureBox5.AccessibleDescription = null;
            this.pictureBox5.AccessibleName = null;
            resources.ApplyResources(this.pictureBox5, "pictureBox5");
            this.pictureBox5.BackgroundImage = null;
            this.pictureBox5.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pictureBox5.Font = null;
            this.pictureBox5.ImageLocation = null;
            this.pictureBox5.Name = "pictureBox5";
            this.pictureBox5.TabStop = false;
            this.pictureBox5.Click += new System.EventHandler(this.pictureBox5_Click);
            // 
            // pictureBox4
            // 
            this.pictureBox4.AccessibleDescription = null;
            this.pictureBox4.AccessibleName = null;
            resources.ApplyResources(this.pictureBox4, "pictureBox4");
            this.pictureBox4.BackgroundImage = null;
            this.pictureBox4.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pictureBox4.Font = null;
            this.pictureBox4.ImageLocation = null;
            this.pictureBox4.Name = "pictureBox4";
            this.pictureBox4.TabStop = false;
            this.pictureBox4.Click += new System.EventHandler(this.pictureBox4_Click);
            // 
            // panelWork
            // 
            this.panelWork.AccessibleDescription = null;
            this.panelWork.AccessibleName = null;
            resources.ApplyResources(this.panelWork, "panelWork");
            this.panelWork.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(240)))), ((int)(((byte)(240)))), ((int)(((byte)(240)))));
            this.panelWork.BackgroundImage = null;
            this.panelWork.Controls.Add(this.panelControl);
            this.panelWork.Font = null;
            this.panelWork.ForeColor = System.Drawing.Color.Black;
            this.panelWork.Name = "panelWork";
            // 
            // panelControl
            // 
            this.panelControl.AccessibleDescription = null;
            this.panelControl.AccessibleName = null;
            resources.ApplyResources(this.panelControl, "panelControl");
            this.panelControl.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(240)))), ((int)(((byte)(240)))), ((int)(((byte)(240)))));
            this.panelControl.BackgroundImage = null;
            this.panelControl.Controls.Add(this.groupBox3);
            this.panelControl.Controls.Add(this.groupBox1);
            this.panelControl.Controls.Add(this.panel2);
            this.panelControl.Controls.Add(this.groupBox2);
            this.panelControl.Controls.Add(this.panelInfoPersonal);
            this.panelControl.Controls.Add(this.panelMelrotorNews);
            this.panelControl.Font = null;
            this.panelControl.Name = "panelControl";
            // 
            // groupBox3
            // 
            this.groupBox3.AccessibleDescription = null;
            this.groupBox3.AccessibleName = null;
            resources.ApplyResources(this.groupBox3, "groupBox3");
            this.groupBox3.BackgroundImage = null;
            this.groupBox3.Controls.Add(this.label1);
            this.groupBox3.ForeColor = System.Drawing.Color.Black;
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.TabStop = false;
            // 
            // label1
            // 
            this.label1.AccessibleDescription = null;
            this.label1.AccessibleName = null;
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // panel2
            // 
            this.panel2.AccessibleDescription = null;
            this.panel2.AccessibleName = null;
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(240)))), ((int)(((byte)(240)))), ((int)(((byte)(240)))));
            this.panel2.Controls.Add(this.label2);
            this.panel2.Controls.Add(this.label4);
            this.panel2.Font = null;
            this.panel2.Name = "panel2";
            // 
            // label2
            // 
            this.label2.AccessibleDescription = null;
            this.label2.AccessibleName = null;
            resources.ApplyResources(this.label2, "label2");
            this.label2.BackColor = System.Drawing.Color.Transparent;
            this.label2.Cursor = System.Windows.Forms.Cursors.Hand;
            this.label2.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(253)))), ((int)(((byte)(190)))), ((int)(((byte)(20)))));
            this.label2.Name = "label2";
            this.label2.Click += new System.EventHandler(this.label2_Click);
            // 
            // label4
            // 
            this.label4.AccessibleDescription = null;
            this.label4.AccessibleName = null;
            resources.ApplyResources(this.label4, "label4");
            this.label4.BackColor = System.Drawing.Color.Transparent;
            this.label4.ForeColor = System.Drawing.Color.White;
            this.label4.Name = "label4";
            // 
            // panelInfoPersonal
            // 
            this.panelInfoPersonal.AccessibleDescription = null;
            this.panelInfoPersonal.AccessibleName = null;
            resources.ApplyResources(this.panelInfoPersonal, "panelInfoPersonal");
            this.panelInfoPersonal.BackgroundImage = null;
            this.panelInfoPersonal.Font = null;
            this.panelInfoPersonal.Name = "panelInfoPersonal";
            // 
            // panelMelrotorNews
            // 
            this.panelMelrotorNews.AccessibleDescription = null;
            this.panelMelrotorNews.AccessibleName = null;
            resources.ApplyResources(this.panelMelrotorNews, "panelMelrotorNews");
            this.panelMelrotorNews.BackgroundImage = null;
            this.panelMelrotorNews.Controls.Add(this.tableNews);
            this.panelMelrotorNews.Controls.Add(this.newsWait);
            this.panelMelrotorNews.Font = null;
            this.panelMelrotorNews.Name = "panelMelrotorNews";
            // 
            // tableNews
            // 
            this.tableNews.AccessibleDescription = null;
            this.tableNews.AccessibleName = null;
            resources.ApplyResources(this.tableNews, "tableNews");
            this.tableNews.BackgroundImage = null;
            this.tableNews.Font = null;
            this.tableNews.MaximumSize = new System.Drawing.Size(447, 1000);
            this.tableNews.MinimumSize = new System.Drawing.Size(447, 0);
            this.tableNews.Name = "tableNews";
            // 
            // newsWait
            // 
            this.newsWait.AccessibleDescription = null;
            this.newsWait.AccessibleName = null;
            resources.ApplyResources(this.newsWait, "newsWait");
            this.newsWait.BackgroundImage = null;
            this.newsWait.Font = null;
            this.newsWait.Image = global::Org.Melrotor.MisaTo.ACenter.Properties.Resources.xsnews_loading;
            this.newsWait.ImageLocation = null;
            this.newsWait.Name = "newsWait";
            this.newsWait.TabStop = false;
            // 
            // labelSoportePie
            // 
            this.labelSoportePie.AccessibleDescription = null;
            this.labelSoportePie.AccessibleName = null;
            resources.ApplyResources(this.labelSoportePie, "labelSoportePie");
            this.labelSoportePie.BackColor = System.Drawing.Color.Transparent;
            this.labelSoportePie.Cursor = System.Windows.Forms.Cursors.Hand;
            this.labelSoportePie.ForeColor = System.Drawing.Color.White;
            this.labelSoportePie.Name = "labelSoportePie";
            this.labelSoportePie.Click += new System.EventHandler(this.labelSoportePie_Click);
            // 
            // labelActualizaPie
            // 
            this.labelActualizaPie.AccessibleDescription = null;
            this.labelActualizaPie.AccessibleName = null;
            resources.ApplyResources(this.labelActualizaPie, "labelActualizaPie");
            this.labelActualizaPie.BackColor = System.Drawing.Color.Transparent;
            this.labelActualizaPie.Cursor = System.Windows.Forms.Cursors.Hand;
            this.labelActualizaPie.ForeColor = System.Drawing.Color.White;
            this.labelActualizaPie.Name = "labelActualizaPie";
            this.labelActualizaPie.Click += new System.EventHandler(this.labelActualizaPie_Click);
            // 
            // label5
            // 
            this.label5.AccessibleDescription = null;
            this.label5.AccessibleName = null;
            resources.ApplyResources(this.label5, "label5");
            this.label5.BackColor = System.Drawing.Color.Transparent;
            this.label5.ForeColor = System.Drawing.Color.White;
            this.label5.Name = "label5";
            // 
            // label6
            // 
            this.label6.AccessibleDescription = null;
            this.label6.AccessibleName = null;
            resources.ApplyResources(this.label6, "label6");
            this.label6.BackColor = System.Drawing.Color.Transparent;
            this.label6.ForeColor = System.Drawing.Color.White;
            this.label6.Name = "label6";
            // 
            // labelAcercade
            // 
            this.labelAcercade.AccessibleDescription = null;
            this.labelAcercade.AccessibleName = null;
            resources.ApplyResources(this.labelAcercade, "labelAcercade");
            this.labelAcercade.BackColor = System.Drawing.Color.Transparent;
            this.labelAcercade.Cursor = System.Windows.Forms.Cursors.Hand;
            this.labelAcercade.ForeColor = System.Drawing.Color.White;
            this.labelAcercade.Name = "labelAcercade";
            this.labelAcercade.Click += new System.EventHandler(this.labelAcercade_Click);
            // 
            // label7
            // 
            this.label7.AccessibleDescription = null;
            this.label7.AccessibleName = null;
            resources.ApplyResources(this.label7, "label7");
            this.label7.BackColor = System.Drawing.Color.Transparent;
            this.label7.ForeColor = System.Drawing.Color.White;
            this.label7.Name = "label7";
            // 
            // panelButtons
            // 
            this.panelButtons.AccessibleDescription = null;
            this.panelButtons.AccessibleName = null;
            resources.ApplyResources(this.panelButtons, "panelButtons");
            this.panelButtons.BackColor = System.Drawing.Color.Transparent;
            this.panelButtons.BackgroundImage = null;
            this.panelButtons.Font = null;
            this.panelButtons.ForeColor = System.Drawing.Color.Black;
            this.panelButtons.Name = "panelButtons";
            // 
            // labelLicensePie
            // 
            this.labelLicensePie.AccessibleDescription = null;
            this.labelLicensePie.AccessibleName = null;
            resources.ApplyResources(this.labelLicensePie, "labelLicensePie");
            this.labelLicensePie.BackColor = System.Drawing.Color.Transparent;
            this.labelLicensePie.Cursor = System.Windows.Forms.Cursors.Hand;
            this.labelLicensePie.ForeColor = System.Drawing.Color.White;
            this.labelLicensePie.Name = "labelLicensePie";
            this.labelLicensePie.Click += new System.EventHandler(this.labelLicensePie_Click);
            // 
            // MainSuite
            // 
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            this.AccessibleRole = System.Windows.Forms.AccessibleRole.None;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            resources.ApplyResources(this, "$this");
            this.BackColor = System.Drawing.Color.White;
            this.BackgroundImage = global::Org.Melrotor.MisaTo.ACenter.Properties.Resources.fondo_misato_suite;
            this.Controls.Add(this.label7);
            this.Controls.Add(this.labelAcercade);
            this.Controls.Add(this.panelButtons);
            this.Controls.Add(this.panelWork);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.labelLicensePie);
            this.Controls.Add(this.labelActualizaPie);
            this.Controls.Add(this.labelSoportePie);
            this.Controls.Add(this.panelMenu);
            this.Controls.Add(this.pictureBoxPanelControl);
            this.Controls.Add(this.labelPanelControl);
            this.Controls.Add(this.labelNamePlugin);
            this.Cursor = System.Windows.Forms.Cursors.Default;
            this.DoubleBuffered = true;
            this.ForeColor = System.Drawing.Color.Transparent;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MainMenuStrip = this.menuStrip1;
            this.MaximizeBox = false;
            this.Name = "MainSuite";
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxPanelControl)).EndInit();
            this.panelMenu.ResumeLayout(false);
            this.panelMenu.PerformLayout();
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxVerificar)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxFirmar)).EndInit();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox8)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox7)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox6)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox5)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox4)).EndInit();
            this.panelWork.ResumeLayout(false);
            this.panelControl.ResumeLayout(false);
            this.groupBox3.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.panelMelrotorNews.ResumeLayout(false);
            this.panelMelrotorNews.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.newsWait)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.Label labelNamePlugin;
        private System.Windows.Forms.PictureBox pictureBoxPanelControl;
        private System.Windows.Forms.Label labelPanelControl;
        private System.Windows.Forms.ImageList imageListFirmar;
        private System.Windows.Forms.Panel panelMenu;
        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.CheckBox useDefaultCheck;
        private System.Windows.Forms.PictureBox pictureBoxVerificar;
        private System.Windows.Forms.PictureBox pictureBoxFirmar;
        private System.Windows.Forms.Label labelVerificar;
        private System.Windows.Forms.Label labelFirmar;
        private System.Windows.Forms.PictureBox pictureBox8;
        private System.Windows.Forms.PictureBox pictureBox7;
        private System.Windows.Forms.PictureBox pictureBox6;
        private System.Windows.Forms.PictureBox pictureBox5;
        private System.Windows.Forms.PictureBox pictureBox4;
        private NonflickLabel labelLicense;
        private System.Windows.Forms.Label labelOpciones;
        private System.Windows.Forms.Panel panelWork;
        private System.Windows.Forms.Label labelActualizar;
        private System.Windows.Forms.Label labelSoporte;
        private System.Windows.Forms.Label labelAyuda;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Panel panelControl;
        private System.Windows.Forms.Label labelSoportePie;
        private System.Windows.Forms.Label labelActualizaPie;
        private NonflickLabel labelLicensePie;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.TableLayoutPanel tableNews;
        private PanelNoflick panelButtons;
        private System.Windows.Forms.Label labelAcercade;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.ToolStripMenuItem opcionesGlobalesToolStripMenuItem;
        private System.Windows.Forms.PictureBox newsWait;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Panel panelInfoPersonal;
        private System.Windows.Forms.Panel panelMelrotorNews;
    }
}
