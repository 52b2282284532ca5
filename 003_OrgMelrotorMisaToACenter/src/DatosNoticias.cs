using System;
using System.Collections.Generic;
using System.Drawing;

namespace Org.Melrotor.MisaTo.ACenter
{
    /// <summary>
    /// Noticias a mostrar: un título y una lista de elementos con las claves "title" y "link".
    /// </summary>
    [Serializable]
    public class DatosNoticias
    {
        public string Titulo;
        public string Url;
        public Image Imagen;
        public List<Dictionary<string, string>> Datos;

        public DatosNoticias()
        {
        }

        public DatosNoticias(string titulo, string url, Image imagen, List<Dictionary<string, string>> datos)
        {
            Titulo = titulo;
            Url = url;
            Imagen = imagen;
            Datos = datos;
        }
    }
}
