using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using System.Security.Cryptography.X509Certificates;
using System.Drawing;

using Org.Melrotor.MisaTo.PluginBase;
using Org.Melrotor.MisaTo.Firma.Properties;

namespace Org.Melrotor.MisaTo.Firma
{
    /// <summary>
    /// Este formulario se encarga del intercambio de configuración entre el
    /// usuario y el plugin de firma. Por medio suyo la configuración por
    /// defecto del programa puede alterarse para que tenga un comportamiento
    /// distinto.
    /// 
    /// Los elementos de este formulario han sido divididos en pestañas para
    /// que estén mejor organizados, las pestañas son:
    ///     - Configuración del certificado: Se puede elegir un certificado por
    ///     defecto para la operación. como este seleccionando uno hará que la
    /// operación sea más rápida puesto que no tendrá que elegir uno de ser
    /// requerida la acción de firma. puesto que no requiera elección.
    /// también se le puede activar/desactivar las comprobaciones y si se quiere
    /// que se compruebe el certificado o no al principio.
    /// finalmente también de le puede decir si solo se quieren certificados que
    /// tengan finalidad de firma.
    /// 
    /// Tiempo de caché se refiere a cuanto tiempo se guardará la última comprobación
    /// de los certificados antes de volverlos a comprobar. es util especialmente
    /// para varias firmas subsiguientes.
    /// 
    /// Comprobar certificado solo comprobarlos no permite elegirlos especialmente
    /// util si el ordenador está en una red segura sin internet.
    /// 
    /// 
    ///     - Configuración de la Firma: se puede configurar tambien el tipo de firma
    ///     para la firma de PDF'S mostrando una imagen o no, en qué página, y en qué
    ///     posición tomando como opción por defecto mostrarlo en la última página.
    ///     
    /// También se puede elegir tipo de firma Básica a la cual no se le añade hora
    /// ni comprobaciones, Firma con solo referencias (o firma sin certificado) que genera
    /// ficheros .sha256 sin el cerificado que se usó para firmar la huella digital.
    /// ideal si queremos reducir el tamaño del fichero firmado. la firma extendida añade
    /// al fichero firmado las comprobaciones de los certificados y el sello de tiempo.
    /// 
    ///     - Configuración del sello de tiempo los certificados firmados en sello
    ///     de tiempo, comprueban que el certificado da fe del tiempo de cuando se firmó
    ///     también se puede seleccionar un sello de tiempo que el usuario puede escoger
    ///     en determinadas ocasiones con un nombre y password sacado de la configuración.
    ///     
    ///     - Configuración de otros parámetros: Además también un programador puede desear
    ///     que su aplicación se integre dentro de un sistema de carpeta de la oficina electronica.
    ///     para facilitar una utilidad se puede seleccionar una carpeta que la aplicación seleccionará
    ///     por defecto.
    ///     
    ///     también se ha añadido opciones para los ficheros de salida.
    /// </summary>
    public partial class Configurator : System.Windows.Forms.Form
    {
        /// <summary>
        /// Default indexes into positionsOp and pagePosBox, and the page number shown when none is
        /// stored.
        /// </summary>
        private const int def_selectedPosition = 0;
        private const int def_pageBox = 1;
        private const int def_pageSelBox = 0;

        //Tamaño mínimo ValidaCert
        public const int def_CSIZE_MIN = 16000;

        Utils helper;
        //IMPORTANTE ORDEN DE IDIOMAS
        enum LanguageConf
        {
            AUTO = 0,
            EN = 1,
            ES = 2
        };

        LanguageConf configIdiom;


        private FileDataIO.modeExpressionValues mode;
        private String numSerie, publickId, subName, hashCert;
        private ManageCert manageCert = null;
        private string def_numSerie, def_publickId, def_subName, def_hashCert, def_nameCert;
        /// <summary>
        /// Defaults not assigned in the constructor, such as def_checkOnstart, def_graphicSign,
        /// def_extendedSign and def_useTimeStamp, keep the value false.
        /// </summary>
        private bool def_checkOnstart, def_useOnlyDigitalSignature;
        private int def_timeCache;
        private bool def_onChecks, def_cancRevCert, def_onlyRefSign, def_extendedSign, def_useTimeStamp, def_cancNoRevoc;
        private bool def_cancNoTime, def_cancRevokedExpired;
        private String def_serverURL, def_serverPass, def_serverUser;
        private bool def_requiresUserPass, def_nativPDF;
        private String def_locatPDF, def_motivPDF, def_passPDF;
        private bool def_graphicSign;
        private String def_imagePathBox;
        private bool def_onlyImageOnPdf;
        private String def_outputFolder;
        private FileDataIO.modeExpressionValues def_modeOutput;
        private bool def_enableLogSign;
        private String def_pathLogSign;
        private bool def_onLog, def_onUpdate;

        /// <summary>
        /// True only after a successful selection in confCert_Click. Resetting the certificate tab
        /// and Cancel set it back to false.
        /// </summary>
        public bool hasCompletedValidCertificateSelection;
        /// <summary>
        /// Set by usarServ's handler. That handler also runs during construction when the stored
        /// useTimeStamp differs from the designer state, which is unchecked. Only Cancel clears it.
        /// </summary>
        public bool hasModifyUseTSOption;
        /// <summary>
        /// Set by defNativ's handler. Like the flag above, it is also set while loading when the
        /// stored nativPDF is true, since the designer leaves the box unchecked. Only Cancel clears
        /// it.
        /// </summary>
        public bool hasNativePDFByDefault;

        public ManageCert getManageCert()
        {
            // Returns null when nothing was preloaded or selected, or after a reset.
            return manageCert;
        }

