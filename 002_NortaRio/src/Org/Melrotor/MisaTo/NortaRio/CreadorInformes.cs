using System.Collections;

namespace Org.Melrotor.MisaTo.NortaRio
{
    public enum typeResult { PDF }

    /// <summary>
    /// Writes the verification report of a list of results (handed to the plug-ins as
    /// "setInformeManager").
    /// </summary>
    public class CreadorInformes
    {
        public string obtenerInforme(IEnumerable datos, typeResult tipo, string name, string dir)
        {
            return "";
        }
    }
}
