using System;
using System.Linq;
using System.Text;

namespace Org.Melrotor.MisaTo.Firma
{
    using System.IO;
    using Org.Melrotor.MisaTo.PluginBase;
    using System.Text.RegularExpressions;

    /**
     * @brief   Gestiona la lectura y escritura de los ficheros de datos, aporta funciones para manejar nombres
     */
    public class FileDataIO
    {
        #region Stream classes
        /**
         * @brief   Custom stream de entrada
         */
        public class SignStreamIn : SignStream
        {
            /// <summary>
            /// Opens an existing file read-only; a missing file throws from the FileStream
            /// constructor.
            /// </summary>
            public SignStreamIn(string file)
                : base(file, System.IO.FileMode.Open, System.IO.FileAccess.Read)
            {
            }
        }

        /**
          * @brief   Custom stream de salida
          */
        public class SignStreamOut : SignStream
        {
            /// <summary>
            /// FileMode.Create truncates an existing file at the same path, so a repeated name
            /// overwrites an earlier output.
            /// </summary>
            public SignStreamOut(string pathout)
                : base(pathout, System.IO.FileMode.Create)
            {
            }
        }
        #endregion
        #region Static Fields

        /// <summary>
        /// Size of the chunk read and written per pass in copySource.
        /// </summary>
        private const int BUFFER_SIZE = 80960;

        public enum SignType { PDF, PKCS7, TST };

        /// <summary>
        /// Any value outside the three named members falls through to "TST".
        /// </summary>
        static public string getSignType(SignType st)
        {
            switch (st)
            {
                case SignType.PDF:
                    return "PDF";
                case SignType.PKCS7:
                    return "PKCS7";
                default:
                case SignType.TST:
                    return "TST";
            }
        }

        private string pathIn;
        private string nameIn;
        private string pathOut;
        private string pathCopy;

        public string inputFolder;
        public static bool useOutputFolder = true;
        public static bool copyOriginalFile = true;

        /// <summary>
        /// Runs during static initialization, so the expression is derived from the mode stored in
        /// settings the first time the class is touched; CUSTOM reads the saved expression itself.
        /// </summary>
        private static String _expression = getExpression(modeExpression);
        private static String dateTrans;
        private static String timeTrans;
        private static String timeTransAlt;
        private static String dateSign;
        private static String timeSign;
        private static String idSign;
        private static String idTrans;

        public static String SubjectSign = "";
        public static String NameSign = "";

        public static string outputFolder = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + System.IO.Path.DirectorySeparatorChar + "MisaTo";

        public string nameComplete { get { return this.pathIn; } }

        #endregion

        #region Static Methods
        /**
         * @brief   Aporta la función equivalente del parámetro opt
         * 
         * @param    mode   Valores posibles DEFAULT|SIMPLE|AUTHEN|CUSTODY|CUSTOM
         * 
         * @return     Devuelve la expresión equivalente a la opción marcada
         */

        public struct expressionResult
        {
            public enum expResultValue { OK, BAD };
            public expResultValue value;
            public string info;
        }

        /// <summary>
        /// Only rejects characters invalid in a file name and a doubled backslash; a single
        /// backslash passes because it makes a subfolder under the output folder, as the CUSTODY
        /// pattern does with "%D_%H_%I\".
        /// </summary>
        public expressionResult validateExpression(string expression)
        {
            expressionResult res = new expressionResult();
            res.value = expressionResult.expResultValue.BAD;
            // The backslash is left out on purpose, since it is the path separator the patterns
            // rely on.
            string forbiddenChars = "/:*?\"<>|";

            foreach(var c in forbiddenChars)
            {
                if (expression.Contains(c.ToString()))
                {
                    res.info = "La expresión no puede contener el carecter " + c.ToString();
                    return res;
                }
            }

            // The verbatim string is two backslash characters, matching an empty path segment.
            if (expression.Contains(@"\\"))
            {
                res.info = "La expresión no puede contener dos caracteres \\ seguidos";
                return res;
            }

            res.value = expressionResult.expResultValue.OK;
            return res;
        }

        public enum modeExpressionValues { DEFAULT, SIMPLE, AUTHEN, CUSTODY, CUSTOM };