        /// <summary>
        /// este constructor establece los valores por defecto del formulario
        /// </summary>
        public Configurator()
        {
            helper = new Utils();
            //conf Certificado
            def_numSerie = ""; def_publickId = ""; def_subName = ""; def_hashCert = "";
            def_nameCert = Principal.resmgr.GetString("noPreSel");
            def_useOnlyDigitalSignature = true;
            // This default is also used by timeCacheBox_Leave for unreadable or negative input.
            def_timeCache = 5;
            def_onChecks = true;
            def_cancRevCert = true;

            //conf firmado
            def_cancNoTime = true;
            def_cancRevokedExpired = true;

            //conf Servidor 
            def_serverURL = ""; def_serverPass = ""; def_serverUser = "";
            def_requiresUserPass = true;

            //conf PDF
            def_nativPDF = true;
            def_locatPDF = ""; def_motivPDF = ""; def_passPDF = "";

            //conf Appearance PDF
            def_imagePathBox = "";

            //Default folder output
            def_outputFolder = Environment.GetFolderPath(System.Environment.SpecialFolder.Personal)+System.IO.Path.DirectorySeparatorChar+"MisaTo";
            
            //Log Sign
            def_enableLogSign = true;
            // Captured once here. Resetting the log tab calls getDefaultPath again instead of
            // reading this field.
            def_pathLogSign = LogSign.getDefaultPath();

            def_onUpdate = true;


            // Must run before initValues, which writes to the controls created here.
            InitializeComponent();

            initValues(false);
        }

        /// <summary>
        /// Establecer los valores por defecto de la configuración en caso null colocaremos
        /// los valores por defecto que estan establecidos en el constructor.
        /// </summary>
        /// <param name="defs">true coloca los valores por defecto del constructor</param>
        private void initValues(Boolean defs)
        {
            initCertificateConf(defs);
            initSignatureConf(defs);
            initTimeStampConf(defs);
            initPDFConf(defs);
            initAppearancePDFConf(defs);
            initOutputFolderConf(defs);
            initOutputModeConf(defs);
            initSignLogConf(defs);
            initAdvancedConf(defs);

            if (!defs)
            {
                // Loading the controls fires their change handlers, and each of them enables
                // Apply. It is disabled again here so the dialog opens with nothing pending. This
                // is only done when stored values were loaded.
                applyBut.Enabled = false;
            }
      
        }

        /// <summary>
        /// PESTAÑA: Configure el certificado que se encuentra pre seleccionado si es que lo está.
        /// dejando el resto de funcionalidades como si existieran en blanco.
        /// </summary>
        /// <param name="defaults">true si va a aplicar los valores por defto (intencionadamente en blanco)</param>
        private void initCertificateConf(Boolean defaults)
        {
                if (defaults)
                {
                    numSerie = def_numSerie; subName = def_subName; publickId = def_publickId; hashCert = def_hashCert; //informacion de los datos del cert
                    nameCert.Text = def_nameCert;
                    nameCert.BackColor = Color.LightYellow;
                    activChecks.Checked = def_onChecks;
                    cancRevCertBox.Checked = def_cancRevCert;
                    checkStart.Checked = def_checkOnstart;
                    timeCacheBox.Text = def_timeCache.ToString();
                    useOnlySignPurposeBox.Checked = def_useOnlyDigitalSignature;
                    verCerti.Enabled = false;

                    // The reset drops the loaded certificate too, so getManageCert returns null
                    // afterwards.
                    manageCert = null;
                    hasCompletedValidCertificateSelection = false;

                }
                else
                {
                    resetCertSelected();
                    // activChecks is restored before the two boxes it governs. Its handler
                    // disables and clears them whenever it is off, and checkStart raises that same
                    // handler. So a stored true for checkStart is cleared again while checks are
                    // off.
                    activChecks.Checked = Settings.Default.activeChecks;
                    cancRevCertBox.Checked = Settings.Default.cancRevCert;
                    checkStart.Checked = Settings.Default.checkOnStart;
                    timeCacheBox.Text = Settings.Default.timeCacheR.ToString();
                    useOnlySignPurposeBox.Checked = Settings.Default.useOnlyDSPurpose;
 
                }
               
        }

        /// <summary>
        /// PESTAÑA: reestablece el botón de certificado cargando un certificado pre-guardado
        /// de no existir deja el de por defecto de ningún certificado seleccionado.
        /// </summary>
        private void resetCertSelected()
        {
            // A null result means there is no stored certificate to reuse, so the box falls back
            // to the no-preselection text.
            ManageCert preCert = helper.preLoadCert(this, true, false);
            if (preCert != null)
            {
                manageCert = preCert;
                nameCert.Text = Settings.Default.sName;
                numSerie = Settings.Default.nSerie; publickId = Settings.Default.pKId; //informacion de los datos del cert
                subName = Settings.Default.sName; hashCert = Settings.Default.hashCert; //informacion de los datos del cert
                // Light green marks a chosen certificate and light yellow marks none. The output
                // folder box uses the same pair of colours.
                nameCert.BackColor = Color.FromArgb(220, 255, 220);
                verCerti.Enabled = true;
            }
            else
            {
                nameCert.Text = def_nameCert;
                nameCert.BackColor = Color.LightYellow;
                manageCert = null;
                verCerti.Enabled = false;
            }
        }

        /// <summary>
        /// PESTAÑA: Inicializa los valores de firma por defecto.
        /// </summary>
        /// <param name="defaults">true si va a aplicar los valores por defto (intencionadamente en blanco)</param>
        private void initSignatureConf(Boolean defaults)
        {
                if (defaults)
                {
                    basicSignRadio.Checked = !def_extendedSign;
                    onlyReferencesSigRadio.Checked = def_onlyRefSign;
                    extendedSignRadio.Checked = def_extendedSign;
                    cancNoRevocBox.Checked = def_cancNoRevoc; //deshabilitar si es básica la firma.
                    cancNoStamp.Checked = def_cancNoTime;
                    usarServ.Checked = def_useTimeStamp;
                    cancExpiredCertBox.Checked = def_cancRevokedExpired;
                    
                }
                else
                {
                    // The three radios share panel3, so checking one clears the others and the
                    // last true assignment wins. With extendedSignature true the extended radio
                    // ends up checked even if onlyReferencesSignature is also true. With both
                    // false the basic radio stays checked.
                    basicSignRadio.Checked = !Settings.Default.extendedSignature;
                    onlyReferencesSigRadio.Checked = Settings.Default.onlyReferencesSignature;
                    extendedSignRadio.Checked = Settings.Default.extendedSignature;
                    cancNoRevocBox.Checked = Settings.Default.cancNoRev;
                    cancNoStamp.Checked = Settings.Default.cancNoTime;
                    usarServ.Checked = Settings.Default.useTimeStamp;
                    cancExpiredCertBox.Checked = Settings.Default.cancExpCert;

                    
                   
                }
            
        }

