/*
 * Fills a news panel from a DatosNoticias. Initialize stores the URL, sets the image, writes the
 * title and adds one NewsControl row per item to tableNews. It then hooks clicks on every
 * PictureBox and on subscribLabel, at any depth, to open that URL, and finally clears waitState.
 * Subclasses must create their controls before Initialize runs.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Org.Melrotor.MisaTo.NortaRio;

namespace Org.Melrotor.MisaTo.ACenter
{
    /// <summary>
    /// Base de los paneles de noticias: el título, una línea por noticia, la imagen que abre su
    /// URL y el enlace de suscripción. Las subclases dan los controles.
    /// </summary>
    public abstract class PanelNews : UserControl
    {
        protected abstract bool waitState { get; set; }
        protected abstract void setImage(Image img);
        protected abstract Label tituloLabel { get; set; }
        protected abstract Label subscribLabel { get; set; }
        protected abstract TableLayoutPanel tableNews { get; set; }

        private string url;

        protected void Initialize(DatosNoticias noticias, string url, Image img)
        {
            this.url = url;
            setImage(img);
            if (noticias != null)
            {
                tituloLabel.Text = noticias.Titulo;
                int n = 0;
                // A null Datos list adds no rows. Each item must hold both "title" and "link"
                // keys, or the dictionary indexer throws.
                foreach (Dictionary<string, string> item in noticias.Datos ?? new List<Dictionary<string, string>>())
                {
                    NewsControl nw = new NewsControl(tableNews.Width, NewsControl.TipoViñeta.rojo);
                    nw.SetNewsInfo(item["title"], item["link"]);
                    // n++ places item k in row k of column 0, so items keep their list order.
                    tableNews.Controls.Add(nw, 0, n++);
                }
            }
            // This runs after the rows are added, so PictureBoxes inside the new NewsControls get
            // the handler too.
            foreach (Control c in Controls) addOpenUrl(c);
            waitState = false;
        }

        private void addOpenUrl(Control c)
        {
            if (c is PictureBox || c == subscribLabel) c.Click += openUrl;
            foreach (Control child in c.Controls) addOpenUrl(child);
        }

        private void openUrl(object sender, EventArgs e)
        {
            try
            {
                // Any exception from opening the URL is swallowed, so a failed click shows
                // nothing.
                Utils.OpenFile(url, this, null);
            }
            catch (Exception)
            {
            }
        }
    }
}
