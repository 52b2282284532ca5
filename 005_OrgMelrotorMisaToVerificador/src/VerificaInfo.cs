/*
 * Collects one signer's verification data as ordered title and value pairs and puts them into an
 * InformeWindow. The constructor keeps the data, the file path and the window. DoInformeExtendido
 * passes each pair from lineas to the window's addLine in list order. lineas is static, so it
 * builds the same list without an instance or a window.
 */
using System.Collections.Generic;
using Org.Melrotor.MisaTo.API_verificacion;

namespace Org.Melrotor.MisaTo.Verificador
{
    /// <summary>
    /// The extended report of one signer: every rating with its long text, the hashes and the
    /// time sources. Shown in an InformeWindow; the PDF report writes the same lines.
    /// </summary>
    public class VerificaInfo
    {
        private DatosVerificacion datos;
        private string filePath;
        private InformeWindow ventana;

        public VerificaInfo(DatosVerificacion datos, string filePath, VerificationResult vr, InformeWindow ventana,
            DocumentoResumen resumen, FileData fdata, object unused, VerificationResult.mode modo)
        {
            this.datos = datos;
            this.filePath = filePath;
            this.ventana = ventana;
        }

        public void DoInformeExtendido()
        {
            foreach (KeyValuePair<string, string> l in lineas(datos, filePath))
                ventana.addLine(l.Key, l.Value);
        }

        /// <summary>
        /// The list order is the report order: file and overall result, certificate fields, the
        /// four ratings, hashes, and last the time rows.
        /// </summary>
        internal static List<KeyValuePair<string, string>> lineas(DatosVerificacion d, string filePath)
        {
            List<KeyValuePair<string, string>> r = new List<KeyValuePair<string, string>>();
            add(r, "File", filePath);
            add(r, "Result", d.gradoGeneral.textLong);
            add(r, "Format", d.textFormat + " (" + d.textTipo + ")");
            add(r, "Signed by", d.textName);
            add(r, "Authority", d.textCA);
            add(r, "Certificate validity", d.textPeriodo);
            add(r, "Trust", d.gradoConfianza.textShort + ". " + d.gradoConfianza.textLong);
            add(r, "Revocation", d.gradoRevocacion.textShort + ". " + d.gradoRevocacion.textLong);
            add(r, "Integrity", d.gradoIntegridad.textShort + ". " + d.gradoIntegridad.textLong);
            add(r, "Match", d.gradoCorrespondencia.textShort + ". " + d.gradoCorrespondencia.textLong);
            add(r, "Signed document", d.nameOfFile);
            add(r, "Algorithm", d.algoritmoSigner);
            add(r, "Signed hash", d.hashOfSign);
            add(r, "Computed hash", d.hashOfFile);
            // Both the flag and a value are needed for this row. Its time goes through
            // ToLocalTime, unlike the dic_tiempo times below, which are printed as stored.
            if (d.isTimeStamp && d.sello.HasValue)
                add(r, d.tituloSelloExt, d.sello.Value.ToLocalTime().ToString());
            foreach (KeyValuePair<DatosVerificacion.origenTime, DatosVerificacion.MiTiempo> t in d.dic_tiempo)
            {
                // NONE is skipped only when other entries exist. A dictionary holding just NONE
                // still gives one time row, and an empty one gives none.
                if (t.Key == DatosVerificacion.origenTime.NONE && d.dic_tiempo.Count > 1) continue;
                // A set time leads the long title, as in "<time>. <long title>". Without a time
                // the value is the long title alone.
                add(r, t.Value.tittleTimeShort, (t.Value.tiempo.HasValue ? t.Value.tiempo.Value.ToString() + ". " : "") + t.Value.tittleTimeLong);
                // A Sello source adds two more rows, authority and validity, right after its own
                // time row.
                if (t.Key == DatosVerificacion.origenTime.Sello)
                {
                    add(r, "Time-stamp authority", t.Value.textoFirmante + " (" + t.Value.textoEntidad + ")");
                    add(r, "Time-stamp validity", t.Value.validezLong);
                }
            }
            return r;
        }

        private static void add(List<KeyValuePair<string, string>> r, string titulo, string valor)
        {
            // Each title is passed through Lang.getString. A null value becomes "" and any other
            // value is trimmed, so "  abc " is stored as "abc".
            r.Add(new KeyValuePair<string, string>(Lang.getString(titulo), valor == null ? "" : valor.Trim()));
        }
    }
}
