/*
 * Lets the user pick a signing certificate from the current user's personal store, or restores one
 * saved from an earlier session, then builds its chain. selCert drives the flow. Store reads and
 * chain building run through MyBackgroundWorker2.RunAndLockForm, and the callbacks report back by
 * setting returnData, certPreselected and certs4Collection, which selCert reads once each run
 * returns. The chosen certificate must have a private key and an RSA key, and it is wrapped in a
 * ManageCert kept in certChain. checkCert needs that chain: it narrows caller-given critical and
 * warning masks with the chain's flags and shows a message box per problem found. Recognised
 * critical problems end the check with false, while warnings ask the user whether to continue.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using System.Configuration.Assemblies;
using System.Windows.Forms;
using Org.Melrotor.MisaTo.PluginBase;

namespace Org.Melrotor.MisaTo.Firma
{
    internal class StoreManager
    {
        /// <summary>
        /// Select the result of the user selection
        /// </summary>
        public enum SelResult { 
            /// <summary>
            /// The user has selected a valid cert
            /// </summary>
            OK, 
            /// <summary>
            /// No certs in computer-store
            /// </summary>
            NoCerts, 
            /// <summary>
            /// No valid Certs with Private Key Enable in Store
            /// </summary>
            NoValidCerts, 
            /// <summary>
            /// No RSA Certs in Store --> its possible the computer and/or software not working fine
            /// </summary>
            NoRSACerts, 
            /// <summary>
            /// User cancel operation
            /// </summary>
            NoCertSel, 
            /// <summary>
            /// DSA Cert selected. Only RSA Certs
            /// </summary>
            DSACert, 
            /// <summary>
            /// The user has selected a cert without Private Key
            /// </summary>
            NoPrivKey,
            /// <summary>
            /// A Cryptography Exception
            /// </summary>
            CryptoEXC, 
            /// <summary>
            /// A Generic Exception
            /// </summary>
            EXC,
            /// <summary>
            /// The prev session cert is not in STORE
            /// </summary>
            NoDisp,
            /// <summary>
            /// No prevoius session cert
            /// </summary>
            NoConf
        };

        /// <summary>
        /// Parameters to use with preload Certs System
        /// </summary>
        public class preloadInfo
        {
            /// <summary>
            /// SERIAL of the cert
            /// </summary>
            public string nSerie;
            /// <summary>
            /// SUBJECT of the cert
            /// </summary>
            public string sName;
            /// <summary>
            /// HASH Code from cert
            /// </summary>
            public string hCert;
            /// <summary>
            /// Public Key
            /// </summary>
            public string pKeySt;
            /// <summary>
            /// Constructor with all data
            /// </summary>
            /// <param name="nSerie">SERIAL</param>
            /// <param name="sName">SUBJECT</param>
            /// <param name="hCert">Hash Code</param>
            /// <param name="pKeySt">PUBLIC KEY</param>
            public preloadInfo(string nSerie, string sName, string hCert, string pKeySt)
            {
                this.nSerie = nSerie;
                this.sName = sName;
                this.hCert = hCert;
                this.pKeySt = pKeySt;
            }
        }
        const bool acceptPublicCertificate = false;
        const int NOT_TIME_VALID = 2;
        const int SELF_SIGNED = 4;
        const int UNTRUSTED_ROOT = 8;
        const int PARTIAL_CHAIN = 16;
        const int NOT_SIGNATURE_VALID = 32;
        const int UNKNOWN_STATUS = 64;
        const int REVOKED_STATUS = 128;
        const int OFFLINE_REVOCATION = 256;
        public int resultCheck = 0;
        private X509Certificate2Collection selCol;


        /// <summary>
        /// Certificate Chain
        /// </summary>
        public ManageCert certChain = null;
        /// <summary>
        /// Get the list of VALID Certs
        /// </summary>
        X509Certificate2Collection certs4Collection = null;
        /// <summary>
        /// SAVED CERT FOR RESTART SESSION
        /// </summary>
        X509Certificate2 certPreselected = null;
        /// <summary>
        /// SelResult completed
        /// </summary>
        SelResult returnData = SelResult.OK;
        /// <summary>
        /// Save Info
        /// </summary>
        preloadInfo info = null;
        /// <summary>
        /// Make Online Check of the cert chain
        /// </summary>
        bool onLineCheck = false;
        /// <summary>
        /// Constructor for instances of StoreManager
        /// </summary>
        public StoreManager()
        {
        }
        private void getCerts4Choose(MyBackgroundWorker2 my)
        {
            X509Store store;
            X509Certificate2Collection my_certs;
            try
            {
                store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
                store.Open(OpenFlags.OpenExistingOnly);
                my_certs = new X509Certificate2Collection(store.Certificates); // a copy: Mono empties store.Certificates on Close
                store.Close();
                if (my_certs.Count == 0)
                {
                    returnData = SelResult.NoCerts;
                    return;
                }
                short i = 0;
                // bTodoOk stays true while no certificate has a private key; the first one found
                // clears it. Only private-key certificates go into certs4Collection, which is the
                // list the selection dialog shows.
                bool bTodoOk = true;
                certs4Collection = new X509Certificate2Collection();
                for (i = 0; i < my_certs.Count; i++)
                {
                    if (my_certs[i].HasPrivateKey) //Solo nos interesan aquellos que contienen clave privada
                    {
                        bTodoOk = false;
                        certs4Collection.Add(my_certs[i]);
                    }
                }
                if (bTodoOk)
                {
                    returnData = SelResult.NoValidCerts;
                    return;
                }
                // This only requires at least one RSA candidate: the loop stops at the first RSA
                // certificate, and non-RSA ones stay in the list. selCert checks the key type
                // again on the one actually chosen.
                bool bNoRSA = true;
                for (i = 0; i < certs4Collection.Count; i++)
                {
                    Org.BouncyCastle.X509.X509Certificate bcCert;
                    byte[] bRaw = certs4Collection[i].GetRawCertData();
                    Org.BouncyCastle.X509.X509CertificateParser bcCertParser = new Org.BouncyCastle.X509.X509CertificateParser();
                    bcCert = bcCertParser.ReadCertificate(bRaw);
                    if (CryptoUtils.isRSA(bcCert)) // Sólo los certificados RSA
                    {
                        bNoRSA = false;
                        break;
                    }
                }
                if (bNoRSA)
                {
                    returnData = SelResult.NoRSACerts;
                    return;
                }
                returnData = SelResult.OK;
            }
            catch (System.Security.Cryptography.CryptographicException ce)
            {
                PluginConnect.Log(ce.Message);
                returnData = SelResult.CryptoEXC;
            }
            catch (Exception e)
            {
                PluginConnect.Log(e.Message);
                returnData = SelResult.EXC;
            }
        }


        /// <summary>
        /// Restores the previous session's certificate by narrowing the store first by serial
        /// number, then by subject distinguished name. If more than one certificate remains, it
        /// picks by the saved hash code string and public key string. With exactly one match, hash
        /// and key are not compared at all.
        /// </summary>
        private void preloadCertBack(MyBackgroundWorker2 my)
        {
            string sSerie = info.nSerie;
            string sSubject = info.sName;
            string sHashCode = info.hCert;
            string sPubKey = info.pKeySt;

            X509Store store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
            store.Open(OpenFlags.OpenExistingOnly);
            X509Certificate2Collection my_certs = store.Certificates;
            X509Certificate2Collection selColSub = null;
            X509Certificate2Collection mySel = null;

            // A missing serial, subject or hash means no session was saved; NoConf makes selCert
            // return without showing any dialog.
            if (sSerie == null || sHashCode == null || sSubject == null)
            {
                PluginConnect.Log("No previous cert stablished");
                returnData = SelResult.NoConf;
                return;
            }
            // validOnly is false, so expired or untrusted certificates still match here; their
            // problems show up later in the chain flags.
            mySel = my_certs.Find(X509FindType.FindBySerialNumber, sSerie, false);
            selColSub = mySel.Find(X509FindType.FindBySubjectDistinguishedName, sSubject, false); // Cogemos los válidos que tengan el Subject Name de antes.

            if (selColSub.Count < 1)
            {
                PluginConnect.Log("No previous cert session -1");
                returnData = SelResult.NoDisp;
                return;
            }
            if (selColSub.Count > 1)
            {
                bool found = false;
                // The loop doesn't stop on a match, so if several entries match, the last one
                // wins. The saved hCert must have been made the same way, as
                // GetHashCode().ToString(), for the comparison to succeed.
                for (int i = 0; i < selColSub.Count; i++)
                {
                    if (selColSub[i].GetHashCode().ToString().Equals(sHashCode) && selColSub[i].GetPublicKeyString().Equals(sPubKey))
                    {
                        certPreselected = selColSub[i];
                        found = true;
                    }
                }
                if (found == false)
                {
                    PluginConnect.Log("No previous cert session -2");
                    returnData = SelResult.NoDisp;
                    return;
                }
            }
            else
            {
                certPreselected = selColSub[0];
            }
            returnData = SelResult.OK;
        }

        private void buildChainBack(MyBackgroundWorker2 my)
        {
            certChain.BuildChain();
            if (onLineCheck)
            {
                certChain.GetRevocation4Chain(true);
            }
        }

        /// <summary>
        /// Open a Cert Selection Form
        /// </summary>
        /// <param name="f">The form referencing that will be blocked</param>
        /// <param name="info">Info for preselect a cert</param>
        /// <param name="onLineCheck">If true, it builds the chain and check if a certificate is revoked</param>
        /// <returns>The result of the operation</returns>
        public SelResult selCert(Form f, preloadInfo info, bool onLineCheck)
        {
            // There are two ways to reach certMS. With info, preloadCertBack restores the saved
            // certificate and no dialog appears. Without info, getCerts4Choose fills
            // certs4Collection and the user picks from it. Both paths then share the private-key
            // and RSA checks and the chain build. Exceptions are logged and mapped to CryptoEXC or
            // EXC instead of propagating.
            X509Certificate2 certMS;
            try
            {
                if (info != null)
                {
                    MyBackgroundWorker2 backwork = new MyBackgroundWorker2(preloadCertBack);
                    backwork.ignoreMSG = true;
                    // preloadCertBack reads the saved data from this field, so it must be set
                    // before the worker runs.
                    this.info = info;
                    backwork.RunAndLockForm(null);

                    // This reads the value the callback left in returnData, so the callback must
                    // have finished when RunAndLockForm returns.
                    if (this.returnData != SelResult.OK)
                    {
                        return returnData;
                    }
                    certMS = certPreselected;
                }
                else
                {
                    MyBackgroundWorker2 backwork = new MyBackgroundWorker2(getCerts4Choose);
                    backwork.ignoreMSG = true;
                    backwork.RunAndLockForm(null);
                    if (returnData != SelResult.OK)
                    {
                        return returnData;
                    }
                    X509Certificate2Collection mySel = null;
                    IntPtr _handle = IntPtr.Zero;

                    // With no form, IntPtr.Zero is passed as the dialog's owner handle.
                    if (f != null)
                    {
                        _handle = f.Handle;
                    }

                    mySel = NortaRio.X509Certificate2UIAlt.SelectFromCollection(certs4Collection, Principal.resmgr.GetString("ListText"),
                                                                    Principal.resmgr.GetString("SelText"),
                                                                    X509SelectionFlag.SingleSelection,
                                                                     _handle);
                    // Anything other than exactly one selected certificate, including none, is
                    // treated as the user cancelling.
                    if (mySel.Count != 1)
                    {
                        return SelResult.NoCertSel;
                    }
                    certMS = mySel[0];
                }
                // The restored path hasn't checked the private key or key type yet, and the dialog
                // list was filtered only for private keys, so both checks run here on the final
                // choice.
                if (!certMS.HasPrivateKey)
                {
                    return SelResult.NoPrivKey;
                }
                Org.BouncyCastle.X509.X509Certificate cert;
                cert = CryptoUtils.X509_MS2BC(certMS);
                // Every non-RSA key is reported as DSACert, whatever its actual algorithm.
                if (!CryptoUtils.isRSA(cert))
                {
                    return SelResult.DSACert;
                }
                certChain = new ManageCert();
                certChain.SetCertificate(certMS);
                // The delegate reads the onLineCheck field, not the parameter, so one of the
                // branches below must set the field before back runs.
                MyBackgroundWorker2.MyBackStartDelegate buildChain = delegate(MyBackgroundWorker2 worker)
                    {
                        certChain.BuildChain();
                        if (this.onLineCheck)
                        {
                            certChain.GetRevocation4Chain(true);
                        }
                    };
                MyBackgroundWorker2 back = new MyBackgroundWorker2(buildChain);
                CertWait cw = null;
                // For an online check, a CertWait window is shown over the disabled form while
                // revocation data is fetched, and the form is re-enabled once the worker returns.
                // This path uses f without a null check, so callers asking for an online check
                // must pass a form.
                if (onLineCheck)
                {
                    f.Enabled = false;
                    this.onLineCheck = true;
                    cw = new CertWait(Principal.resmgr.GetString("certWaiting"), Melrotor.MisaTo.Firma.Properties.Resources.comprobandoelestadodelfiche);
                    f.Enabled = false;
                    f.Focus();
                    f.Refresh();
                    cw.Show(f);
                    cw.Focus();
                }
                else
                {
                    // Without an online check only the chain is built, and the worker's messages
                    // are suppressed.
                    back.ignoreMSG = true;
                    this.onLineCheck = false;
                }
                back.RunAndLockForm(null);
                if (onLineCheck)
                {
                    cw.Close();
                    cw = null;
                    if (f != null)
                    {
                        f.Enabled = true;
                        f.Focus();
                    }
                }
                PluginConnect.Log("Cert in chain: " + certChain.GetChain().Length);
            }
            catch (System.Security.Cryptography.CryptographicException ce)
            {
                PluginConnect.Log(ce.Message);
                return SelResult.CryptoEXC;
            }
            catch (Exception e)
            {
                PluginConnect.Log(e.Message);
                return SelResult.EXC;
            }
            return SelResult.OK;

        }

        //metodos de Certificados con problemas:


        DialogResult CheckFlagsMsg(IWin32Window owner, string msg, bool isCritical)
        {
            // Critical problems get an OK button with an error icon. Warnings get Yes and No with
            // an exclamation icon, plus the appended continue question.
            MessageBoxButtons Mes_button = isCritical ? MessageBoxButtons.OK : MessageBoxButtons.YesNo;
            MessageBoxIcon Mes_icon = isCritical ? MessageBoxIcon.Error : MessageBoxIcon.Exclamation;
            DialogResult resultado;
            string qmsg = Principal.resmgr.GetString(msg);

            if (!isCritical)
            {
                qmsg += "\n" + Principal.resmgr.GetString("continueCertMsg");
            }
            resultado = MessageBox.Show(owner, qmsg, Principal.resmgr.GetString("AlertCertVerif"), Mes_button, Mes_icon);
            // A critical box offers only OK, so its answer is replaced with No, which makes
            // CheckFlags stop and return false.
            if (isCritical) // si lo hay continua el proceso.
            {
                resultado = DialogResult.No;
                return resultado;//continua el proceso cancelando.
            }
            return resultado;
        }

        /// <summary>
        /// Walks the flags in a fixed order and shows one message for each problem present; the
        /// first No ends the walk with false. Temporary and permanent failures share one message.
        /// If none of the listed flags is set, resultado stays Yes and the result is true.
        /// </summary>
        bool CheckFlags(IWin32Window owner, EnumFlags<ManageCert._ChainFlagsEnum> flags, bool isCritical)
        {
            DialogResult resultado = DialogResult.Yes;
            if (flags.checkFlag(ManageCert._ChainFlagsEnum.CERT_PURPOSE_INVALID))
            {
                resultado = CheckFlagsMsg(owner, "certPurposeInvalidMsg", isCritical);
                if (resultado == DialogResult.No)
                {
                    return false;
                }
            }
            if (flags.checkFlag(ManageCert._ChainFlagsEnum.CERT_EXPIRED))
            {
                resultado = CheckFlagsMsg(owner, "certExpiredMsg", isCritical);
                if (resultado == DialogResult.No)
                {
                    return false;
                }
            }
            if (flags.checkFlag(ManageCert._ChainFlagsEnum.CERT_REVOKED))
            {
                resultado = CheckFlagsMsg(owner, "RevStat", isCritical);
                if (resultado == DialogResult.No)
                {
                    return false;
                }
            }
            if (flags.checkFlag(ManageCert._ChainFlagsEnum.CERT_TEMP_FAIL) || flags.checkFlag(ManageCert._ChainFlagsEnum.CERT_PERM_FAIL))
            {
                resultado = CheckFlagsMsg(owner, "certFailMsg", isCritical);
                if (resultado == DialogResult.No)
                {
                    return false;
                }
            }
            if (flags.checkFlag(ManageCert._ChainFlagsEnum.NOT_TIME_VALID))
            {
                resultado = CheckFlagsMsg(owner, "certNotYetValidMsg", isCritical);
                if (resultado == DialogResult.No)
                {
                    return false;
                }
            }
            if (flags.checkFlag(ManageCert._ChainFlagsEnum.NOT_TIME_VALID))
            {
                resultado = CheckFlagsMsg(owner, "NotTimeV", isCritical);
                if (resultado == DialogResult.No)
                {
                    return false;
                }
            }
            if (flags.checkFlag(ManageCert._ChainFlagsEnum.CERT_SELF_SIGNED))
            {
                resultado = CheckFlagsMsg(owner, "SelfSigned", isCritical);
                if (resultado == DialogResult.No)
                {
                    return false;
                }
            }
            // An untrusted root is reported only for certificates that aren't self-signed, since
            // the SelfSigned message already covers that case.
            if (flags.checkFlag(ManageCert._ChainFlagsEnum.UNTRUSTED_ROOT) && (!flags.checkFlag(ManageCert._ChainFlagsEnum.CERT_SELF_SIGNED)))
            {
                resultado = CheckFlagsMsg(owner, "Untrusted", isCritical);
                if (resultado == DialogResult.No)
                {
                    return false;
                }
            }
            if (flags.checkFlag(ManageCert._ChainFlagsEnum.PARTIAL_CHAIN))
            {
                resultado = CheckFlagsMsg(owner, "PartialC", isCritical);
                if (resultado == DialogResult.No)
                {
                    return false;
                }
            }
            if (flags.checkFlag(ManageCert._ChainFlagsEnum.CERT_REV_INCOMPLETE_INFO))
            {
                resultado = CheckFlagsMsg(owner, "certRevIncompleteInfoMsg", isCritical);
                if (resultado == DialogResult.No)
                {
                    return false;
                }
            }
            if (flags.checkFlag(ManageCert._ChainFlagsEnum.CERT_REV_NO_INFO))
            {
                resultado = CheckFlagsMsg(owner, "certRevNoInfoMsg", isCritical);
                if (resultado == DialogResult.No)
                {
                    return false;
                }
            }
            if (flags.checkFlag(ManageCert._ChainFlagsEnum.NOT_SIGNATURE_VALID))
            {
                resultado = CheckFlagsMsg(owner, "InvalidSig", isCritical);
                if (resultado == DialogResult.No)
                {
                    return false;
                }
            }
            if (flags.checkFlag(ManageCert._ChainFlagsEnum.OTHER_TEMP_FAIL) || flags.checkFlag(ManageCert._ChainFlagsEnum.OTHER_PERM_FAIL))
            {
                resultado = CheckFlagsMsg(owner, "otherFailMsg", isCritical);
                if (resultado == DialogResult.No)
                {
                    return false;
                }
            }
            // The answer here isn't tested inline; it decides the result through the comparison
            // below, so answering No gives false.
            if (flags.checkFlag(ManageCert._ChainFlagsEnum.OTHER_REVOKED))
            {
                resultado = CheckFlagsMsg(owner, "otherCertMsg", isCritical);
            }
            // True when every prompt was answered Yes, or when no prompt ran.
            return resultado == DialogResult.Yes;
        }

        /// <summary>
        /// This method is also for when the user does not do an online check
        /// </summary>
        /// <param name="critical">Critical Flags</param>
        /// <param name="warning">Warning Flags</param>
        /// <param name="owner">Form who call it</param>
        /// <returns>If the chain is valid, returns true</returns>
        public bool checkCert(ManageCert._ChainFlagsEnum critical, ManageCert._ChainFlagsEnum warning, Form owner)
        {
            // Without a chain from a successful selCert there is nothing to check, so the
            // certificate is refused.
            if (certChain == null)
            {
                return false;
            }

            EnumFlags<ManageCert._ChainFlagsEnum> criticalFlags = new EnumFlags<ManageCert._ChainFlagsEnum>(critical);
            EnumFlags<ManageCert._ChainFlagsEnum> warningFlags = new EnumFlags<ManageCert._ChainFlagsEnum>(warning);
            // Both masks go through intersec with the chain's current flags, and only what remains
            // is reported below.
            criticalFlags.intersec(certChain.chainFlags.enumValue);
            warningFlags.intersec(certChain.chainFlags.enumValue);
            // Critical problems are handled first. If they pass, or none remain, any warnings are
            // put to the user. With neither, the chain is accepted.
            if (criticalFlags.hasFlags()) //critical flags --> 
            {
                if (!CheckFlags(owner, criticalFlags, true))
                {
                    return false;
                }
            }
            if (warningFlags.hasFlags())
            {
                return CheckFlags(owner, warningFlags, false);
            }
            return true;
        }
    }
}
