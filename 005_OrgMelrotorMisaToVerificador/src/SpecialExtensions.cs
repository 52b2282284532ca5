using System.Collections.Generic;

namespace Org.Melrotor.MisaTo.Verificador
{
    /// <summary>
    /// Extensions of signature and time-stamp files other than PDF: the open-file filter and the
    /// list the name matching compares against.
    /// </summary>
    public static class SpecialExtensions
    {
        public static List<string> signExtensionsWOPDF = new List<string>() { "p7b", "p7s", "p7m", "pkcs7", "sig", "pem", "tsr", "tst" };
        public static string signFilterExtensionsWOPDF = "*." + string.Join(";*.", signExtensionsWOPDF.ToArray());
    }
}
