using System;
using System.Collections;
using System.IO;
using iTextSharp.text;
using iTextSharp.text.pdf;
using Org.Melrotor.MisaTo.NortaRio;

namespace Org.Melrotor.MisaTo.Verificador
{
    /// <summary>
    /// Writes the verification report of a file as a PDF (iTextSharp): one section per signer
    /// with the lines of the extended report. CreadorInformes hands its work here.
    /// </summary>
    internal static class InformePDF
    {
        /// <summary>Returns the path of the report written in the temporary folder, or "" on failure.</summary>
        internal static string escribe(IEnumerable datos, typeResult tipo, string name, string dir)
        {
            try
            {
                string path = Path.Combine(Path.GetTempPath(), Path.GetFileNameWithoutExtension(name) + "_" + DateTime.Now.ToString("yyyyMMddHHmmss") + "_report.pdf");
                using (FileStream fs = new FileStream(path, FileMode.Create))
                {
                    Document doc = new Document(PageSize.A4);
                    PdfWriter.GetInstance(doc, fs);
                    doc.Open();
                    doc.Add(new Paragraph(Lang.getString("Verification report"), FontFactory.GetFont(FontFactory.HELVETICA_BOLD, 16)));
                    doc.Add(new Paragraph(Path.Combine(dir, name) + "   " + DateTime.Now.ToString()));
                    Font bold = FontFactory.GetFont(FontFactory.HELVETICA_BOLD, 10);
                    Font normal = FontFactory.GetFont(FontFactory.HELVETICA, 10);
                    foreach (DatosVerificacion d in datos)
                    {
                        doc.Add(new Paragraph(" "));
                        doc.Add(new Paragraph(d.textName, FontFactory.GetFont(FontFactory.HELVETICA_BOLD, 12)));
                        foreach (var l in VerificaInfo.lineas(d, Path.Combine(dir, name)))
                        {
                            doc.Add(new Paragraph(l.Key, bold));
                            doc.Add(new Paragraph("    " + l.Value, normal));
                        }
                    }
                    doc.Close();
                }
                return path;
            }
            catch (Exception e)
            {
                LogReg.Log(e);
                return "";
            }
        }
    }
}
