using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using Org.Melrotor.MisaTo.NortaRio;

namespace Org.Melrotor.MisaTo.ACenter
{
    /// <summary>
    /// Lee las noticias del canal RSS del producto, en el idioma pedido. Corre en el hilo del
    /// MyBackgroundWorker2 que la crea.
    /// </summary>
    public class ControlRSS
    {
        private const string urlRSS = "http://www.vendor.example/products/suite/news/rss/?lang=";
        private string tipo;
        private string idioma;
        private DatosNoticias porDefecto;

        public ControlRSS(MyBackgroundWorker2 worker)
        {
        }

        public void SetValues(string tipo, string idioma, DatosNoticias porDefecto)
        {
            this.tipo = tipo;
            this.idioma = idioma;
            this.porDefecto = porDefecto;
        }

        /// <summary>
        /// Las noticias del canal (title y link de cada item), o null si no se puede leer.
        /// </summary>
        public DatosNoticias leerRSS()
        {
            if (tipo != "xmlrss") return null;
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.LoadXml(Encoding.UTF8.GetString(new Connection().DoGet(urlRSS + idioma)));
                List<Dictionary<string, string>> lista = new List<Dictionary<string, string>>();
                foreach (XmlNode item in doc.SelectNodes("/rss/channel/item"))
                {
                    Dictionary<string, string> dict = new Dictionary<string, string>();
                    dict.Add("title", item["title"] == null ? "" : item["title"].InnerText);
                    dict.Add("link", item["link"] == null ? "" : item["link"].InnerText);
                    lista.Add(dict);
                }
                return new DatosNoticias(porDefecto.Titulo, null, null, lista);
            }
            catch (Exception e)
            {
                LogReg.Log(e);
                return null;
            }
        }
    }
}