        /// <summary>
        /// The fixed patterns combine %n (name without extension), %x (extension with its dot) and
        /// %N (signer name) with localized words from the resource manager.
        /// </summary>
        static public string getExpression(modeExpressionValues mode)
        {

            switch (mode)
            {
                case modeExpressionValues.SIMPLE:
                    return "%n%x";
                case modeExpressionValues.DEFAULT:
                    return "%n_" + Principal.resmgr.GetString("signed") + "%x";
                case modeExpressionValues.AUTHEN:
                    return "%n_" + Principal.resmgr.GetString("sign_by") + "_%N%x";
                case modeExpressionValues.CUSTODY:
                    return "%D_%H_%I\\%n_" + Principal.resmgr.GetString("sign_by") + "_%N%x";
                case modeExpressionValues.CUSTOM:
                default:
                    return Properties.Settings.Default.expression;
            }
        }

        /**
         * @brief   Nombre de la expresión definida actualmente, se puede obtener y establecer
         */
        public static string expression
        {
            get { return _expression; }
            set
            {
                // Setting the text switches the mode to CUSTOM first, so the mode setter keeps
                // this value instead of regenerating it.
                modeExpression = modeExpressionValues.CUSTOM;
                _expression = value;
                Properties.Settings.Default.expression = _expression;
            }
        }

        /**
         * @brief   Opción de expresión activa, al establecerla genera la expresión correspondiente
         */
        public static modeExpressionValues modeExpression
        {
            get
            {
                return (modeExpressionValues)Properties.Settings.Default.modeExpression;
            }
            set
            {
                // CUSTOM leaves _expression alone; the text is set through the expression property
                // or read from settings.
                if (value != modeExpressionValues.CUSTOM) _expression = getExpression(value);
                Properties.Settings.Default.modeExpression = (int)value;
            }
        }

        /**
         * @brief   Obtiene el id de la transacción actual
         * 
         * @return     El id de la transacción
         */
        static public string id { get { return idTrans; } }

        /**
         * @brief   Obtiene la marca de la transacción actual
         * 
         * @return     Marca de la transacción
         */
        static public string datetime { get { return dateTrans + " " + timeTransAlt; } }

        #endregion

        #region Static Private Methods

        /// <summary>
        /// Builds size letters from 'A' to 'Z': 26 * [0,1) + 65 floors to a code from 65 to 90.
        /// </summary>
        private static String RandomString(int size, bool lowerCase)
        {
            StringBuilder builder = new StringBuilder();
            // A new Random is seeded from the clock, so two calls within the same tick can return
            // the same string.
            Random random = new Random();
            for (int i = 0; i < size; i++)
            {
                char ch = Convert.ToChar(Convert.ToInt32(Math.Floor(26 * random.NextDouble() + 65)));
                builder.Append(ch);
            }
            if (lowerCase)
                return builder.ToString().ToLower();
            return builder.ToString();
        }

        #endregion

        #region Static Publiic Methods
        /**
         * @brief   Inicializa los valores de la transacción y la marca de la transacción
         * 
         */
        static public void initializeTrans()
        {
            // One DateTime value feeds every field, so the date and time parts always describe the
            // same instant.
            DateTime d = DateTime.Now;
            idTrans = RandomString(12, true);
            dateTrans = d.Year.ToString("0000") + "-" + d.Month.ToString("00") + "-" + d.Day.ToString("00");
            // Uses letters instead of colons so the time can appear in a file name, e.g. 14:05:09
            // becomes "h14m05s09"; timeTransAlt keeps the colon form for display only.
            timeTrans = "h" + d.Hour.ToString("00") + "m" + d.Minute.ToString("00") + "s" + d.Second.ToString("00");
            timeTransAlt = d.Hour.ToString("00") + ":" + d.Minute.ToString("00") + ":" + d.Second.ToString("00");
        }