        private void updateCancNoRevoc_Box()
        {
            if (basicSignRadio.Checked)
            {
                // Only the Enabled state changes. The box keeps its check, and saveValues still
                // stores it.
                cancNoRevocBox.Enabled = false;
            }
            else
            {
                cancNoRevocBox.Enabled = true;
            }
        }

        /// <summary>
        /// PESTAÑA: Inicializa los valores del servidor de sello de tiempo por defecto.
        /// </summary>
        /// <param name="defaults">true si va a aplicar los valores por defto (intencionadamente en blanco)</param>
        private void initTimeStampConf(Boolean defaults)
        {
                if (defaults)
                {
                    sUser.Text = def_serverUser;
                    sPass.Text = def_serverPass;
                    sURL.Text = def_serverURL;
                    checkAuth.Checked = def_requiresUserPass;
                    return;
                }
                // An empty stored value leaves the box as it is rather than blanking it.
                if (!Utils.isEmpty(Settings.Default.servUser)) { sUser.Text = Settings.Default.servUser; }
                if (!Utils.isEmpty(Settings.Default.servURL)) { sURL.Text = Settings.Default.servURL; }
                if (!Utils.isEmpty(Settings.Default.servPass)) { sPass.Text = Settings.Default.servPass; }
                checkAuth.Checked = Settings.Default.requiresUserPass;
            
        }

        /// <summary>
        /// PESTAÑA: Inicializa los valores de PDF por defecto
        /// </summary>
        /// <param name="defaults">true si va a aplicar los valores por defto (intencionadamente en blanco)</param>
        private void initPDFConf(Boolean defaults)
        {
                if (defaults)
                {
                    defNativ.Checked = def_nativPDF;
                    lPDF.Text = def_locatPDF;
                    mPDF.Text = def_motivPDF;
                    passPDFBox.Text = def_passPDF;
                    return;
                }
                defNativ.Checked = Settings.Default.nativPDF;
                // As with the server fields, empty stored PDF texts leave the boxes untouched.
                if (!Utils.isEmpty(Settings.Default.motivPDF)) { mPDF.Text = Settings.Default.motivPDF; }
                if (!Utils.isEmpty(Settings.Default.locatPDF)) { lPDF.Text = Settings.Default.locatPDF; }
                if (!Utils.isEmpty(Settings.Default.passPDF)) { passPDFBox.Text = Settings.Default.passPDF; }
            
        }
        /// <summary>
        /// PESTAÑA: Inicializa la apariencia de PDF por defecto
        /// </summary>
        /// <param name="defaults">true si va a aplicar los valores por defto (intencionadamente en blanco)</param>
        private void initAppearancePDFConf(Boolean defaults)
        {
                if (defaults)
                {
                    showSign.Checked = def_graphicSign;
                    positionsOp.SelectedIndex = def_selectedPosition;
                    pagePosBox.SelectedIndex = def_pageSelBox; 
                    pageBox.Text = def_pageBox.ToString();
                    ImagePathBox.Text = def_imagePathBox;
                    onlyImgCheckBox.Checked = def_onlyImageOnPdf;
                    update_advPagePos();

                }
                else
                {
                    showSign.Checked = Settings.Default.showSign;
                    positionsOp.SelectedIndex = Settings.Default.selPosition;
                    pagePosBox.SelectedIndex = PDFConfig.sigPage.getPosition(PDFConfig.sigPage.getPosition(Settings.Default.PDF_pagePosition));
                    // Stored page numbers below 1 show as 1.
                    pageBox.Text = validPage(Settings.Default.PDF_pageSpecific).ToString();
                    if (!Utils.isEmpty(Settings.Default.PDF_imagePath))
                    {
                        ImagePathBox.Text = Settings.Default.PDF_imagePath;
                        // The only-image flag is restored only together with a stored image path.
                        // Without a path it is forced off.
                        onlyImgCheckBox.Checked = Settings.Default.onlyImage4PDF;
                    }
                    else
                    {
                        onlyImgCheckBox.Checked = false;
                    }
                    update_advPagePos();
                }

                // Assigning showSign the value it already has raises no CheckedChanged, so the
                // panel state is set here directly.
                panelPDF.Enabled = showSign.Checked;
                update_advPDFButton();
                update_advPagePos();

  
        }

        /// <summary>
        /// Actualiza las opciones de la página avanzada.
        /// </summary>
        private void update_advPagePos()
        {
            // Only the third pagePosBox entry uses a page number, so pageBox is shown only then.
            // Its text is then normalized, e.g. "abc", "0" or "-4" become "1".
            pageBox.Visible = pagePosBox.SelectedIndex == 2;
            if (pageBox.Visible)
            {
                pageBox.Text = getPage(pageBox.Text).ToString();
            }
        }

        /// <summary>
        /// Actualiza las opciones de input-output de la página avanzada.
        /// </summary>
        private void update_advPDFButton()
        {

            // Only the last of the seven positionsOp entries enables the advanced position dialog.
            advPDFButton.Enabled = (positionsOp.SelectedIndex == 6) ;

        }

        /// <summary>
        /// Pone el valor dado por el usuario o el valor validado siempre mayor o igual a 1.
        /// </summary>
        /// <param name="page">pag a validar</param>
        /// <returns>el valor validado.</returns>
        private int validPage(int page)
        {
            // For example, 0 or -5 gives 1, while 7 stays 7.
            if (page < 1) { return 1; }
            return page;
        }

