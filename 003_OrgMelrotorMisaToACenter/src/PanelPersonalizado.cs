/*
 * Supplies the concrete controls for a PanelNews: the constructor builds a loading image, a
 * picture box, a table and title and subscription labels, then hands the news data, URL and image
 * to the inherited Initialize. The base class reaches these controls only through the overridden
 * members below, which read and write this class's fields.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Org.Melrotor.MisaTo.ACenter.Properties;

namespace Org.Melrotor.MisaTo.ACenter
{
    /// <summary>
    /// Panel que muestra una imagen que puede contener una noticia.
    /// 
    /// La imagen se indica una url que la extrae.
    /// 
    /// </summary>
    public class PanelPersonalizado : PanelNews
    {
        private IContainer components;
        private Panel panelInfoPers;
        private Panel panel3;
        private Label labelTitulo;
        private TableLayoutPanel customInfo;
        private PictureBox customImage;
        private PictureBox newsWait;
        private Label subsLab;
        
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="not_d"> Noticia a mostrar con formato DatosNoticias.</param>
        /// <param name="url"> URL de apertura de la imagen.</param>
        /// <param name="img"> Imagen a mostrar.</param>
        public PanelPersonalizado(DatosNoticias not_d, string url, System.Drawing.Image img)
        {
            // Runs first so that the overridden members return the built controls rather than null
            // fields by the time Initialize runs.
            InitializeComponent();
            Initialize(not_d, url, img); // Llamamos a la inicialización de la superclase
        }

        /// <summary>
        /// @see PanelNews
        /// </summary>
        protected override bool waitState
        {
            get
            {
                // The wait state is simply whether the loading image is visible; no separate flag
                // is kept.
                return newsWait.Visible;
            }
            set
            {
                newsWait.Visible = value;
            }
        }

        /// <summary>
        /// @see PanelNews
        /// </summary>
        protected override void setImage(System.Drawing.Image img)
        {
            // The image is shown in customImage, beside the news table.
            customImage.Image = img;
        }

        /// <summary>
        /// @see PanelNews
        /// </summary>
        protected override Label tituloLabel
        {
            get
            {
                return labelTitulo;
            }
            set
            {
                // Only the field is replaced; a label assigned here is not added to panel3, so it
                // does not appear on screen.
                labelTitulo = value;
            }
        }

        /// <summary>
        /// @see PanelNews
        /// </summary>
        protected override Label subscribLabel
        {
            get
            {
                return subsLab;
            }
            set
            {
                subsLab = value;
            }
        }

        /// <summary>
        /// @see PanelNews
        /// </summary>
        protected override TableLayoutPanel tableNews
        {
            get
            {
                return customInfo;
            }
            set
            {
                customInfo = value;
            }
        }

        /// <summary>
        /// @see PanelNews
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Most positions and sizes come from the form's resources through ApplyResources.
        /// customInfo has equal minimum and maximum widths of 354, so only its height can vary, up
        /// to 10000.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(PanelPersonalizado));
            this.panelInfoPers = new Panel();
            this.newsWait = new PictureBox();
            this.customInfo = new TableLayoutPanel();
            this.customImage = new PictureBox();
            this.panel3 = new Panel();
            this.subsLab = new Label();
            this.labelTitulo = new Label();
            this.panelInfoPers.SuspendLayout();
            ((ISupportInitialize)(this.newsWait)).BeginInit();
            ((ISupportInitialize)(this.customImage)).BeginInit();
            this.panel3.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelInfoPers
            // 
            this.panelInfoPers.Controls.Add(this.newsWait);
            this.panelInfoPers.Controls.Add(this.customInfo);
            this.panelInfoPers.Controls.Add(this.customImage);
            this.panelInfoPers.Controls.Add(this.panel3);
            resources.ApplyResources(this.panelInfoPers, "panelInfoPers");
            this.panelInfoPers.Name = "panelInfoPers";
            // 
            // newsWait
            // 
            this.newsWait.Image = global::Org.Melrotor.MisaTo.ACenter.Properties.Resources.news_loading;
            resources.ApplyResources(this.newsWait, "newsWait");
            this.newsWait.Name = "newsWait";
            this.newsWait.TabStop = false;
            // 
            // customInfo
            // 
            resources.ApplyResources(this.customInfo, "customInfo");
            this.customInfo.MaximumSize = new Size(354, 10000);
            this.customInfo.MinimumSize = new Size(354, 0);
            this.customInfo.Name = "customInfo";
            // 
            // customImage
            // 
            this.customImage.BackColor = Color.FromArgb(240, 240, 240);
            resources.ApplyResources(this.customImage, "customImage");
            this.customImage.Name = "customImage";
            this.customImage.TabStop = false;
            // 
            // panel3
            // 
            this.panel3.BackColor = Color.FromArgb(240, 240, 240);
            resources.ApplyResources(this.panel3, "panel3");
            this.panel3.Controls.Add(this.subsLab);
            this.panel3.Controls.Add(this.labelTitulo);
            this.panel3.Name = "panel3";
            // 
            // subsLab
            // 
            resources.ApplyResources(this.subsLab, "subsLab");
            this.subsLab.BackColor = Color.Transparent;
            this.subsLab.Cursor = Cursors.Hand;
            this.subsLab.ForeColor = Color.FromArgb(253, 190, 20);
            this.subsLab.Name = "subsLab";
            // 
            // labelTitulo
            // 
            this.labelTitulo.BackColor = Color.Transparent;
            resources.ApplyResources(this.labelTitulo, "labelTitulo");
            this.labelTitulo.ForeColor = Color.White;
            this.labelTitulo.Name = "labelTitulo";
            // 
            // PanelPersonalizado
            // 
            this.AutoScaleMode = AutoScaleMode.None;
            this.BackColor = Color.FromArgb(240, 240, 240);
            this.Controls.Add(this.panelInfoPers);
            this.Name = "PanelPersonalizado";
            this.panelInfoPers.ResumeLayout(false);
            this.panelInfoPers.PerformLayout();
            ((ISupportInitialize)(this.newsWait)).EndInit();
            ((ISupportInitialize)(this.customImage)).EndInit();
            this.panel3.ResumeLayout(false);
            this.panel3.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
