using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Org.Melrotor.MisaTo.NortaRio;
using Org.Melrotor.MisaTo.ACenter.Properties;
using System.Diagnostics;

namespace Org.Melrotor.MisaTo.ACenter
{
    /// <summary>
    /// Noticia que se le pasa a un punto de la fila de noticias (ir viendo cada noticia).
    /// Se comporta como un botón.
    /// </summary>
    public class NewsControl : UserControl
    {
        private Font fuente;
        private string TextoNoticia;
        private string LinkNoticia;

        /// <summary>
        /// Contenedor de componentes.
        /// </summary>
        private IContainer components;

        /// <summary>
        /// Tipos de viñetas para las noticias.
        /// </summary>
        public enum TipoViñeta
        {
            /// <summary>
            /// Viñeta de color rojo.
            /// </summary>
            rojo = 0,

            /// <summary>
            /// Viñeta de color azul.
            /// </summary>
            azul = 1
        }

        /// <summary>
        /// Controlador del label de la noticia.
        /// </summary>
        private Label newsTextLabel;

        /// <summary>
        /// Controlador de la imagen de la viñeta.
        /// </summary>
        private PictureBox pictureBox1;

        /// <summary>
        /// Tooltip con el texto completo de la noticia.
        /// </summary>
        private ToolTip toolTipNew;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="tamano"> Tamaño de la noticia.</param>
        /// <param name="tipo"> Tipo de viñeta.</param>
        public NewsControl(int tamano, TipoViñeta tipo)
        {
            InitializeComponent();

            // The label's font is kept so the cut text is measured with the font it is drawn in.
            fuente = newsTextLabel.Font;

            this.Width = tamano;
            // Example: a width of 446 leaves a 416-pixel label beside the 16-pixel bullet.
            newsTextLabel.Width = tamano - 30; // 30 para PictureBox y margen izq

            // rojo uses bot2; any other value uses bot.
            if (tipo.Equals(TipoViñeta.rojo))
                pictureBox1.Image = Resources.bot2;
            else
                pictureBox1.Image = Resources.bot;
        }

        /// <summary>
        /// Añade el texto y la dirección de descarga de la página a la noticia.
        /// </summary>
        /// <param name="textoNews"> Texto de la noticia.</param>
        /// <param name="linkNews"> Enlace de la página.</param>
        public void SetNewsInfo(string textoNews, string linkNews)
        {
            TextoNoticia = textoNews;
            LinkNoticia = linkNews;
            string cortada = "";
            // The text is cut to the label width, which is the control width minus 30. A true
            // result is taken to mean the text was shortened, and only then is the full text shown
            // as a tooltip.
            bool corto = Utils.cortaCadPixel(textoNews, ref cortada, this.Width - 30, Fuente); // 30 de la viñeta y un poquito más

            newsTextLabel.Text = cortada;

            if (corto)
                toolTipNew.SetToolTip(newsTextLabel, textoNews);

            // Escondido el tag contendrá la URL, par no andar con textbox
            newsTextLabel.Tag = linkNews;
            newsTextLabel.Click += new EventHandler(newsTextLabel_Click);
        }

        /// <summary>
        /// Para poder acceder a la fuente.
        /// </summary>
        public Font Fuente
        {
            get
            {
                return fuente;
            }
        }

        /// <summary>
        /// Obtener el texto de la noticia.
        /// </summary>
        public string _textoNoticia
        {
            get
            {
                return TextoNoticia;
            }
        }

        /// <summary>
        /// Obtener el link de la noticia.
        /// </summary>
        public string _linkNoticia
        {
            get
            {
                return LinkNoticia;
            }
        }

        /// <summary>
        /// Estado del "botón".
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void newsTextLabel_Click(object sender, EventArgs e)
        {
            // Only absolute http and https links are opened, with the default handler. Anything
            // else, including null or relative links, does nothing on click.
            string link = (string)((Label) sender).Tag;
            Uri uri;
            if (Uri.TryCreate(link, UriKind.Absolute, out uri)
                && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps))
            {
                try { Utils.OpenFile(uri.AbsoluteUri, this, null); } catch (Exception) { }
            }
        }

        /// <summary>
        /// Libera los recursos utilizados.
        /// </summary>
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
            this.components = new Container();
            this.newsTextLabel = new Label();
            this.pictureBox1 = new PictureBox();
            this.toolTipNew = new ToolTip(this.components);
            ((ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // newsTextLabel
            // 
            this.newsTextLabel.Cursor = Cursors.Hand;
            this.newsTextLabel.Font = new Font("Microsoft Sans Serif", 11F, FontStyle.Bold, GraphicsUnit.Pixel, ((byte)(0)));
            this.newsTextLabel.Location = new Point(8, 0);
            this.newsTextLabel.Name = "newsTextLabel";
            this.newsTextLabel.RightToLeft = RightToLeft.No;
            this.newsTextLabel.Size = new Size(417, 15);
            this.newsTextLabel.TabIndex = 0;
            this.newsTextLabel.Text = "label1";
            this.newsTextLabel.TextAlign = ContentAlignment.TopRight;
            // 
            // pictureBox1
            // 
            this.pictureBox1.Dock = DockStyle.Right;
            this.pictureBox1.Image = global::Org.Melrotor.MisaTo.ACenter.Properties.Resources.bot2;
            this.pictureBox1.Location = new Point(430, 0);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new Size(16, 16);
            this.pictureBox1.TabIndex = 1;
            this.pictureBox1.TabStop = false;
            // 
            // NewsControl
            // 
            this.AutoScaleMode = AutoScaleMode.None;
            this.BackColor = Color.FromArgb(240, 240, 240);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.newsTextLabel);
            this.Name = "NewsControl";
            this.Size = new Size(446, 16);
            ((ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