        private int getPage(String s)
        {
            int page;
            // TryParse fails on non-digits and on values beyond the int range, e.g. "99999999999".
            // Both give page 1, as do 0 and negative numbers.
            Boolean isNumber = int.TryParse(s, out page);
            if (!isNumber)
            {
                page = 1;
            }
            if (page < 1)
            {
                page = 1;
            }
            return page;
        }

        /// <summary>
        /// PESTAÑA: Inicializa la carpeta de salida por defecto.
        /// </summary>
        /// <param name="defaults">true si va a aplicar los valores por defto (intencionadamente en blanco)</param>
        private void initOutputFolderConf(Boolean defaults)
        {
            if (defaults)
            {
                textCarp.Text = def_outputFolder;
                textCarp.BackColor = Color.LightYellow;
            }
            else
            {
                if (!Utils.isEmpty(Settings.Default.outputFolder))
                {
                    textCarp.Text = Settings.Default.outputFolder;
                    textCarp.BackColor = Color.FromArgb(220, 255, 220);
                }
                else
                {
                    // An empty stored folder shows the default one in yellow, as if nothing had
                    // been chosen.
                    textCarp.Text = def_outputFolder;
                    textCarp.BackColor = Color.LightYellow;
                }

            }

            refreshOutDirConfButtons();
        }

        /// <summary>
        /// refresca los botones atendiendo a el valor de ruta de salida.
        /// </summary>
        private void refreshOutDirConfButtons()
        {
            // The folder may not exist yet, so opening it is offered only when it does.
            if (Directory.Exists(textCarp.Text))
            {
                seeCarpet.Enabled = true;

            }
            else
            {
                seeCarpet.Enabled = false;
            }
        }

        /// <summary>
        /// PESTAÑA: Inicializa la manera de alojar los ficheros de salida por defecto.
        /// </summary>
        /// <param name="defaults">true si va a aplicar los valores por defto (intencionadamente en blanco)</param>
        private void initOutputModeConf(Boolean defaults)
        {
            if (defaults)
            {
                activeModeOutput(def_modeOutput);

            }
            else
            {
                activeModeOutput(FileDataIO.modeExpression);

            }
            
        }

        /// <summary>
        /// Procedimiento para activar un modo de salida, recibe el modo deseado
        /// y actualiza la interfaz para presentarlo.
        /// </summary>
        /// <param name="mode">define el mode</param>
        private void activeModeOutput(FileDataIO.modeExpressionValues mode)
        {
            // Kept in the form and copied to FileDataIO.modeExpression only when saving, so Cancel
            // leaves the active mode untouched.
            this.mode = mode;
            RadioButton modeSel;
            switch (mode)
            {
                case FileDataIO.modeExpressionValues.SIMPLE:
                    modeSel = radioModeSimple;
                    break;
                case FileDataIO.modeExpressionValues.DEFAULT:
                    modeSel = radioModeDefault;
                    break;
                case FileDataIO.modeExpressionValues.AUTHEN:
                    modeSel = radioModeAuthen;
                    break;
                case FileDataIO.modeExpressionValues.CUSTODY:
                    modeSel = radioModeCustody;
                    break;
                case FileDataIO.modeExpressionValues.CUSTOM:
                // Any value not named above is shown with the custom radio.
                default:
                    modeSel = radioModeCustom;
                    break;
            }
            // Setting Checked fires outputMode_CheckedChanged, which can rewrite this.mode and the
            // text. The assignments below run after it and decide the final text.
            modeSel.Checked = true;

            //comprobar usar la expresión más exótica. o personalizada
            textExpression.Enabled = (mode == FileDataIO.modeExpressionValues.CUSTOM);
            if (mode == FileDataIO.modeExpressionValues.CUSTOM)
            {
                textExpression.Enabled = true;
                textExpression.Text = FileDataIO.expression;
                    
            }
            else
            {
                textExpression.Enabled = false;
                textExpression.Text = FileDataIO.getExpression(mode);
            }
        }

        /// <summary>
        /// método para actualizar el modo de salida al hacer CheckedChange
        /// </summary>
        /// <param name="sender">elemento que envió la orden</param>
        /// <param name="e">evento enviado.</param>
        private void outputMode_CheckedChanged(object sender, EventArgs e)
        {
            // A change of radio raises this event twice: once for the radio being unchecked and
            // once for the one being checked. Only the second updates the mode.
            if (!((RadioButton)sender).Checked) { return; } //pasamos si no está checkeado
            //Usamos la caja de texto o ponemos el texto por defecto de la expresión
            bool useText  = false;
            if (sender.Equals(radioModeSimple))
            {
                mode = FileDataIO.modeExpressionValues.SIMPLE;
            }else if (sender.Equals(radioModeDefault))
            {
                mode = FileDataIO.modeExpressionValues.DEFAULT;
            }else if (sender.Equals(radioModeAuthen))
            {
                mode = FileDataIO.modeExpressionValues.AUTHEN;
            }else if (sender.Equals(radioModeCustody))
            {
                mode = FileDataIO.modeExpressionValues.CUSTODY;

            }else
            {
                mode = FileDataIO.modeExpressionValues.CUSTOM;
                useText = true;
            }
     
            textExpression.Enabled = useText;
            // In custom mode the box keeps what the user typed. The other modes show their fixed
            // expression with the box disabled.
            if (!useText) { textExpression.Text = FileDataIO.getExpression(mode); 
            }
            enableApplyButton();
        }

        /// <summary>
        /// PESTAÑA: Inicializa el log de firma por defecto.
        /// </summary>
        /// <param name="defaults">true si va a aplicar los valores por defto (intencionadamente en blanco)</param>
        private void initSignLogConf(Boolean defaults)
        {
            if (defaults)
            {
                // Reset asks LogSign for its default path again. LogSign's current values change
                // only in saveValues.
                rutaLogFirma.Text = LogSign.getDefaultPath();
                enableLogSig.Checked = def_enableLogSign;

            }
            else 
            {
                rutaLogFirma.Text = LogSign.path;
                enableLogSig.Checked = LogSign.active;

            }

        }

