/*
 * Holds the signing certificate manager and returns its certificate in BouncyCastle form, or null
 * while no manager has been set.
 */
using iTextSharp.text.pdf;
using System.Windows.Forms;
using Org.Melrotor.MisaTo.NortaRio;

using Org.BouncyCastle.X509;

namespace Org.Melrotor.MisaTo.Firma
{
    class CryptoConfig
    {

        public ManageCert manageCert;
        public X509Certificate signerBC
        {
            get
            {
                if (manageCert == null) return null;
                return manageCert.GetCertificateBC();
            }
        }
        
    }
    }
