using System;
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
        /// <summary>
        /// The writer of the report, set by the part that holds the PDF library (the verifier,
        /// with iTextSharp): results, type, file name and folder in, report path out.
        /// </summary>
        public static Func<IEnumerable, typeResult, string, string, string> writer;

        /// <returns>The path of the report written, or "" when none could be written.</returns>
        public string obtenerInforme(IEnumerable datos, typeResult tipo, string name, string dir)
        {
            return writer == null ? "" : writer(datos, tipo, name, dir);
        }
    }
}