        /**
         * @brief   Inicializa los valores de la firma y la marca de la firma
         * 
         */
        static public void initializeSign()
        {
            DateTime d = DateTime.Now;
            // The signature id is 8 letters while the transaction id is 12; both are lowercased.
            idSign = RandomString(8, true);
            dateSign = d.Year.ToString("0000") + "-" + d.Month.ToString("00") + "-" + d.Day.ToString("00");
            timeSign = "h" + d.Hour.ToString("00") + "m" + d.Minute.ToString("00") + "s" + d.Second.ToString("00");
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Replaces each %-code in the current expression with its field; unknown codes such as %q
        /// are copied as literal text because the regex does not match them.
        /// </summary>
        private string calculateExpression(string nameIn)
        {
            Regex regex = new Regex(@"[%]([nxDHdhiISN])", RegexOptions.CultureInvariant);
            string format = expression;
            // Splits at the last dot; "a.b.pdf" gives name "a.b" and extension ".pdf". A name with
            // no dot, or ending in a dot, keeps the whole name and an empty extension.
            Regex rName = new Regex(@"^(.*)(\.[^.]+)$", RegexOptions.CultureInvariant);
            string name, extension;
            Match m = rName.Match(nameIn);

            if (m.Success && m.Groups.Count >= 3)
            {
                name = m.Groups[1].Captures[0].Value;
                extension = m.Groups[2].Captures[0].Value;
            }
            else
            {
                name = nameIn;
                extension = "";
            }

            // Matches come in order of position, so the walk below only moves forward through
            // format.
            MatchCollection ms = regex.Matches(format);
            int pos = 0;
            int i = 0;
            StringBuilder result = new StringBuilder();
            String code = "";

            // Each pass copies the literal text before the next match, then the field value, and
            // moves pos past the two-character code. When matches run out the rest of the text is
            // copied once.
            do
            {
                if (i < ms.Count)
                {
                    if (ms[i].Index > pos)
                    {
                        result.Append(format.Substring(pos, ms[i].Index - pos));
                    }

                    code = ms[i].Groups[0].Captures[0].Value;
                    switch (code)
                    {
                        case "%n":
                            result.Append(name);
                            break;
                        case "%x":
                            result.Append(extension);
                            break;
                        case "%D":
                            // Fields not yet set by initializeTrans or initializeSign are null,
                            // and appending null adds nothing.
                            result.Append(dateTrans);
                            break;
                        case "%d":
                            result.Append(dateSign);
                            break;
                        case "%H":
                            result.Append(timeTrans);
                            break;
                        case "%h":
                            result.Append(timeSign);
                            break;
                        case "%i":
                            result.Append(idSign);
                            break;
                        case "%I":
                            result.Append(idTrans);
                            break;
                        case "%S":
                            result.Append(SubjectSign);
                            break;
                        case "%N":
                            result.Append(NameSign);
                            break;
                    }
                    pos = ms[i].Index + code.Length;
                    i++;
                }
                else
                {
                    // An expression with no codes at all reaches here on the first pass and is
                    // copied unchanged.
                    if (pos < format.Length) result.Append(format.Substring(pos, format.Length - pos));
                    break;
                }
            } while (pos < format.Length);

            return result.ToString();
        }

        #endregion

        #region Publiic Methods

        /**
         * @brief   Establece la ruta de la carpeta de salida
         * 
         * @param    folder   Nombre de la carpeta de salida
         * 
         */
        static public void setOutputFolder(string folder)
        {
            outputFolder = folder;
        }

        /**
         * @brief   Obtiene la ruta de acceso del documento original
         * 
         */
        public string fileIn
        {
            get
            {
                return pathIn;
            }
        }

        public string name
        {
            get
            {
                return nameIn;
            }
        }
  
        /**
         * @brief   Obtiene la ruta de acceso del documento firmado 
         * 
         */
        private void setupPathOut()
        {
            // The expression may hold a backslash, so the result can name a subfolder of
            // outputFolder; openSignedFile creates it before opening.
            this.pathOut = FileDataIO.outputFolder + System.IO.Path.DirectorySeparatorChar + calculateExpression(this.nameIn);
            // PKCS7 and TST outputs get a detached-file suffix after the computed extension; PDF
            // keeps the name as calculated.
            if (type == SignType.PKCS7) this.pathOut += ".p7b";
            else if (type == SignType.TST) this.pathOut += ".tsr"; 
        }

        private void setupPathCopy()
        {
            // Uses the same expression as the signed output with no suffix, so for PDF the copy
            // and the signed file resolve to the same path: openCopyFile opens none for a PDF.
            this.pathCopy = FileDataIO.outputFolder + Path.DirectorySeparatorChar + calculateExpression(this.nameIn);
        }

        /// <summary>
        /// The output already on disk, signed file first, then the copy when copy is set; null if
        /// none. The paths are those openSignedFile and openCopyFile open.
        /// </summary>
        public string existingOutput(bool copy)
        {
            setupPathOut();
            if (File.Exists(pathOut)) return pathOut;
            if (copy) setupPathCopy();
            return copy && File.Exists(pathCopy) ? pathCopy : null;
        }

        /**
         * @brief   Obtiene el stream de entrada
         * 
         */
        public FileStream openSourceFile()
        {
            this.Source = new FileDataIO.SignStreamIn(this.pathIn);
            return this.Source;
        }

        private void createOutputFolder()
        {
            CryptoUtils.createRecursiveFolder(outputFolder);
        }

        private void createOutputFolder(string path)
        {
            try
            {
                // Creates the parent of the target file, which covers subfolders made by the
                // expression; any failure is ignored and surfaces later when the stream is opened.
                CryptoUtils.createRecursiveFolder(Directory.GetParent(path).ToString());
            }
            catch (Exception)
            {
                // carpeta ya existe
            }
        }

        /**
         * @brief   Obtiene el stream de salida
         * 
         */
        public FileStream openSignedFile()
        {
            // The path is recomputed on each call, so it reflects the expression and field values
            // current at that moment.
            setupPathOut();
            createOutputFolder(pathOut);
            this.Sign = new FileDataIO.SignStreamOut(this.pathOut);
            return this.Sign;
        }

        /**
         * @brief   Obtiene el stream para la copia del documento
         * 
         */
        public FileStream openCopyFile()
        {
            // A signed PDF is its own document: its copy would take the signed file's path.
            if (type == SignType.PDF)
                return null;
            setupPathCopy();
            createOutputFolder(pathCopy);
            this.Copy = new FileDataIO.SignStreamOut(this.pathCopy);
            return this.Copy;
        }
    
        /**
        * @brief   Establece el valor del fichero a firmar
        * 
        * @param    path   Ruta completa del fichero
        * 
        */
        public void setFileIn(string path)
        {
            this.pathIn = path;
            // Directory.GetParent and FileInfo throw on an empty or invalid path, so a bad path
            // fails here before any stream is opened.
            this.inputFolder = Directory.GetParent(path).ToString();
            FileInfo fi = new FileInfo(path);
            this.nameIn = fi.Name;
        }

        /**
        * @brief   Constructor por defecto
        */
        public FileDataIO(string pathFileIn)
        {
            this.setFileIn(pathFileIn);
        }

        /**
        * @brief   Constructor para previsualizar el resultado
        */
        public FileDataIO()
        {
        }

        public SignType type = SignType.PKCS7;
        #endregion

        #region Fields

        private SignStreamIn Source;
        private SignStreamOut Sign;
        private SignStreamOut Copy;

        #endregion

        /**
         * @brief   custom de stream para manejo de antiguas clases File
         */
        public class SignStream : FileStream
        {
            private bool closed = false; 
            public bool isClosed() { return this.closed; }
            /// <summary>
            /// The flag lets closeAllFiles and copySource tell a closed stream apart from an open
            /// one, which FileStream does not expose directly.
            /// </summary>
            public override void Close()
            {
                // Marked first: a Close whose flush throws still releases the file, and the
                // other streams are closed after it.
                this.closed = true;
                base.Close();
            }
            public SignStream(string fileName, System.IO.FileMode mode)
                : base(fileName, mode) { }
            public SignStream(string fileName, System.IO.FileMode mode, System.IO.FileAccess access)
                : base(fileName, mode, access) { }
        }

        /// <summary>
        /// Closes only the streams that were opened and are still open; an exception is logged and
        /// the remaining streams in the list are skipped.
        /// </summary>
        public void closeAllFiles()
        {
            try
            {
                
                if ((this.Source != null) && (!this.Source.isClosed()))
                {
                    this.Source.Close();
                }
                if ((this.Sign != null) && (!this.Sign.isClosed()))
                {
                    this.Sign.Close(); 
                }
                if ((this.Copy != null) && (!this.Copy.isClosed()))
                {
                    this.Copy.Close();
                }
            }
            catch (Exception e)
            {
                PluginConnect.Log(e.Message);
            }
        }

        public void abortFiles()
        {
            this.closeAllFiles();

            // Deletes any output whose path was computed, whether or not its file was created;
            // File.Delete ignores a missing file.
            if (pathCopy != null)
            {
                File.Delete(pathCopy);
            }
            if (pathOut != null)
            {
                File.Delete(pathOut);
            }
        }

        /// <summary>
        /// Does nothing unless openCopyFile was called first. Source must have been opened at least
        /// once, otherwise the isClosed call fails on null.
        /// </summary>
        public void copySource()
        {
            if (this.Copy == null)
            {
                return;
            }
            // Reopens a closed source, or rewinds an open one, because signing may already have
            // read it to the end.
            if (this.Source.isClosed())
            {
                this.openSourceFile();
            }
            else
            {
                this.Source.Seek(0, SeekOrigin.Begin);
            }

            byte[] buffer = new byte[FileDataIO.BUFFER_SIZE];
            int bytesLeidos;
            // Read returns 0 only at end of file, so the loop copies the whole source even when a
            // read returns fewer bytes than requested.
            do
            {
                bytesLeidos = this.Source.Read(buffer, 0, FileDataIO.BUFFER_SIZE);
                if (bytesLeidos > 0)
                {
                    this.Copy.Write(buffer, 0, bytesLeidos);
                }
            } while (bytesLeidos > 0);
            // Flushed here, where the caller sees a copy that can't be written, not in closeAllFiles.
            this.Copy.Flush();
        }
    }
}
