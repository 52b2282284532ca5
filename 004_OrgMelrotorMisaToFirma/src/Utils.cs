using System;
using System.Text;
using System.Windows.Forms;
using Org.Melrotor.MisaTo.Firma.Properties;

namespace Org.Melrotor.MisaTo.Firma
{
    /// <summary>
    /// Helpers of the signing plug-in: the NortaRio ones plus those typed with Firma classes
    /// (certificate preselection and choice, the PDF options view).
    /// </summary>
    internal class Utils : Org.Melrotor.MisaTo.NortaRio.Utils
    {
        public PDFConfig pdfconf = new PDFConfig();

        public static string ToHex(byte[] data)
        {
            StringBuilder sb = new StringBuilder();
            foreach (byte b in data) sb.Append(b.ToString("X2"));
            return sb.ToString();
        }

        /// <summary>
        /// Re-selects the certificate stored in the settings (nSerie, sName, hashCert, pKId).
        /// Returns null when none is stored or it is no longer available; unless silent, says why.
        /// </summary>
        public ManageCert preLoadCert(Form owner, bool silent, bool onLineCheck)
        {
            Settings s = Settings.Default;
            if (isEmpty(s.nSerie) || isEmpty(s.sName)) return null;
            StoreManager sm = new StoreManager();
            StoreManager.SelResult r = sm.selCert(owner, new StoreManager.preloadInfo(s.nSerie, s.sName, s.hashCert, s.pKId), onLineCheck);
            if (r == StoreManager.SelResult.OK) return sm.certChain;
            if (!silent) MessageBox.Show(owner, Principal.resmgr.GetString(r.ToString()), Principal.resmgr.GetString("adselCert"));
            return null;
        }

        /// <summary>
        /// Lets the user choose a certificate of the store; on OK sm.certChain holds its chain.
        /// </summary>
        public StoreManager.SelResult SelCertificate(StoreManager sm, bool onLineCheck, Form owner)
        {
            return sm.selCert(owner, null, onLineCheck);
        }
    }
}
