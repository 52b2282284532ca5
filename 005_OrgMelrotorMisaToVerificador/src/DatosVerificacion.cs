/*
 * Turns one signer from a parsed signature into the verdicts and texts a report shows: the format,
 * who signed and under which CA, the time sources found, and the trust, revocation, integrity and
 * correspondence grades, which are folded into one overall grade. The constructor takes a
 * MySigner, walks its reference chain to the firma and FileData objects, and then calls
 * fillVerificationData. That method runs its sections in a fixed order: signature type first, then
 * the time sources, then the grades. Later sections read the fields that earlier ones set, such as
 * tipoFirma, isTimeStamp and origenTiempo. Texts come from Program.resmgr and default to the "NA"
 * resource string, so any section that fails keeps that text and the incierto state.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Drawing;
using Org.Melrotor.MisaTo.NortaRio;
using Org.BouncyCastle.X509;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.Cms;
using Org.BouncyCastle.Tsp;
using Org.BouncyCastle.Asn1.Cms;
using System.Security.Cryptography.X509Certificates;

namespace Org.Melrotor.MisaTo.Verificador
{
    /// <summary>
    /// Holds one signer's verification results as plain fields. They are all filled once, inside
    /// the constructor, and are read afterwards as display data.
    /// </summary>
    public class DatosVerificacion
    {
        /// <summary>
        /// Bit flags marking which time sources were found: Sello = 1, Signer = 2, PDF = 4. They
        /// combine by OR, so a time stamp plus a signing time is 3. NONE (0) means no source was
        /// found.
        /// </summary>
        [Flags]
        public enum origenTime
        {
            NONE=0,
            Sello=1,
            Signer=2,
            PDF=4,
            /// <summary>
            /// These aliases share the numeric values above. HIDDEN equals NONE, so the two cannot
            /// be told apart once stored.
            /// </summary>
            TIMESTAMP = Sello, STAMPINGCERT = Signer, HIDDEN = NONE
        }

        /// <summary>
        /// The signature format detected by detectTipoFirma. fillVerificationData maps it to the
        /// format and type labels.
        /// </summary>
        public enum tipoCMS
        {
            PKCS7,
            CMS,
            TSR,
            PDF,
            CAdES_C,
            CAdES_T,
            PKCS7yT,
            CAdES_XL
        }

        /// <summary>
        /// Verdicts ranked from best (correcto = 0) to worst (invalido = 3). computaMultipleEstado
        /// relies on this numeric order.
        /// </summary>
        public enum Estado
        {
            correcto,
            mediovalido,
            incierto,
            invalido,
            /// <summary>
            /// The upper-case aliases reuse the same four values, so CORRECTO == correcto, and so
            /// on.
            /// </summary>
            CORRECTO = correcto, INDETERMINADO = mediovalido, ADVERTENCIA = incierto, ERROR = invalido
        }

        /// <summary>The worst of the three states (invalido, then incierto, then mediovalido).</summary>
        public static Estado computaMultipleEstado(Estado a, Estado b, Estado c)
        {
            // Compares the states by their integer rank and returns the largest. Example: correcto
            // (0), incierto (2) and mediovalido (1) give max(0, 2, 1) = 2, which is incierto.
            return (Estado)Math.Max((int)a, Math.Max((int)b, (int)c));
        }

        /// <summary>
        /// Maps a state to a background colour. correcto and mediovalido share the same green. Any
        /// value outside the four named states, for example an out-of-range cast, falls through to
        /// Crimson.
        /// </summary>
        public static Color getColor(Estado color)
        {
            switch (color)
            {
                case Estado.correcto:
                case Estado.mediovalido:
                    // The same colour is used for correcto and mediovalido, so this colour alone
                    // does not tell the two apart.
                    return Color.FromArgb(170, 239, 180);
                case Estado.incierto:
                    return Color.FromArgb(255, 225, 75);
                case Estado.invalido:
                    return Color.FromArgb(235,100,90);
            }
            // Reached only when the value matches none of the four cases above.
            return Color.Crimson;
        }

        /// <summary>
        /// Uses the same state-to-colour table as getColor, including the Crimson fallback.
        /// </summary>
        public static Color getExtendedColor(Estado color)
        {
            switch (color)
            {
                case Estado.correcto:
                case Estado.mediovalido:
                    return Color.FromArgb(170, 239, 180);
                case Estado.incierto:
                    return Color.FromArgb(255, 225, 75);
                case Estado.invalido:
                    return Color.FromArgb(235, 100, 90);
            }
            return Color.Crimson;
        }

        /// <summary>
        /// One entry of dic_tiempo. It holds a time source's titles, its time, and the checks made
        /// on that source: validity, correspondence, trust and revocation of its signer.
        /// </summary>
        public struct MiTiempo
        {
            public string tittleTimeShort;
            public string tittleTimeLong;
            /// <summary>
            /// Null when the source carries no time. The NONE placeholder entry always has null
            /// here.
            /// </summary>
            public DateTime? tiempo;
            public Estado estado;
            public string validezLong;
            public string validezShort;
            public string textoCorrespondencia;
            public Estado estadoCorrespondencia;
            /// <summary>
            /// Filled only for a time stamp's signer, using the same trust and revocation logic as
            /// the main signer.
            /// </summary>
            public ValorCRIC confianza;
            public ValorCRIC revocacion;
            public string textoFirmante;
            public string textoEntidad;
            /// <summary>
            /// Set when the time stamp has more than one signer. Only the first signer's data is
            /// stored in this entry.
            /// </summary>
            public bool extraSigners;
            /// <summary>
            /// Only the titles, time and state come from the arguments. Every verification field
            /// starts as the "NA" text, or incierto for the states, until the code sets it.
            /// </summary>
            public MiTiempo(string mini, string maxi, DateTime? t, Estado state)
            {
                tittleTimeShort = mini;
                tittleTimeLong = maxi;
                tiempo = t;
                estado = state;
                validezLong = Program.resmgr.GetString("NA");
                validezShort = Program.resmgr.GetString("NA");
                textoCorrespondencia = Program.resmgr.GetString("NA");
                estadoCorrespondencia = Estado.incierto;
                confianza = new ValorCRIC(Estado.incierto, Program.resmgr.GetString("NA"), Program.resmgr.GetString("NA"));
                revocacion = new ValorCRIC(Estado.incierto, Program.resmgr.GetString("NA"), Program.resmgr.GetString("NA"));
                textoFirmante = Program.resmgr.GetString("NA");
                textoEntidad = Program.resmgr.GetString("NA");
                extraSigners = false;
            }
        }
        /// <summary>
        /// One graded check: a state with short and long display texts. It is used for trust,
        /// revocation, integrity, correspondence and the overall grade.
        /// </summary>
        public struct ValorCRIC
        {
            public Estado estado;
            public string textShort;
            public string textLong;
            public ValorCRIC(Estado state, string mini, string maxi)
            {
                estado = state;
                textShort = mini;
                textLong = maxi;
            }
        }

        #region Datos

        /// <summary>
        /// Taken from the signer's reference chain in the constructor. FileData sits one level
        /// further down that chain.
        /// </summary>
        internal firma firma;
        internal FileData filedata;
        /// <summary>
        /// The signer that every top-level grade is about.
        /// </summary>
        internal MySigner elfirmante;
        /// <summary>
        /// Set only when a time stamp with at least one signer is found. It is the first signer of
        /// that time stamp, otherwise null.
        /// </summary>
        internal MySigner elsellador;
        internal tipoCMS tipoFirma;

        /// <summary>
        /// These display strings start as "NA". They keep that value if their section in
        /// fillVerificationData throws.
        /// </summary>
        internal string textFormat = Program.resmgr.GetString("NA");
        internal string textTipo = Program.resmgr.GetString("NA");
        internal string textName = Program.resmgr.GetString("NA");
        internal string textCA = Program.resmgr.GetString("NA");
        internal string textPeriodo = Program.resmgr.GetString("NA");

        /// <summary>
        /// True only for a direct time stamp (isDirectTS). It changes how integrity, correspondence
        /// and the hashes are judged.
        /// </summary>
        internal bool isTimeStamp = false;
        internal DateTime? sello = null;
        internal string tituloSelloExt = Program.resmgr.GetString("InfoSelloExtTitulo");

        /// <summary>
        /// Which time sources exist. The trust and revocation methods test it against NONE to
        /// choose between their "time included" and "no time" messages.
        /// </summary>
        public EnumFlags<origenTime> origenTiempo = new EnumFlags<origenTime>(origenTime.NONE);
        /// <summary>
        /// Keyed by source. After a normal run it holds the NONE placeholder plus one entry for
        /// each of Sello, Signer and PDF that was found.
        /// </summary>
        public Dictionary<origenTime, MiTiempo> dic_tiempo = new Dictionary<origenTime, MiTiempo>();

        /// <summary>
        /// The four partial grades start as incierto with "NA" texts. gradoGeneral is derived from
        /// them at the end of fillVerificationData.
        /// </summary>
        internal ValorCRIC gradoConfianza = new ValorCRIC(Estado.incierto, Program.resmgr.GetString("NA"), Program.resmgr.GetString("NA"));
        internal ValorCRIC gradoRevocacion = new ValorCRIC(Estado.incierto, Program.resmgr.GetString("NA"), Program.resmgr.GetString("NA"));
        internal ValorCRIC gradoIntegridad = new ValorCRIC(Estado.incierto, Program.resmgr.GetString("NA"), Program.resmgr.GetString("NA"));
        internal ValorCRIC gradoCorrespondencia = new ValorCRIC(Estado.incierto, Program.resmgr.GetString("NA"), Program.resmgr.GetString("NA"));

        /// <summary>
        /// Digest algorithm name and hex digests for display. They are filled in the hash step and
        /// stay "NA" when the data digest is null.
        /// </summary>
        internal string algoritmoSigner = Program.resmgr.GetString("NA");
        internal string hashOfSign = Program.resmgr.GetString("NA");
        internal string hashOfFile = Program.resmgr.GetString("NA");
        /// <summary>
        /// Set by the correspondence step to either the signed file's path or the
        /// "matchFilePathAttached" text.
        /// </summary>
        internal string nameOfFile = Program.resmgr.GetString("NA");
        /// <summary>
        /// The combined verdict. It is computed last, from the trust, revocation, integrity and
        /// correspondence grades.
        /// </summary>
        internal ValorCRIC gradoGeneral = new ValorCRIC(Estado.incierto, Program.resmgr.GetString("NA"), Program.resmgr.GetString("NA"));
        #endregion

        /// <summary>
        /// The signer must carry reference.reference.reference. If any link is null, the
        /// constructor throws before fillVerificationData runs.
        /// </summary>
        public DatosVerificacion(MySigner misigner)
        {
            elfirmante = misigner;
            firma = misigner.reference.reference;
            filedata = misigner.reference.reference.reference;

            // Fills every field during construction, so callers only read the results.
            fillVerificationData();
        }

        /// <summary>
        /// Each section sits in its own try with an empty catch. A failing section leaves its
        /// fields at their defaults and the later sections still run. The order matters: tipoFirma
        /// and isTimeStamp are set before the integrity, correspondence and hash steps read them,
        /// and the time sections run before the grades because the grade messages depend on
        /// origenTiempo.
        /// </summary>
        public void fillVerificationData()
        {
            origenTiempo.add(origenTime.PDF);

            try
            {
                // If detection throws, tipoFirma keeps its default value, which is the first
                // member, PKCS7, and the labels stay "NA".
                tipoFirma = detectTipoFirma(elfirmante, firma);
                switch (tipoFirma)
                {
                    case tipoCMS.PKCS7:
                        textFormat = "PKCS7";
                        textTipo = Program.resmgr.GetString("SignatureTipo");
                        break;
                    case tipoCMS.PKCS7yT:
                        textFormat = "PKCS7 / CAdES-T";
                        textTipo = Program.resmgr.GetString("SignatureTipo");
                        break;
                    case tipoCMS.CMS:
                        textFormat = "CMS";
                        textTipo = Program.resmgr.GetString("SignatureTipo");
                        break;
                    case tipoCMS.CAdES_C:
                        textFormat = "CAdES-C";
                        textTipo = Program.resmgr.GetString("SignatureTipo");
                        break;
                    case tipoCMS.CAdES_T:
                        textFormat = "CAdES-T";
                        textTipo = Program.resmgr.GetString("SignatureTipo");
                        break;
                    case tipoCMS.CAdES_XL:
                        textFormat = "CAdES-XL";
                        textTipo = Program.resmgr.GetString("SignatureTipo");
                        break;
                    // Time-stamp responses take both labels from resources instead of a literal
                    // format name.
                    case tipoCMS.TSR:
                        textFormat = Program.resmgr.GetString("TSR");
                        textTipo = Program.resmgr.GetString("TSR");
                        break;
                    case tipoCMS.PDF:
                        textFormat = "PDF";
                        textTipo = Program.resmgr.GetString("PDFSignatureTipo");
                        break;
                    // Reached only if tipoFirma holds a value outside the declared members.
                    default:
                        textFormat = "CMS";
                        textTipo = Program.resmgr.GetString("SignatureTipo");
                        break;
                }
            }
            catch { }

            try {
                // The signer's name is the simple name of the certificate subject. It is set
                // before the chain lookups, so it survives if they throw.
                textName = CryptoUtils.getSimpleName(elfirmante.match.signerCert.SubjectDN.ToString());
                // The CA shown is the subject of the last certificate in the simple chain. An
                // empty chain makes cadena[cadena.Length - 1] throw, leaving textCA and
                // textPeriodo at "NA".
                Org.BouncyCastle.X509.X509Certificate[] cadena = elfirmante.mgcert.GetSimpleChain();
                // When the chain is flagged as weak, the incomplete-chain text is shown instead of
                // a CA name.
                if (!elfirmante.mgcert.chainFlags.checkFlag(ManageCert._ChainFlagsEnum.VALIDITY_WEAK_CHAIN))
                {
                    textCA = CryptoUtils.getSimpleName(cadena[cadena.Length - 1].SubjectDN.ToString());
                }
                else
                {
                    textCA = Program.resmgr.GetString("incompleteChainResume");
                }
                // Validity period shown as the NotBefore and NotAfter short dates joined by " - ".
                textPeriodo = elfirmante.mgcert.GetCertificateBC().NotBefore.ToShortDateString() + " - " +
                    elfirmante.mgcert.GetCertificateBC().NotAfter.ToShortDateString();
            }catch{}

            try
            {
                // For a direct time stamp, the token's generation time goes into sello, and
                // isTimeStamp switches the later checks to time-stamp rules.
                if (elfirmante.reference.isDirectTS())
                {
                    //Estamos en una Sello de Tiempo, vamos a importar los datos del Sello al panel de Tiempo
                    sello = elfirmante.reference.tinfo.GenTime.ToDateTime();
                    isTimeStamp = true;
                }
            }catch{}

            try
            {
                // origenTiempo is set to NONE here. The blocks below add a flag for each time
                // source they find.
                origenTiempo.set(origenTime.NONE);
                // A placeholder entry describing the "no time included" case, with a null time and
                // an incierto state.
                MiTiempo temp = new MiTiempo(Program.resmgr.GetString("signingTimeVoid"), Program.resmgr.GetString("InfoTimeNoInc"), null, Estado.incierto);
                // Dictionary.Add throws on a key that already exists. In that case the catch keeps
                // the earlier entry.
                dic_tiempo.Add(origenTime.NONE, temp);
            }
            catch{}


            try{
                //Datos del Tiempo desde CAdES
                MyCms sellaTiempo = (MyCms)Utilities.getSelloTiempo(elfirmante);
                // A null result means the signer has no embedded time stamp, so no Sello entry or
                // flag is added. A result of another type fails the cast and is caught.
                if (sellaTiempo != null)
                {
                    MiTiempo temp = new MiTiempo(Program.resmgr.GetString("NA"), Program.resmgr.GetString("NA"), null, Estado.incierto);
                    // The time stamp's generation time is converted to local time for display.
                    temp.tiempo = sellaTiempo.tinfo.GenTime.ToDateTime().ToLocalTime();
                    temp.tittleTimeLong = Program.resmgr.GetString("InfoTimeIncSello");
                    temp.tittleTimeShort = Program.resmgr.GetString("timeStampTit");
                    // Marks that the time stamp has extra signers. The loop below still reads only
                    // the first one, because it breaks after one pass.
                    if (sellaTiempo.signers.Count > 1)
                    {
                        temp.extraSigners = true;
                    }
                    // tempSigner stays null if the signer collection is empty. That case falls
                    // into the invalid branch below.
                    MySigner tempSigner=null;
                    // The first signer's name, chain end, trust and revocation are computed with
                    // the same methods used for the main signer. That signer is also stored as
                    // elsellador.
                    foreach (MySigner firmanteSello in sellaTiempo.signers)
                    {
                        temp.textoFirmante = CryptoUtils.getSimpleName(firmanteSello.match.signerCert.SubjectDN.ToString());
                        Org.BouncyCastle.X509.X509Certificate[] cadena = firmanteSello.mgcert.GetSimpleChain();
                        if (!firmanteSello.mgcert.chainFlags.checkFlag(ManageCert._ChainFlagsEnum.VALIDITY_WEAK_CHAIN))
                        {
                            temp.textoEntidad = CryptoUtils.getSimpleName(cadena[cadena.Length - 1].SubjectDN.ToString());
                        }
                        else
                        {
                            temp.textoEntidad = Program.resmgr.GetString("incompleteChainResume");
                        }
                        // These calls run before the Sello flag is added below. Their
                        // time-dependent messages therefore see only the flags that exist at this
                        // point.
                        temp.confianza = determinaGradoConfianza(firmanteSello);
                        temp.revocacion = determinaGradoRevocacion(firmanteSello);
                        tempSigner = firmanteSello;
                        elsellador = tempSigner;
                        break;
                    }
                    // A digest match gives the correspondence correcto. A mismatch gives incierto
                    // here, not invalido, but it still makes the time stamp's validity invalid
                    // below.
                    if (sellaTiempo.globalMatch)
                    {
                        temp.estadoCorrespondencia = Estado.correcto;
                        temp.textoCorrespondencia = Program.resmgr.GetString("InfoCorrespondenciaSelloOK");
                    }
                    else
                    {
                        temp.estadoCorrespondencia = Estado.incierto;
                        temp.textoCorrespondencia = Program.resmgr.GetString("InfoCorrespondenciaSelloBAD");
                    }
                    // The time stamp is invalid if any of these hold: no global match, trust or
                    // revocation invalid, no signer, or a data or attribute mismatch. It is valid
                    // only if it matches, its trust is correcto and its signer matches fully.
                    // Anything else is a warning. Example: matching data with trust incierto and
                    // revocation correcto passes the first test, fails the trust check in the
                    // second, and ends as incierto.
                    if (!sellaTiempo.globalMatch || temp.confianza.estado.Equals(DatosVerificacion.Estado.invalido) || temp.revocacion.estado.Equals(DatosVerificacion.Estado.invalido) ||
                        tempSigner == null || !tempSigner.match.matchData || !tempSigner.match.matchAttributes)
                    {
                        temp.validezLong = Program.resmgr.GetString("InfoValidezSelloBAD");
                        temp.validezShort = temp.validezLong;
                        temp.estado = Estado.invalido;
                    }
                    else if (sellaTiempo.globalMatch && temp.confianza.estado.Equals(DatosVerificacion.Estado.correcto) &&
                        tempSigner != null && tempSigner.match.matchData && tempSigner.match.matchAttributes)
                    {
                        // Revocation is not required to be correcto for this OK branch. It only
                        // had to avoid invalido in the first test.
                        temp.validezLong = Program.resmgr.GetString("InfoValidezSelloOK");
                        temp.validezShort = temp.validezLong;
                        temp.estado = Estado.correcto;
                    }
                    else
                    {
                        // Reached when nothing is invalid but trust is not correcto, for example
                        // incierto or mediovalido.
                        temp.validezLong = Program.resmgr.GetString("InfoValidezSelloWARN");
                        temp.validezShort = temp.validezLong;
                        temp.estado = Estado.incierto;
                    }
                    
                    // The Sello flag and entry are recorded only after every field of temp has
                    // been set.
                    origenTiempo.add(origenTime.Sello);
                    dic_tiempo.Add(origenTime.Sello, temp);
                }
            }catch{}

            try
            {
                //Datos del tiempo desde CMS
                MiTiempo temp = new MiTiempo(Program.resmgr.GetString("NA"), Program.resmgr.GetString("NA"), null, Estado.incierto);
                // The signing time comes from the signer's signed attributes. Without a value, no
                // Signer flag or entry is created.
                temp.tiempo = CryptoUtils.getSigningTime(elfirmante.sig.SignedAttributes);
                if (temp.tiempo.HasValue)
                {
                    // The signing time is converted to local time, like the time stamp's time.
                    temp.tiempo = temp.tiempo.Value.ToLocalTime();
                    temp.tittleTimeShort = Program.resmgr.GetString("signingTimeTit");
                    temp.tittleTimeLong = Program.resmgr.GetString("InfoTimeIncSigner");
                    origenTiempo.add(origenTime.Signer);
                    dic_tiempo.Add(origenTime.Signer, temp);
                }
            }
            catch{}

            try{
                // The PDF time source is read only for PDF signatures. Other types never get a PDF
                // entry in dic_tiempo.
                if (tipoFirma.Equals(tipoCMS.PDF))
                {
                    //Datos del tiempo desde PDF
                    MiTiempo temp = new MiTiempo(Program.resmgr.GetString("NA"), Program.resmgr.GetString("NA"), null, Estado.incierto);
                    // The PDF date is stored as given, with no ToLocalTime call.
                    temp.tiempo = elfirmante.reference.pdfData.datePDF;
                    if (temp.tiempo.HasValue)
                    {
                        temp.tittleTimeShort = Program.resmgr.GetString("pdfTimeTit");
                        temp.tittleTimeLong = Program.resmgr.GetString("InfoTimeIncPDF");
                        origenTiempo.add(origenTime.PDF);
                        dic_tiempo.Add(origenTime.PDF, temp);
                    }
                }
            }
            catch { }

            // Trust for the main signer. It runs after the time sections so that its messages
            // reflect whether any time source was found.
            try
            {
                //Confianza
                gradoConfianza = determinaGradoConfianza();
            }catch{}
            // Revocation for the main signer. Like trust, its message choice depends on
            // origenTiempo.
            try
            {
                //Revocacion
                gradoRevocacion = determinaGradoRevocacion();
            }catch{}
            try
            {
                //Integridad
                ValorCRIC temp = new ValorCRIC(Estado.incierto, Program.resmgr.GetString("NA"), Program.resmgr.GetString("NA"));
                // Attached CMS signatures need only error NONE and matching signed attributes. Direct
                // timestamps and PDFs also need matchData, because their content digest covers
                // external or document data.
                if (elfirmante.match.error == MyCms.Match.Error.NONE && elfirmante.match.matchAttributes && ((!isTimeStamp && !tipoFirma.Equals(tipoCMS.PDF)) || ((elfirmante.match.matchData))))
                {
                    // Example: an attached CMS signature with error NONE, matching attributes and
                    // matchData false passes, because the first alternative holds. A direct time
                    // stamp with the same values fails.
                    temp.estado = Estado.correcto;
                    temp.textShort = Program.resmgr.GetString("checkIntOK");
                    temp.textLong = Program.resmgr.GetString("InfoIntegridadOK");
                }
                else
                {
                    // Any match error or attribute mismatch lands here, whatever the signature
                    // type.
                    temp.estado = Estado.invalido;
                    temp.textShort = Program.resmgr.GetString("checkIntBAD");
                    temp.textLong = Program.resmgr.GetString("InfoIntegridadBAD");
                }
                // The grade is assigned only after the state and both texts are set. An exception
                // before this point keeps the field's incierto default.
                gradoIntegridad = temp;
            }catch{}
            // Correspondence says whether the signed content matches the signature, and it sets
            // nameOfFile. It has separate rules for direct time stamps and for other signatures.
            try
            {
                //Correspondencia
                ValorCRIC temp = new ValorCRIC(Estado.incierto, Program.resmgr.GetString("NA"), Program.resmgr.GetString("NA"));
                // For direct time stamps the verdict comes only from reference.globalMatch. The
                // file path affects the texts, not the state.
                if (isTimeStamp)
                {
                    //Es un Sello de Tiempo
                    if (elfirmante.reference.globalMatch)
                    {
                        // When the global match holds but no signed-file path is set, the state is
                        // correcto while both texts stay "NA".
                        temp.estado = Estado.correcto;
                        if(!Utilities.isEmpty(elfirmante.reference.reference.fileSignedPath)){
                            temp.textLong = Program.resmgr.GetString("matchFileTit") + " " + elfirmante.reference.reference.fileSignedPath + " " + Program.resmgr.GetString("matchFileOK");
                            temp.textShort = Program.resmgr.GetString("matchFileOK_Short");
                            nameOfFile = elfirmante.reference.reference.fileSignedPath;
                        }
                    }
                    else
                    {
                        // A failed global match is always invalido. The text names the file when a
                        // path exists, or reports it as not found otherwise.
                        temp.estado = Estado.invalido;
                        if (!Utilities.isEmpty(elfirmante.reference.reference.fileSignedPath))
                        {
                            temp.textLong = Program.resmgr.GetString("matchFileTit") + " " + elfirmante.reference.reference.fileSignedPath + " " + Program.resmgr.GetString("matchFileBAD");
                            temp.textShort = Program.resmgr.GetString("matchFileBAD_Short");
                            nameOfFile = elfirmante.reference.reference.fileSignedPath;
                        }
                        else
                        {
                            temp.textLong = Program.resmgr.GetString("matchFileNotFound");
                            temp.textShort = Program.resmgr.GetString("matchFileNOTF_Short");
                        }
                    }
                }
                else
                {
                    // NO ES UN SELLO DE TIEMPO
                    if (!Utilities.isEmpty(elfirmante.reference.reference.fileSignedPath) && (!elfirmante.reference.hasPossibleFileReference()))
                    {
                        //HAY REFERENCIA A UN FICHERO
                        temp.estado = Estado.invalido;
                        // A signed-file path is present while hasPossibleFileReference is false.
                        // This is graded invalido with the attached-with-detached text, and the
                        // path is recorded.
                        temp.textLong = Program.resmgr.GetString("InfoIsAttachedWithDetached");
                        temp.textShort = temp.textLong;
                        nameOfFile = elfirmante.reference.reference.fileSignedPath;
                    }
                    else if ((tipoFirma.Equals(tipoCMS.PDF)) ? elfirmante.reference.globalMatch : elfirmante.match.matchData)
                    {
                        // PDFs are judged by reference.globalMatch and other signatures by
                        // match.matchData. hasFileReference then chooses between naming the
                        // external file and the "embedded content" wording.
                        temp.estado = Estado.correcto;
                        if (elfirmante.reference.hasFileReference())
                        {
                            temp.textLong = Program.resmgr.GetString("matchFileTit") + " " + elfirmante.reference.reference.fileSignedPath + " " + Program.resmgr.GetString("matchFileOK");
                            temp.textShort = Program.resmgr.GetString("matchFileOK_Short");
                            nameOfFile = elfirmante.reference.reference.fileSignedPath;
                        }
                        else
                        {
                            temp.textLong = Program.resmgr.GetString("matchFileTit") + " "+Program.resmgr.GetString("matchFileIncrust")+" " + Program.resmgr.GetString("matchFileOK");
                            temp.textShort = Program.resmgr.GetString("matchFileOKAT_Short");
                            nameOfFile = Program.resmgr.GetString("matchFilePathAttached");
                        }
                    }
                    else
                    {
                        // On a mismatch, the text names the external file if there is a reference.
                        // It reports embedded content when no file reference is possible, and
                        // otherwise says the file was not found.
                        temp.estado = Estado.invalido;
                        if (elfirmante.reference.hasFileReference())
                        {
                            temp.textLong = Program.resmgr.GetString("matchFileTit") + " " + elfirmante.reference.reference.fileSignedPath + " " + Program.resmgr.GetString("matchFileBAD");
                            temp.textShort = Program.resmgr.GetString("matchFileBAD_Short");
                            nameOfFile = elfirmante.reference.reference.fileSignedPath;
                        }
                        else
                        {
                            // Without a possible file reference, the mismatch concerns content
                            // inside the signature, so nameOfFile becomes the attached-content
                            // text.
                            if (!elfirmante.reference.hasPossibleFileReference())
                            {
                                temp.textLong = Program.resmgr.GetString("matchFileTit") + " " + Program.resmgr.GetString("matchFileIncrust") + " " + Program.resmgr.GetString("matchFileBAD");
                                temp.textShort = Program.resmgr.GetString("matchFileBADAT_Short");
                                nameOfFile = Program.resmgr.GetString("matchFilePathAttached");
                            }
                            else
                            {
                                // A file reference was possible but none was resolved, so
                                // nameOfFile is left unchanged.
                                temp.textLong = Program.resmgr.GetString("matchFileNotFound");
                                temp.textShort = Program.resmgr.GetString("matchFileNOTF_Short");
                            }
                        }
                    }
                }

                // The grade is stored before the hash step. The hash step has its own try, so a
                // failure there cannot undo the correspondence result.
                gradoCorrespondencia = temp;
                // Hashes are shown only when the signer has a data digest. Otherwise
                // algoritmoSigner, hashOfSign and hashOfFile keep "NA".
                try
                {
                    //Hashes y algoritmos
                    CmsSignedHelper helper = new CmsSignedHelper();
                    if (elfirmante.getDataDigest() != null)
                    {
                        // The algorithm name is looked up from the digest's algorithm OID.
                        algoritmoSigner = helper.GetDigestAlgName(elfirmante.getDataDigest().AlgorithmID.ObjectID.Id);
                        // PDFs and direct time stamps compare global digests, which cover the
                        // document or external data. Other signatures compare the signer's data
                        // digest with its external digest.
                        if (tipoFirma.Equals(tipoCMS.PDF) || isTimeStamp)
                        {
                            // The global pair is used when present. hashOfFile stays "NA" if
                            // GlobalDigestCMP is null.
                            if (elfirmante.reference.GlobalDigest != null)
                            {
                                hashOfSign = Utilities.ToHex(elfirmante.reference.GlobalDigest.GetDigest());
                                if (elfirmante.reference.GlobalDigestCMP != null)
                                {
                                    hashOfFile = Utilities.ToHex(elfirmante.reference.GlobalDigestCMP.GetDigest());
                                }
                            }
                            else
                            {
                                // Falls back to the signer's own match digests when no global
                                // digest exists.
                                hashOfSign = Utilities.ToHex(elfirmante.match.digest.GetDigest());
                                hashOfFile = Utilities.ToHex(elfirmante.match.digestCMP.GetDigest());
                            }
                        }
                        else
                        {
                            // hashOfFile is filled only when an external digest exists. For
                            // embedded content it stays "NA".
                            hashOfSign = Utilities.ToHex(elfirmante.getDataDigest().GetDigest());
                            if (elfirmante.getExternalDigest() != null)
                            {
                                hashOfFile = Utilities.ToHex(elfirmante.getExternalDigest().GetDigest());
                            }
                        }
                    }
                }
                catch { }
            }
            catch{}

            // The overall grade is built from the four partial grades in strict priority: any
            // invalido first, then a warning, then mediovalido, then correcto.
            try
            {
                //General
                ValorCRIC temp = new ValorCRIC(Estado.incierto, Program.resmgr.GetString("NA"), Program.resmgr.GetString("NA"));
                // A single invalido among trust, correspondence, integrity or revocation makes the
                // whole result invalido.
                if (gradoConfianza.estado== Estado.invalido || gradoCorrespondencia.estado == Estado.invalido ||
                    gradoIntegridad.estado == Estado.invalido || gradoRevocacion.estado == Estado.invalido)
                {
                    temp.estado = Estado.invalido;
                    temp.textLong = Program.resmgr.GetString("InfoGeneralBAD");
                    temp.textShort = temp.textLong;
                }
                else if (gradoConfianza.estado == Estado.incierto || gradoCorrespondencia.estado == Estado.incierto ||
                    gradoIntegridad.estado == Estado.incierto)
                {
                    // Revocation is left out of this test. An incierto revocation alone does not
                    // cause a warning.
                    temp.estado = Estado.incierto;
                    temp.textLong = Program.resmgr.GetString("InfoGeneralWARN");
                    temp.textShort = temp.textLong;
                }
                else if (gradoRevocacion.estado == Estado.incierto && gradoCorrespondencia.estado == Estado.correcto && 
                    gradoIntegridad.estado == Estado.correcto && gradoConfianza.estado == Estado.correcto)
                {
                    // Reached when revocation is incierto and the other three are correcto. This
                    // branch sets no text, so both texts keep their "NA" defaults. Example: trust,
                    // correspondence and integrity correcto with revocation incierto give
                    // mediovalido.
                    temp.estado = Estado.mediovalido;
                }
                else
                {
                    // Reached when none of the four is invalido or incierto.
                    temp.estado = Estado.correcto;
                    temp.textLong = Program.resmgr.GetString("InfoGeneralOK");
                    temp.textShort = temp.textLong;
                }
                // Assigned last, so if an exception occurs above, gradoGeneral keeps its incierto
                // default.
                gradoGeneral = temp;
            }catch{}
        }

        /// <summary>
        /// The format depends on the container type and, for PKCS7 encodings, on which signed and
        /// unsigned attributes the signer carries. Attribute lookups by OID return null when the
        /// attribute is absent.
        /// </summary>
        private tipoCMS detectTipoFirma(MySigner mifirmante, firma f)
        {
            switch (f.tipo)
            {
                case firma.Tipo.PKCS7_BINARY:
                case firma.Tipo.PKCS7_B64:
                case firma.Tipo.PKCS7_PEM:
                    // A PKCS7 container holding a direct time stamp counts as a time-stamp
                    // response.
                    if (f.isDirectTS())
                    {
                            return tipoCMS.TSR;
                    }
                    else
                    {
                        // With signed attributes: certificateRefs decides between the CAdES-C/XL
                        // branch and the CMS/CAdES-T branch. Inside each branch, certificateValues
                        // or timeStampToken picks the more complete format.
                        if (mifirmante.sig.SignedAttributes != null)
                        {

                            if (mifirmante.sig.UnsignedAttributes != null)
                            {
                                // No certificateRefs: a timeStampToken makes it CAdES-T, otherwise
                                // plain CMS.
                                if (mifirmante.sig.UnsignedAttributes[CryptoUtils.OID.getDOI("certificateRefs")] == null)
                                {
                                    if (mifirmante.sig.UnsignedAttributes[CryptoUtils.OID.getDOI("timeStampToken")] == null)
                                    {
                                        return tipoCMS.CMS;
                                    }
                                    else
                                    {
                                        return tipoCMS.CAdES_T;
                                    }
                                }
                                else
                                {
                                    // certificateRefs present: certificateValues makes it
                                    // CAdES-XL, otherwise CAdES-C. The time stamp token is not
                                    // checked in this branch.
                                    if (mifirmante.sig.UnsignedAttributes[CryptoUtils.OID.getDOI("certificateValues")] == null)
                                    {
                                        return tipoCMS.CAdES_C;
                                    }
                                    else
                                    {
                                        return tipoCMS.CAdES_XL;
                                    }
                                }
                            }
                            else
                            {
                                return tipoCMS.CMS;
                            }

                        }
                        else
                        {
                            // Without signed attributes, the signature is PKCS7, or PKCS7yT when
                            // an unsigned timeStampToken is present.
                            if (mifirmante.sig.UnsignedAttributes != null)
                            {
                                if (mifirmante.sig.UnsignedAttributes[CryptoUtils.OID.getDOI("timeStampToken")] != null)
                                {
                                    return tipoCMS.PKCS7yT;
                                }
                                else
                                {
                                    return tipoCMS.PKCS7;
                                }
                            }
                            else
                            {
                                return tipoCMS.PKCS7;
                            }
                        }
                    }
                // Time-stamp response files map directly to TSR, with no attribute inspection.
                case firma.Tipo.TSR_BINARY:
                case firma.Tipo.TSR_B64:
                    return tipoCMS.TSR;
                // Signed PDFs are always graded under the PDF rules, whatever their signer's
                // attributes.
                case firma.Tipo.PDF_SIGNED:
                    return tipoCMS.PDF;
                // Any other container type is treated as CMS.
                default:
                    return tipoCMS.CMS;
            }
        }

        /// <summary>
        /// Trust of the main signer, delegating to the overload below.
        /// </summary>
        private ValorCRIC determinaGradoConfianza()
        {
            return determinaGradoConfianza(elfirmante);
        }

        /// <summary>
        /// Keeps only the chain's error flags and turns each one into a message. It grades the
        /// result: any fatal flag gives invalido, only tolerated flags give correcto, and anything
        /// else gives incierto.
        /// </summary>
        private ValorCRIC determinaGradoConfianza(MySigner firmanteExplicito)
        {
            // The result returned on the early path and after the loop. Any exception returns a
            // fresh "NA"/incierto value instead.
            ValorCRIC v = new ValorCRIC(Estado.incierto, Program.resmgr.GetString("NA"), Program.resmgr.GetString("NA"));

            try
            {
                // Starts from an emptied set, adds ERROR_VALID_MASK and intersects with the
                // signer's chain flags. This leaves only the error flags the chain actually
                // reports.
                EnumFlags<ManageCert._ChainFlagsEnum> todos = new EnumFlags<ManageCert._ChainFlagsEnum>();
                todos.delete(todos.enumValue);
                todos.add(ManageCert._ChainFlagsEnum.ERROR_VALID_MASK);
                todos.intersec(firmanteExplicito.mgcert.chainFlags.enumValue);

                // TIME_INVALID is taken from the chain flags before the "now" flag is merged
                // below. A nesting failure reported only by flagsOnNow is therefore listed but
                // treated as tolerable.
                bool TIME_INVALID;

                bool error = todos.checkFlag(ManageCert._ChainFlagsEnum.VALIDITY_PERIOD_NESTING_FAILED);

                // Adds the nesting-failure flag when validation at the current time reports it, so
                // the loop below reports it even if the chain flags did not.
                if (firmanteExplicito.flagsOnNow.checkFlag(ManageCert._ChainFlagsEnum.VALIDITY_PERIOD_NESTING_FAILED))
                {
                    todos.add(ManageCert._ChainFlagsEnum.VALIDITY_PERIOD_NESTING_FAILED);
                }
                TIME_INVALID = error;

                // When no error bit remains, trust is correcto with the OK texts and the loop is
                // skipped.
                if (!todos.checkFlag(ManageCert._ChainFlagsEnum.ERROR_VALID_MASK, true))
                {
                    v.estado = Estado.correcto;
                    v.textShort = Program.resmgr.GetString("checkConfOK");
                    v.textLong = Program.resmgr.GetString("InfoConfianzaOK");
                    return v;
                }
                else
                {
                    // fail marks a fatal flag, and ok marks a flag that is tolerated on its own. A
                    // flag that sets neither, such as an unknown CA alone, leads to incierto.
                    bool fail = false;
                    bool ok = false;
                    //Organizar mensajes
                    StringBuilder errores = new StringBuilder();
                    foreach (ManageCert._ChainFlagsEnum ele in todos)
                    {
                        switch (ele)
                        {
                            // A root CA signature failure is fatal only when TIME_INVALID is true.
                            // Otherwise it is reported as an earlier expiry and counted as ok.
                            case ManageCert._ChainFlagsEnum.VERIFY_ROOT_CA_SIGNATURE_FAILED:
                                if (TIME_INVALID)
                                {
                                    fail = true;
                                    if (!origenTiempo.enumValue.Equals(origenTime.NONE))
                                    {
                                        errores.AppendLine(Program.resmgr.GetString("InfoConfianzaTimeInc"));
                                    }
                                    else
                                    {
                                        errores.AppendLine(Program.resmgr.GetString("InfoConfianzaTimeNoInc"));
                                    }
                                }
                                else
                                {
                                    ok = true;
                                    errores.AppendLine(Program.resmgr.GetString("InfoConfianzaPrevEXPIRED"));
                                }
                                break;
                            // An unknown CA adds a message but sets neither flag. On its own it
                            // leads to incierto.
                            case ManageCert._ChainFlagsEnum.ERROR_UNKNOWN_CA:
                                errores.AppendLine(Program.resmgr.GetString("InfoConfianzaUntrust"));
                                break;
                            // Self-signed is fatal only together with an unknown CA. Alone it
                            // counts as ok and adds no message. Example: the flags
                            // {ERROR_SELF_SIGNED, ERROR_UNKNOWN_CA} give fail and invalido, while
                            // {ERROR_SELF_SIGNED} alone gives correcto with the OK text.
                            case ManageCert._ChainFlagsEnum.ERROR_SELF_SIGNED:
                                if (todos.checkFlag(ManageCert._ChainFlagsEnum.ERROR_UNKNOWN_CA))
                                {
                                    fail = true;
                                    errores.AppendLine(Program.resmgr.GetString("InfoConfianzaSelf"));
                                }
                                else
                                {
                                    ok = true;
                                }
                                break;
                            case ManageCert._ChainFlagsEnum.VALIDITY_OTHER_PERIOD_FAILED:
                                if (!origenTiempo.enumValue.Equals(origenTime.NONE))
                                {
                                    errores.AppendLine(Program.resmgr.GetString("InfoConfianzaNotTimeOtherInc"));
                                }
                                else
                                {
                                    errores.AppendLine(Program.resmgr.GetString("InfoConfianzaNotTimeOtherNoInc"));
                                }
                                break;
                            case ManageCert._ChainFlagsEnum.VALIDITY_WEAK_CHAIN:
                                errores.AppendLine(Program.resmgr.GetString("InfoConfianzaPartial"));
                                break;
                            // A broken signature in the chain is always fatal.
                            case ManageCert._ChainFlagsEnum.ERROR_VERIFY_SIGNATURE:
                                fail = true;
                                errores.AppendLine(Program.resmgr.GetString("InfoConfianzaSigInv"));
                                break;
                            // Uses the same rule as the root CA case. With TIME_INVALID false,
                            // this includes the flag merged from flagsOnNow, and the result is the
                            // "previously expired" message with ok set.
                            case ManageCert._ChainFlagsEnum.VALIDITY_PERIOD_NESTING_FAILED:
                                if (TIME_INVALID)
                                {
                                    fail = true;
                                    if (!origenTiempo.enumValue.Equals(origenTime.NONE))
                                    {
                                        errores.AppendLine(Program.resmgr.GetString("InfoConfianzaTimeInc"));
                                    }
                                    else
                                    {
                                        errores.AppendLine(Program.resmgr.GetString("InfoConfianzaTimeNoInc"));
                                    }
                                }
                                else
                                {
                                    errores.AppendLine(Program.resmgr.GetString("InfoConfianzaPrevEXPIRED"));
                                    ok = true;
                                }
                                break;
                            // An invalid certificate purpose is always fatal.
                            case ManageCert._ChainFlagsEnum.ERROR_PURPOSE_INVALID:
                                fail = true;
                                errores.AppendLine(Program.resmgr.GetString("InfoConfianzaPurpose"));
                                break;
                            // Any other error flag adds a generic message without changing ok or
                            // fail.
                            default:
                                errores.AppendLine(Program.resmgr.GetString("InfoConfianzaOther"));
                                break;
                        }
                    }

                    // Tolerated flags alone give correcto. The long text lists their messages, or
                    // falls back to the OK text when they produced none.
                    if (ok && !fail)
                    {
                        v.estado = Estado.correcto;
                        v.textShort = Program.resmgr.GetString("checkConfOK");
                        // Comparing the built text with an empty string detects that the tolerated
                        // flags added no message.
                        if (errores.ToString().Equals(""))
                        {
                            errores.AppendLine(Program.resmgr.GetString("InfoConfianzaOK"));
                        }
                        v.textLong = errores.ToString();
                    }
                    else
                    {
                        // The collected messages are kept in both the invalido and the incierto
                        // outcomes.
                        v.textLong = errores.ToString();
                        if (fail)
                        {
                            v.estado = Estado.invalido;
                            v.textShort = Program.resmgr.GetString("checkConfBAD");
                        }
                        else
                        {
                            v.estado = Estado.incierto;
                            v.textShort = Program.resmgr.GetString("checkConfWARN");
                        }
                    }
                }

                return v;
            }
            catch (Exception)
            {
                // Any exception during evaluation produces the neutral "NA"/incierto grade.
                return new ValorCRIC(Estado.incierto, Program.resmgr.GetString("NA"), Program.resmgr.GetString("NA"));
            }
        }

        /// <summary>
        /// Revocation of the main signer, delegating to the overload below.
        /// </summary>
        private ValorCRIC determinaGradoRevocacion()
        {
            return determinaGradoRevocacion(elfirmante);
        }

        /// <summary>
        /// Keeps the chain's revocation flags and grades them: a revocation in force gives
        /// invalido, flags known to be harmless give correcto, and any other recognised condition
        /// gives incierto.
        /// </summary>
        private ValorCRIC determinaGradoRevocacion(MySigner firmanteExplicito)
        {
            ValorCRIC v = new ValorCRIC(Estado.incierto, Program.resmgr.GetString("NA"), Program.resmgr.GetString("NA"));

            try
            {

                // Starts from REV_ALL, removes the error-mask bits and intersects with the chain
                // flags. The result holds only the revocation-related flags the chain reports.
                EnumFlags<ManageCert._ChainFlagsEnum> todos = new EnumFlags<ManageCert._ChainFlagsEnum>();
                todos.add(ManageCert._ChainFlagsEnum.REV_ALL);
                todos.delete(ManageCert._ChainFlagsEnum.ERROR_VALID_MASK);
                todos.intersec(firmanteExplicito.mgcert.chainFlags.enumValue);

                // No revocation flag means correcto. The long text states whether a time source
                // exists and notes when the revocation data came from CAdES.
                if (todos.enumValue == ManageCert._ChainFlagsEnum.NONE)
                {
                    v.estado = Estado.correcto;
                    v.textShort = Program.resmgr.GetString("checkRevOK");
                    StringBuilder myRev = new StringBuilder();
                    if (!origenTiempo.enumValue.Equals(origenTime.NONE))
                    {
                        myRev.AppendLine(Program.resmgr.GetString("InfoRevocOKTimeInc"));
                    }
                    else
                    {
                        myRev.AppendLine(Program.resmgr.GetString("InfoRevocOKTimeNoInc"));
                    }
                    // Adds the CAdES note only when the revocation data was taken from the
                    // signature itself.
                    if (firmanteExplicito.revocationFromCades)
                    {
                        myRev.AppendLine(Program.resmgr.GetString("InfoRevocOKCades"));
                    }
                    v.textLong = myRev.ToString();
                    return v;
                }
                else
                {

                    // unknown stays true only if no flag in the loop clears it. Flags that do not
                    // clear it are the two "other element" cases for incomplete or unused data,
                    // plus flags with no case here.
                    bool fail = false;
                    bool unknown = true;
                    //Organizar mensajes
                    StringBuilder errores = new StringBuilder();
                    // Each revocation flag adds one message line. Most of them also set unknown to
                    // false.
                    foreach (ManageCert._ChainFlagsEnum ele in todos)
                    {
                        switch (ele)
                        {
                            // Revocation is fatal when there is no time source, or when the flags
                            // at the signing date also show it. In the latter case the revocation
                            // time of the first chain element is appended.
                            case ManageCert._ChainFlagsEnum.REV_CERT_CERTIFICATE_REVOKED:
                                unknown = false;
                                fail = true;
                                if (!origenTiempo.enumValue.Equals(origenTime.NONE))
                                {
                                    if(firmanteExplicito.mgcert.chainFlagsOnDate.checkFlag(ManageCert._ChainFlagsEnum.REV_CERT_CERTIFICATE_REVOKED)){
                                        errores.AppendLine(Program.resmgr.GetString("InfoRevocRevokedTimeInc"));
                                        errores.AppendLine(Program.resmgr.GetString("RevokedTittle") + firmanteExplicito.mgcert.GetChain()[0].mainRevocationObject.revocationTime.ToString());
                                    }
                                    else
                                    {
                                        // With a time source but no revocation at that date, the
                                        // revocation happened later. fail is cleared and the
                                        // outcome becomes incierto.
                                        fail = false;
                                        errores.AppendLine(Program.resmgr.GetString("InfoCertRevokedAfter"));
                                    }
                                }
                                else
                                {
                                    errores.AppendLine(Program.resmgr.GetString("InfoRevocRevokedTimeNoInc"));
                                }
                                break;
                            // A missing, incomplete or suspended revocation status for the
                            // certificate clears unknown, so the result becomes incierto.
                            case ManageCert._ChainFlagsEnum.REV_CERT_SOURCE_NO_USED:
                                unknown = false;
                                errores.AppendLine(Program.resmgr.GetString("InfoRevocCertNoRev"));
                                break;
                            case ManageCert._ChainFlagsEnum.REV_CERT_DATABASE_INCOMPLETE_OR_NOT_CHECKED:
                                unknown = false;
                                errores.AppendLine(Program.resmgr.GetString("InfoRevocCertIncom"));

                                break;
                            case ManageCert._ChainFlagsEnum.REV_CERT_CERTIFICATE_ON_HOLD:
                                unknown = false;
                                errores.AppendLine(Program.resmgr.GetString("InfoRevocCertTemp"));

                                break;
                            case ManageCert._ChainFlagsEnum.REV_CERT_CERTIFICATE_ON_ESCROW:
                                unknown = false;
                                errores.AppendLine(Program.resmgr.GetString("InfoRevocCertPerm"));

                                break;
                            case ManageCert._ChainFlagsEnum.REV_OTHERS_REVOCATION_ELEMENT_PERMANENT:
                                unknown = false;
                                errores.AppendLine(Program.resmgr.GetString("InfoRevocOtherPerm"));
                                break;
                            case ManageCert._ChainFlagsEnum.REV_OTHERS_REVOCATION_ELEMENT_ON_HOLD:
                                unknown = false;
                                errores.AppendLine(Program.resmgr.GetString("InfoRevocOtherTemp"));
                                break;
                            // These two cases do not clear unknown. If only they are present, the
                            // result is still correcto, with their messages placed before the OK
                            // text.
                            case ManageCert._ChainFlagsEnum.REV_OTHERS_REVOCATION_ELEMENT_INCOMPLETE:
                                errores.AppendLine(Program.resmgr.GetString("InfoRevocOtherIncom"));

                                break;
                            case ManageCert._ChainFlagsEnum.REV_OTHERS_REVOCATION_ELEMENT_NO_USED:
                                errores.AppendLine(Program.resmgr.GetString("InfoRevocOtherNoRev"));
                                break;
                        }
                    }

                    // A revocation in force gives invalido with the collected messages.
                    if (fail)
                    {
                        v.estado = Estado.invalido;
                        v.textShort = Program.resmgr.GetString("checkRevBAD");
                        v.textLong = errores.ToString();
                    }
                    else if(unknown)
                    {
                        // Example: the flag REV_OTHERS_REVOCATION_ELEMENT_NO_USED alone leaves
                        // unknown true, so the result is correcto and the long text holds its
                        // message followed by the OK lines.
                        v.estado = Estado.correcto;
                        v.textShort = Program.resmgr.GetString("checkRevOK");
                        if (!origenTiempo.enumValue.Equals(origenTime.NONE))
                        {
                            errores.AppendLine(Program.resmgr.GetString("InfoRevocOKTimeInc"));
                        }
                        else
                        {
                            errores.AppendLine(Program.resmgr.GetString("InfoRevocOKTimeNoInc"));
                        }
                        if (firmanteExplicito.revocationFromCades)
                        {
                            errores.AppendLine(Program.resmgr.GetString("InfoRevocOKCades"));
                        }
                        v.textLong = errores.ToString();
                    }
                    else
                    {
                        // Example: the flag REV_CERT_SOURCE_NO_USED alone clears unknown without
                        // setting fail, so the result is incierto with the warning short text.
                        v.estado = Estado.incierto;
                        v.textShort = Program.resmgr.GetString("checkRevWARN");
                        v.textLong = errores.ToString();
                    }
                }

                return v;
            }
            catch (Exception)
            {
                // Any exception during evaluation produces the neutral "NA"/incierto grade.
                return new ValorCRIC(Estado.incierto, Program.resmgr.GetString("NA"), Program.resmgr.GetString("NA"));
            }
        }
    }
}