        private void initAdvancedConf(Boolean defaults)
        {
            if (defaults)
            {
                csizeConf.Text = def_CSIZE_MIN.ToString();

            }
            else
            {
                // A stored value below the minimum is shown as 16000. The 5000000 upper limit is
                // applied only in saveValues.
                if (Settings.Default.csizeConf < def_CSIZE_MIN)
                {
                    csizeConf.Text = def_CSIZE_MIN.ToString();
                
                }else
                {
                    csizeConf.Text = Settings.Default.csizeConf.ToString();
               
                }
            
            }

            // The box is always tinted, whatever value it shows.
            csizeConf.BackColor = Color.FromArgb(255, 220, 220);

        }

        /// <summary>
        /// BOTÓN CANCEL: Cancela y descarta la configuración.
        /// </summary>
        private void cancelBut_Click(object sender, EventArgs e)
        {
            hasCompletedValidCertificateSelection = false;
            hasModifyUseTSOption = false;
            hasNativePDFByDefault = false;
            // The public flags are cleared so the caller does not act on changes that were
            // discarded.
            DialogResult = DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// BOTÓN ACEPTAR: Acepta y guarda la configuración.
        /// </summary>
        private void aceptaBut_Click(object sender, EventArgs e)
        {
            FileDataIO.expressionResult exp = new FileDataIO().validateExpression(textExpression.Text);
            if (mode == FileDataIO.modeExpressionValues.CUSTOM && exp.value == FileDataIO.expressionResult.expResultValue.BAD)
            {
                MessageBox.Show(exp.info, Principal.resmgr.GetString("adv"));
                return;
            }

            // Aqui va lo que tiene que hacer al cerrar la ventana con esa opcion
            saveValues();

            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// BOTÓN APLICAR: aplica la configuración sin cerrar el diálogo.
        /// </summary>
        private void applyBut_Click(object sender, EventArgs e)
        {
            saveValues();
            // Apply stays disabled until the next change calls enableApplyButton.
            applyBut.Enabled = false;
        }

        //saveValues is general for accept but and apply button.
        private void saveValues()
        {

            // Aqui va lo que tiene que hacer al cerrar la ventana con esa opcion
            Settings.Default.nSerie = numSerie;
            Settings.Default.pKId = publickId;
            Settings.Default.sName = subName;
            Settings.Default.hashCert = hashCert;
            Settings.Default.activeChecks = activChecks.Checked;
            Settings.Default.cancRevCert = cancRevCertBox.Checked;
            Settings.Default.checkOnStart = checkStart.Checked;
            Settings.Default.useOnlyDSPurpose = useOnlySignPurposeBox.Checked;
            // Expects integer text here; timeCacheBox_Leave is what turns typed text into an
            // integer.
            Settings.Default.timeCacheR = Int32.Parse(timeCacheBox.Text);
            Settings.Default.useTimeStamp = usarServ.Checked;
            Settings.Default.cancNoTime = cancNoStamp.Checked;
            Settings.Default.onlyReferencesSignature = onlyReferencesSigRadio.Checked;
            Settings.Default.extendedSignature = extendedSignRadio.Checked;
            Settings.Default.cancNoRev = cancNoRevocBox.Checked;
            Settings.Default.cancExpCert = cancExpiredCertBox.Checked;
            Settings.Default.servURL = sURL.Text;
            // With authentication off, the stored user and password are wiped rather than kept for
            // later.
            if (checkAuth.Checked)
            {
                Settings.Default.servPass = sPass.Text;
                Settings.Default.servUser = sUser.Text;
            }
            else
            {
                Settings.Default.servPass = "";
                Settings.Default.servUser = "";
            }
            Settings.Default.requiresUserPass = checkAuth.Checked;
            Settings.Default.nativPDF = defNativ.Checked;
            Settings.Default.locatPDF = lPDF.Text;
            Settings.Default.motivPDF = mPDF.Text;
            Settings.Default.passPDF = passPDFBox.Text;
            Settings.Default.showSign = showSign.Checked;
            Settings.Default.selPosition = positionsOp.SelectedIndex;
            Settings.Default.PDF_pagePosition = PDFConfig.sigPage.getPosition(PDFConfig.sigPage.getPosition(pagePosBox.SelectedIndex));
            Settings.Default.PDF_pageSpecific = getPage(pageBox.Text);
            // An image path is kept only if iTextSharp can load it. Otherwise both the path and
            // the only-image flag are cleared. A bad file shows a message box during saving.
            if (checkIfValidImage(ImagePathBox.Text))
            {
                Settings.Default.PDF_imagePath = ImagePathBox.Text;
                Settings.Default.onlyImage4PDF = onlyImgCheckBox.Checked;
            }
            else
            {
                Settings.Default.PDF_imagePath = "";
                Settings.Default.onlyImage4PDF = false;
            }
            Settings.Default.outputFolder = textCarp.Text;

            //añadir los modos de exportación.
            FileDataIO.expression = textExpression.Text;
            FileDataIO.modeExpression = mode;

            //Log Sign
            LogSign.path = rutaLogFirma.Text;
            LogSign.active = enableLogSig.Checked;

            //Advanced.
            try
            {
                // The accepted range is 16000 to 5000000 inclusive. Out of range, e.g. "15999" or
                // "6000000", stores 16000 and rewrites the box. Non-numeric or overflowing text
                // makes int.Parse throw; the exception is logged and the same 16000 is used.
                if (int.Parse(csizeConf.Text) < def_CSIZE_MIN || int.Parse(csizeConf.Text) > 5000000)
                {
                    csizeConf.Text = def_CSIZE_MIN.ToString();
                    Settings.Default.csizeConf = def_CSIZE_MIN;

                }
                else
                {
                    Settings.Default.csizeConf = int.Parse(csizeConf.Text);
                }

            }catch(Exception ex){
                PluginConnect.Log(ex);
                    Settings.Default.csizeConf = def_CSIZE_MIN;
                    csizeConf.Text = def_CSIZE_MIN.ToString();

            }

            // Save runs last so the csize value settled just above is included.
            Settings.Default.Save();


        }

        /// <summary>
        /// botón para configurar el certificado
        /// </summary>
        /// <param name="sender">el botón que envía la orden</param>
        /// <param name="e">los eventos de este botón.</param>
        private void confCert_Click(object sender, EventArgs e)
        {
            // Disabled while the selector is open so a second click cannot start another
            // selection. It is re-enabled after every outcome below.
            confCert.Enabled = false;
            //Seleccionar el certificado a elegir.
            StoreManager sm = new StoreManager();
            StoreManager.SelResult sel = helper.SelCertificate(sm, false, this);

            switch (sel)
            {
                case StoreManager.SelResult.OK:
                    // The first element of the chain is the certificate whose data is stored and
                    // shown here.
                    X509Certificate2 certUI = CryptoUtils.X509_BC2MS(sm.certChain.GetChain()[0].certificate);
                    numSerie = certUI.SerialNumber; subName = certUI.SubjectName.Name; publickId = certUI.GetPublicKeyString();
                    hashCert = certUI.GetHashCode().ToString(); nameCert.Text = subName; //informacion de los datos del cert
                    nameCert.BackColor = Color.FromArgb(220, 255, 220); 
                    verCerti.Enabled = true;
                    hasCompletedValidCertificateSelection = true;
                    manageCert = sm.certChain; //enviamos al certificado etc.
                    enableApplyButton();
                    break;
                case StoreManager.SelResult.NoCertSel: //No debería hacer nada si no hay un certificado seleccionado a la manera en la que estaba.
                    break;
                default:
                    // Every result other than OK and NoCertSel reaches this call and shows its own
                    // message.
                    tratarFalloSelection(sel);
                    break;
            }
            confCert.Enabled = true;
        }

        /// <summary>
        /// Botón que retablece la configuración anterior a lo que hubiera. al estado final del formulario.
        /// </summary>
        private void resetCertConf_Click(object sender, EventArgs e)
        {
            initCertificateConf(true);
            enableApplyButton();
        }

        /// <summary>
        /// visualiza el certificado manageCert (usando el manejador del certificado)
        /// </summary>
        private void verCerti_Click(object sender, EventArgs e)
        {
            //Seleccionar el certificado a elegir.
            if (manageCert != null)
            {
                NortaRio.X509Certificate2UIAlt.DisplayCertificate(manageCert.GetCertificateMS());
            }

        }

        /// <summary>
        /// Cuando se dejan de lado las opciones de tiempos de caché no deja de lado un número entero mayor a 0.
        /// si el número tiene decimales se calcula la aproximación más próxima al entero, si no es un número coge el valor
        /// por defecto.
        /// no puede ser un número negativo: no lo implementa.
        /// no puede ser mayor a 99999 horas que sería prácticamente 11 años.
        /// </summary>
        private void timeCacheBox_Leave(object sender, EventArgs e)
        {
            TextBox tb = (TextBox)sender;
            // Modified is set only by user edits, not by code assigning Text, so values loaded at
            // start are not reparsed. It is cleared at the end so leaving again without editing
            // does nothing.
            if (tb.Modified)
            {

                int tbTime;
                try
                {
                    tbTime = Int32.Parse(tb.Text);
                }
                catch (Exception)
                {
                    //Aproximar numero decimal.
                    try
                    {
                        // Parseamos para retornar valor
                        Double dbTime = Double.Parse(tb.Text);

                        // Math.Round rounds halves to even: "2.6" gives 3, "2.5" gives 2 and "3.5"
                        // gives 4. Double.Parse follows the current culture's decimal separator.
                        // A value beyond the int range is clamped before the cast.
                        tbTime = (int)(Math.Min(Math.Round(dbTime), 99999));
                        //Asignamos el digito mas cercano
                    }
                    catch (Exception)
                    {
                        //Devolvemos el valor por defecto.
                        tbTime = def_timeCache;
                    }
                }

                // Negative input falls back to the default, while large input is clamped. For
                // example, "-2" gives 5 and "123456" gives 99999.
                if (tbTime < 0) { tbTime = def_timeCache; } //sin números negativos.
                if (tbTime > 99999) { tbTime = 99999; } //Evita enorme tiempo límite de cache.
                tb.Text = tbTime.ToString();
                tb.Modified = false;
                enableApplyButton();
            }
        }

        /// <summary>
        /// retablece la configuración anterior a lo que hubiera. al estado final del formulario.
        /// </summary>
        private void resetSignConf_Click(object sender, EventArgs e)
        {
            initSignatureConf(true);
            enableApplyButton();
        }

        /// <summary>
        /// retablece la configuración anterior a lo que hubiera. al estado final del formulario.
        /// </summary>
        private void resetTimeStampConf_Click(object sender, EventArgs e)
        {
            initTimeStampConf(true);
            enableApplyButton();
        }

        /// <summary>
        /// retablece la configuración anterior a lo que hubiera. al estado final del formulario.
        /// </summary>
        private void resetPDFConf_Click(object sender, EventArgs e)
        {
            initPDFConf(true);
            enableApplyButton();
        }

        /// <summary>
        /// update the options in the advanced PDF.
        /// </summary>
        private void positionsOp_SelectedValueChanged(object sender, EventArgs e)
        {
            update_advPDFButton();
            enableApplyButton();
        }

        /// <summary>
        /// se muestra la ventana para la configuración avanzada de las posiciones.
        /// </summary>
        private void advPDFButton_Click(object sender, EventArgs e)
        {
            PdfAdvConfig adv = new PdfAdvConfig();
            adv.ShowDialog();
        }

        /// <summary>
        /// actualiza el valor de posición de página si no 
        /// se cambia otros elementos como la posición de la imagen el texto...
        /// se dejan como las dejó el usuario
        /// </summary>
        private void pagePosBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            update_advPagePos();
            enableApplyButton();
        }

        /// <summary>
        /// Valida los datos introducidos en el comboBox de página.
        /// </summary>
        /// <param name="sender"> objeto que hará la llamada. </param>
        /// <param name="e"> evento receptor. (DEBE SER LEAVE). </param>
        private void pageBox_Leave(object sender, EventArgs e)
        {
            TextBox tb = (TextBox)sender;
            if (tb.Modified)
            {
                // Re-runs the page normalization only when the user typed in pageBox.
                update_advPagePos();
                enableApplyButton();
                tb.Modified = false;
            }
        }



        /// <summary>
        /// Con esto sabemos si la imagen es válida o no.
        /// </summary>
        /// <param name="path">la ruta del fichero.</param>
        /// <returns>SIEMPRE falso si la ruta es nula, o está vacía,
        ///  o no existe la imagen ó hubo un error al leer la imagen.</returns>
        private bool checkIfValidImage(String path)
        {
            if (Utils.isEmpty(path)) { return false; }
            try
            {
                // The loaded image is not used; loading it is the check. Any failure, such as a
                // missing file or an unreadable format, ends in the catch.
                iTextSharp.text.Image.GetInstance(path);
            }
            catch (Exception e)
            {
                PluginConnect.Log("Hubo un problema al leer la imagen: " + e.Message);
                MessageBox.Show(Principal.resmgr.GetString("failImportIMG"));
                return false;
            }

            enableApplyButton();
            return true;

        }

        /// <summary>
        /// Muestra un cuadro en el cual se puede elegir una imagen para incluirla en el pdf.
        /// </summary>
        private void PDFimagebutton_Click(object sender, EventArgs e)
        {
            OpenFileDialog ofd = new OpenFileDialog();
            ofd.Filter = Principal.resmgr.GetString("imageFilter");
            try
            {
                // Directory.GetParent throws for an empty path. So with no image chosen the dialog
                // opens at its own default folder.
                ofd.InitialDirectory = Directory.GetParent(ImagePathBox.Text).ToString();
            }
            catch (Exception) { }

            if (ofd.ShowDialog() != DialogResult.OK)
            {
                return;
            }

            // A file that fails to load leaves the previous path in place.
            if (checkIfValidImage(ofd.FileName))
            {
                ImagePathBox.Text = ofd.FileName;
            }

            enableApplyButton();




        }
        
        /// <summary>
        /// Borra el fichero de la ruta de las imágenes.
        /// </summary>
        private void PDFRemoveImageButton_Click(object sender, EventArgs e)
        {
            ImagePathBox.Text = "";
            enableApplyButton();
        }

        /// <summary>
        /// retablece la configuración anterior a lo que hubiera. al estado final del formulario.
        /// </summary>
        private void resetDefApp_Click(object sender, EventArgs e)
        {
            initAppearancePDFConf(true);
            enableApplyButton();
        }

        /// <summary>
        /// llama al Selector de directorios para cambiar la ruta de salida (si es elegida)
        /// </summary>
        /// <param name="sender">botón que envía la orden.</param>
        /// <param name="e">Evento.</param>
        private void confOutputDir_Click(object sender, EventArgs e)
        {
            changeDirOutput();
            refreshOutDirConfButtons();
            enableApplyButton();
        }

        private void changeDirOutput()
        {
            try
            {
                //Mostrar el selector de directorios
                FolderBrowserDialog selectorDir = new FolderBrowserDialog();
                if (selectorDir.ShowDialog() == DialogResult.OK)
                {

                    textCarp.Text = selectorDir.SelectedPath;
                    textCarp.BackColor = Color.FromArgb(220, 255, 220);


                }
            }
            catch (Exception ex)
            {
                PluginConnect.Log(ex);
            }

        }

        /// <summary>
        /// abre un explorador de ventanas dependiendo del SO.
        /// </summary>
        private void seeCarpet_Click(object sender, EventArgs e)
        {
            if (Directory.Exists(textCarp.Text))
            {
                // The path is quoted so that a path containing spaces reaches explorer as one
                // argument.
                Process.Start(Environment.OSVersion.Platform == PlatformID.Unix ? "xdg-open" : "explorer.exe", "\"" + textCarp.Text + "\"");
            }
            
        }

        /// <summary>
        /// retablece la configuración anterior a lo que hubiera. al estado final del formulario.
        /// </summary>
        private void resetOutputDir_Click(object sender, EventArgs e)
        {
            initOutputFolderConf(true);
            refreshOutDirConfButtons();
            enableApplyButton();
        }

        /// <summary>
        /// retablece la configuración anterior a lo que hubiera. al estado final del formulario.
        /// </summary>
        private void resetOututMode_Click(object sender, EventArgs e)
        {
            initOutputModeConf(true);
            enableApplyButton();
        }

        /// <summary>
        /// retablece la configuración anterior a lo que hubiera. al estado final del formulario.
        /// </summary>
        private void resetSigLogConf_Click(object sender, EventArgs e)
        {
            initSignLogConf(true);
            enableApplyButton();
        }

        /// <summary>
        /// retablece la configuración anterior a lo que hubiera. al estado final del formulario.
        /// </summary>
        private void resetAdvancedConf_Click(object sender, EventArgs e)
        {
            initAdvancedConf(true);
            enableApplyButton();
        }

        /// <summary>
        /// mensajes de errores posibles en la obtención del certificado.
        /// </summary>
        private void tratarFalloSelection(StoreManager.SelResult err)
        {
            switch (err)
            {
                case StoreManager.SelResult.NoCerts:
                    MessageBox.Show(Principal.resmgr.GetString("NoCerts"), Principal.resmgr.GetString("adselCert"), MessageBoxButtons.OK); break;
                case StoreManager.SelResult.NoValidCerts:
                    MessageBox.Show(Principal.resmgr.GetString("NoValidCerts"), Principal.resmgr.GetString("adselCert"), MessageBoxButtons.OK); break;
                case StoreManager.SelResult.NoCertSel:
                    MessageBox.Show(Principal.resmgr.GetString("NoCertSel"), Principal.resmgr.GetString("adselCert"), MessageBoxButtons.OK); break;
                case StoreManager.SelResult.NoPrivKey:
                    MessageBox.Show(Principal.resmgr.GetString("NoPrivKey"), Principal.resmgr.GetString("adselCert"), MessageBoxButtons.OK); break;
                case StoreManager.SelResult.CryptoEXC:
                case StoreManager.SelResult.EXC:
                    MessageBox.Show(Principal.resmgr.GetString("CriptoEXC"), Principal.resmgr.GetString("adselCert"), MessageBoxButtons.OK); break;
                case StoreManager.SelResult.NoRSACerts:
                    MessageBox.Show(Principal.resmgr.GetString("NoRSACerts"), Principal.resmgr.GetString("adselCert"), MessageBoxButtons.OK); break;
                case StoreManager.SelResult.DSACert:
                    MessageBox.Show(Principal.resmgr.GetString("DSACert"), Principal.resmgr.GetString("adselCert"), MessageBoxButtons.OK); break;
                default:
                    break;
            }

        }

        /// <summary>
        /// el foco se lo lleva el botón aunque este aun sea visible
        /// </summary>
        private void textCarp_GotFocus(object sender, EventArgs e)
        {
            confCarp.Focus();
        }

        /// <summary>
        /// el foco se lo lleva el botón aunque este aun sea visible
        /// </summary>
        private void nameCert_GotFocus(object sender, EventArgs e)
        {
            // nameCert is read-only, so focus moves to the button that changes it.
            confCert.Focus();
        }

        private void enableApplyButton()
        {
            applyBut.Enabled = true;
        }

        /// <summary>
        /// 
        /// Hace las veces de flag para que se accedan o no a los textBox de userName y password.
        /// 
        /// </summary>
        private void checkAuth_CheckedChanged(object sender, EventArgs e)
        {
            if (checkAuth.Checked)
            {
                sUser.Enabled = true;
                sPass.Enabled = true;

            }
            else
            {
                sUser.Enabled = false;
                sPass.Enabled = false;
            }

            enableApplyButton();
        }

        /// <summary>
        /// 
        /// Activar los checkBoxes dependiendo de si se pueden comprobar los certificados.
        /// una vez tenido en cuenta cuales de ellos se pueden activar o no.
        /// 
        /// 
        /// </summary>
        private void activChecks_CheckedChanged(object sender, EventArgs e)
        {
            // Turning checks off disables and clears both dependent boxes. Turning them back on
            // only re-enables them; the earlier ticks are not restored.
            checkStart.Enabled = activChecks.Checked;
            checkStart.Checked = checkStart.Checked && activChecks.Checked;
            cancRevCertBox.Enabled = activChecks.Checked;
            cancRevCertBox.Checked = cancRevCertBox.Checked && activChecks.Checked;
            enableApplyButton();
        }

        #region cambiosDeValoresQueHabilitaAceptarApply

        private void sURL_TextChanged(object sender, EventArgs e)
        {
            enableApplyButton();
        }

        private void sUser_TextChanged(object sender, EventArgs e)
        {
            enableApplyButton();
        }

        private void sPass_TextChanged(object sender, EventArgs e)
        {
            enableApplyButton();
        }

        private void mPDF_TextChanged(object sender, EventArgs e)
        {
            enableApplyButton();
        }

        private void lPDF_TextChanged(object sender, EventArgs e)
        {
            enableApplyButton();
        }

        private void passPDFBox_TextChanged(object sender, EventArgs e)
        {
            enableApplyButton();
        }

        private void usarServ_CheckedChanged(object sender, EventArgs e)
        {
            enableApplyButton();
        }

        private void defNativ_CheckedChanged(object sender, EventArgs e)
        {
            hasNativePDFByDefault = true;
            enableApplyButton();
        }

        private void showSign_CheckedChanged(object sender, EventArgs e)
        {
            //dependiendo de si está firmado tendrá unas opciones u otras.
            panelPDF.Enabled = ((CheckBox)sender).Checked;
            enableApplyButton();
        }

        private void firstPage_CheckedChanged(object sender, EventArgs e)
        {
            enableApplyButton();
        }

        private void positionsOp_SelectedIndexChanged(object sender, EventArgs e)
        {
            enableApplyButton();
        }

        private void textCarp_TextChanged(object sender, EventArgs e)
        {
            enableApplyButton();
        }

        private void textExpression_TextChanged(object sender, EventArgs e)
        {
            enableApplyButton();
        }

        private void enableLogSig_CheckedChanged(object sender, EventArgs e)
        {
            enableApplyButton();
        }

        private void rutaLogFirma_TextChanged(object sender, EventArgs e)
        {
            enableApplyButton();
        }

        private void csizeConf_TextChanged(object sender, EventArgs e)
        {
            enableApplyButton();
        }

    #endregion

        #region cambiosQueHagoPorCheckBoxes

        private void cancNoStamp_CheckedChanged(object sender, EventArgs e)//si no se pide sllo de tiempo
        {
            enableApplyButton();
        }

        private void usarServ_CheckedChanged_2(object sender, EventArgs e)
        {
            hasModifyUseTSOption = true;
            enableApplyButton();
        }

        private void basicSignRadio_CheckedChanged(object sender, EventArgs e)
        {
            enableApplyButton();
            updateCancNoRevoc_Box();
        }

        private void extendedSignRadio_CheckedChanged(object sender, EventArgs e)
        {
            enableApplyButton();
            updateCancNoRevoc_Box();
        }

        private void cancNoRevocBox_CheckedChanged(object sender, EventArgs e)
        {
            enableApplyButton();
        }

        private void onlyReferencesSigRadio_CheckedChanged(object sender, EventArgs e)
        {
            enableApplyButton();
            updateCancNoRevoc_Box();
        }

        private void timeCacheBox_TextChanged(object sender, EventArgs e)
        {
            enableApplyButton();
        }

        private void onlySignPurposeBox_CheckedChanged(object sender, EventArgs e)
        {
            enableApplyButton();
        }

        private void cancExporRevokedBox_CheckedChanged(object sender, EventArgs e)
        {
            enableApplyButton();
        }


        #endregion

        private void onlyImgCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            enableApplyButton();
        }





	}

}
