using System;
using System.IO;
using Org.Melrotor.MisaTo.NortaRio;
using System.Text.RegularExpressions;
using System.Text;
using Org.Melrotor.MisaTo.Verificador;

namespace Org.Melrotor.MisaTo.Verificador
{
  public class FileDataIO
  {
    private const int BUFFER_SIZE = 80960;


    private string pathIn;         // Nombre completo incluido path+nombre fichero
    private string nameIn;         // Nombre fichero incluida extensión
    private string pathOut;        // Path que se asigna en el momento de grabar la firma
    private string pathCopy;       // Path que se asigna al fichero de copia
    // Se guarda con la expresión actual

    public string inputFolder;     // Folder de entrada
    public static bool useOutputFolder = true; // Almacenar el fichero en outputFolder
    public static bool copyOriginalFile = true;  // Quiere realizar copia de los ficheros originales

    // Asignación de nombre en la grabación y en la copia.
    // Se construye a partir de las siguientes valores
    // %n  Nombre de fichero, sin extensión. (El que tenía en la entrada)
    // %x  Extensión de fichero "sola".
    // %D  Fecha de la transacción
    // %H  Hora de la transacción
    // %I  Identificador de la transacción
    // %d  Fecha de la firma. No podemos pasar el proceso de una transacción.
    // %h  Hora de la firma
    // %i  Identificador de la firma
    // %S  Título del subject del certificado.
    // %N  Nombre del subject del certificado. Para personas físicas será el nombre completo cum apellidos
    private static string _expression = getExpression(modeExpression);

    // CalculateExpression
    static private string dateTrans;
    static private string timeTrans;
    static private string timeTransAlt;
    static private string dateSign;
    static private string timeSign;
    static private string idSign;
    static private string idTrans;

    static public string SubjectSign = "";
    static public string NameSign = "";

    /// <summary>
    /// Default output goes to an MisaTo folder under the user's Documents folder.
    /// </summary>
    public static string outputFolder = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + Path.DirectorySeparatorChar.ToString() + "MisaTo";

    private SignStreamIn Source;
    private SignStreamOut Sign;
    private SignStreamOut Copy;


    // Dentro del fichero tenemos un método que permite enumerar
    // por los distintos tipos de firma que puede suministrar nuestra API y al uso
    // comprensible para las personas.
    // Para diferenciar nuestro ámbito de API LIBRE y alguna otra variante no estandar
    // escogemos la siguiente notación MisaTo a la hora de asignar nombres.

    #region stream
    public class SignStream : FileStream
    {
      private bool closed = false;

      public bool isClosed() { return closed; }

      /// <summary>
      /// Stream.Dispose calls Close, so the flag is also set when a using block ends. closeAllFiles
      /// and copySource rely on it.
      /// </summary>
      override public void Close()
      {
        base.Close();
        closed = true;
      }

      public SignStream(string fileName, FileMode mode) : base(fileName, mode)
      {

      }

      public SignStream(string fileName, FileMode mode, FileAccess access) : base(fileName, mode, access)
      {
      }
    }


    public class SignStreamIn : SignStream
    {
      public SignStreamIn(string file) : base(file, FileMode.Open, FileAccess.Read)
      {

      }
    }

    public class SignStreamOut : SignStream
  {
      /// <summary>
      /// FileMode.Create overwrites an existing file of the same name.
      /// </summary>
      public SignStreamOut(string pathout) : base(pathout, FileMode.Create)
      {
      }
    }
    #endregion

    public enum SignType { PDF, PKCS7, TST};
    public enum modeExpressionValues { DEFAULT, SIMPLE, AUTHEN, CUSTODY, CUSTOM };
    static public string getSignType(SignType st)
    {
      switch (st)
      {
        case SignType.PDF:
         return "PDF";
        case SignType.PKCS7:
         return "PKCS7";
        // Any value other than PDF and PKCS7 maps to "TST".
        default:
         return "TST";
      }
    }


    public SignType type = SignType.PKCS7;
  

    public struct expressionResult
    {
      public enum expResultValue { OK, BAD };
      public expResultValue value;
      public string info;
    }
    
    public expressionResult validateExpression(string expression)
    {
      expressionResult res = new expressionResult();
      res.value = expressionResult.expResultValue.BAD;
      string invalidChars = "/:*?\"<>|";
      for (int i = 0; i < invalidChars.Length; i++)
      {
        char c = invalidChars[i];
        if (expression.Contains(c.ToString()))
        {
          res.info = "La expresión no puede contener el carecter " + c.ToString();
          return res;
        }
      }
      // A single backslash stays allowed because it separates subfolders in the expression. The
      // listed characters are ones Windows refuses in file names.
      if (expression.Contains("\\\\"))
      {
        res.info = "La expresión no puede contener dos caracteres \\ seguidos";
        return res;
      }

      res.value = expressionResult.expResultValue.OK;
      return res;
    }
    

    static public string getExpression(modeExpressionValues mode)
    {
      switch (mode)
      {
        case modeExpressionValues.SIMPLE:
          return "%n%x";
        case modeExpressionValues.DEFAULT:
          return "%n_" + Lang.getString("signed") + "%x";
        case modeExpressionValues.AUTHEN:
          return "%n_" + Lang.getString("signed_by") + "_%N%x";
        case modeExpressionValues.CUSTODY:
          // The backslash puts each transaction's files into a subfolder named from its date, time
          // and id.
          return @"%D_%H_%I\%n_" + Lang.getString("signed_by") + "_%N%x";
        case modeExpressionValues.CUSTOM:
        default:
          return Verificador.Properties.Settings.Default.expression;
      }
    }
    
    static public string expression
    {
      get { return _expression; }
      set
      {
        // Switching to CUSTOM first leaves _expression untouched, since the mode setter only
        // recomputes it for the fixed modes.
        modeExpression = modeExpressionValues.CUSTOM;
        _expression = value;
        Verificador.Properties.Settings.Default.expression = _expression;
      }
    }

    static public modeExpressionValues modeExpression
    {
      get { return (modeExpressionValues)Verificador.Properties.Settings.Default.modeExpression; }
      set {
        // For CUSTOM the current _expression is kept, not reloaded from the settings.
        if (value != modeExpressionValues.CUSTOM)
        {
          _expression = getExpression(value);
        }
        Verificador.Properties.Settings.Default.modeExpression = (int)value;
      }
    }

    static public string id
    {
      get { return idTrans; }
    }

    static public string datetime
    { 
      get { return dateTrans+" "+timeTransAlt; }
    }

    static private string RandomString(int size, bool lowerCase)
    {
      StringBuilder builder = new StringBuilder();
      Random random = new Random();
      char ch;
      for (int i = 0; i < size; i++)
      {
        // NextDouble is below 1, so the value is 65 to 90, the letters A to Z.
        ch = Convert.ToChar(Convert.ToInt32(Math.Floor(26 * random.NextDouble() + 65)));
        builder.Append(ch);
      }
      if (lowerCase)
        return builder.ToString().ToLower();
      return builder.ToString();
    }

    // Este método se invoca únicamente en la inicialización de una transacción
    static public void initializeTrans()
    {
      DateTime now = DateTime.Now;
      idTrans = RandomString(12, true);
      // Zero-padded yyyy-MM-dd, so names sort by date.
      dateTrans = now.Year.ToString("0000") + "-" + now.Month.ToString("00") + "-" + now.Day.ToString("00");
      // Uses letters instead of colons because ':' cannot appear in a file name, so 09:05:03
      // becomes "h09m05s03". timeTransAlt keeps the colon form and is used only by datetime.
      timeTrans = "h" + now.Hour.ToString("00") + "m" + now.Minute.ToString("00") + "s" + now.Second.ToString("00");
      timeTransAlt = now.Hour.ToString("00") + ":" + now.Minute.ToString("00") + ":" + now.Second.ToString("00");
    }

    // Este método se invoca únicamente cuando se inicia una firma.
    // Se ha de reinicializar este dato para cada firma, aunque estas se puedan firmar
    // seguido dentro del mismo lector.
    static public void initializeSign()
    {
      DateTime now = DateTime.Now;
      idSign = RandomString(8, true);
      dateSign = now.Year.ToString("0000") + "-" + now.Month.ToString("00") + "-" + now.Day.ToString("00");
      timeSign = "h" + now.Hour.ToString("00") + "m" + now.Minute.ToString("00") + "s" + now.Second.ToString("00");
    }

    /// <summary>
    /// Replaces each %-code in the current expression with its value. Text between codes, and
    /// unknown codes such as %z, are copied as they are. Example: "%n_signed%x" with "a.b.pdf"
    /// gives "a.b_signed.pdf".
    /// </summary>
    private string calculateExpression(string nameIn)
    {
      Regex expReg = new Regex(@"[%]([nxDHdhiISN])", RegexOptions.CultureInvariant);
      string exp = expression;
      // Only the last dot splits name from extension. A name without a dot goes wholly into %n
      // with an empty %x, and ".cfg" gives an empty %n.
      Regex argsReg = new Regex(@"^(.*)(\.[^.]+)$", RegexOptions.CultureInvariant);
      string nameExp, extExp;
      System.Text.RegularExpressions.Match argsRegRes = argsReg.Match(nameIn);
      if (argsRegRes.Success && argsRegRes.Groups.Count >= 3)
      {
        nameExp = argsRegRes.Groups[1].Captures[0].Value;
        extExp = argsRegRes.Groups[2].Captures[0].Value;
      } else {
        nameExp = nameIn;
        extExp = "";
      }
      MatchCollection replReg = expReg.Matches(exp);
      int l = 0;
      int matIndex = 0;
      System.Text.StringBuilder str = new System.Text.StringBuilder();
      string orig = "";
      // An empty expression yields an empty name. l only grows, so the loop ends after the last
      // code or after the trailing literal text.
      do
      {
        if (matIndex < replReg.Count)
        {
          if (replReg[matIndex].Index > l)
          {
            str.Append(exp.Substring(l, replReg[matIndex].Index - l));
          }
          orig = replReg[matIndex].Groups[0].Captures[0].Value;
          switch (orig)
          {
            case "%n":
              str.Append(nameExp);
              break;
            case "%x":
              str.Append(extExp);
              break;
            // Before initializeTrans or initializeSign has run these fields are null, and Append
            // adds nothing for them.
            case "%D":
              str.Append(dateTrans);
              break;
            case "%d":
              str.Append(dateSign);
              break;
            case "%H":
              str.Append(timeTrans);
              break;
            case "%h":
              str.Append(timeSign);
              break;
            case "%i":
              str.Append(idSign);
              break;
            case "%I":
              str.Append(idTrans);
              break;
            case "%S":
              str.Append(SubjectSign);
              break;
            case "%N":
              str.Append(NameSign);
              break;
          }
          // Skips past the two-character code so the next literal run starts right after it.
          l = replReg[matIndex].Index + orig.Length;
          matIndex++;
        }
        else if (l < exp.Length)
        {
          str.Append(exp.Substring(l, exp.Length - l));
          break;
        }
      } while (l < exp.Length);
      return str.ToString();
    }

    static public void setOutputFolder(string folder)
    {
      outputFolder = folder;
    }

    public string fileIn
    {
      get { return pathIn; }
    }
    public string nameComplete
    {
      get { return pathIn; }
    }

    public string name
    {
      get { return nameIn; }
    }

    private void setupPathOut()
    {
      StringBuilder builder = new StringBuilder();
      builder.Append(outputFolder);
      builder.Append(Path.DirectorySeparatorChar);
      builder.Append(calculateExpression(nameIn));
      pathOut = builder.ToString();
      // PDF output keeps the extension the expression produces. PKCS7 and TST get their own suffix
      // after it, e.g. "a_signed.pdf.p7b".
      if (type == SignType.PKCS7)
        pathOut += ".p7b";
      else if (type == SignType.TST)
        pathOut += ".tsr";
    }

    

    private void setupPathCopy()
    {
      StringBuilder builder = new StringBuilder();
      builder.Append(outputFolder);
      builder.Append(Path.DirectorySeparatorChar);
      builder.Append(calculateExpression(nameIn));
      pathCopy = builder.ToString() ;
    }

    public FileStream openSourceFile()
    {
      Source = new SignStreamIn(pathIn);
      return Source;
    }

    private void createOutputFolder()
    {
      CryptoUtils.createRecursiveFolder(outputFolder);
    }

    private void createOutputFolder(string path)
    {
      // Uses the parent of the full path, so subfolders written into the expression with a
      // backslash, as in CUSTODY, are created too.
      path = Directory.GetParent(path).ToString();
      CryptoUtils.createRecursiveFolder(path);
    }

    public FileStream openSignedFile()
    {
      setupPathOut();
      createOutputFolder(pathOut);
      Sign = new SignStreamOut(pathOut);
      return Sign;
    }

    public FileStream openCopyFile()
    {
      // A signed PDF is its own document: its copy would take the signed file's path.
      if (type == SignType.PDF)
        return null;
      setupPathCopy();
      createOutputFolder(pathCopy);
      Copy = new SignStreamOut(pathCopy);
      return Copy;
    }

    public void setFileIn(string path)
    {
      pathIn = path;
      inputFolder = Directory.GetParent(path).ToString();
      FileInfo source = new FileInfo(path);
      // nameIn keeps the extension, which calculateExpression later splits off.
      nameIn = source.Name;
    }

    public FileDataIO(string pathFileIn)
    {
      setFileIn(pathFileIn);
    }

    public FileDataIO()  {
    }

    public void closeAllFiles()
    {
      try
      {
        if (Source != null && !Source.isClosed())
        {
          Source.Close();
        }
        if (Sign != null && !Sign.isClosed())
        {
          Sign.Close();
        }
        if (Copy != null && !Copy.isClosed())
        {
          Copy.Close();
        }
      }
      catch (Exception ex)
      {
        // Close errors are only logged, so abortFiles still goes on to delete the files.
        LogReg.Log(ex.Message);
      }
    }
    public void abortFiles()
    {
      // Streams are closed before deleting because an open FileStream keeps the file locked.
      // File.Delete does nothing for a path that does not exist.
      closeAllFiles();
      if (pathCopy != null)
      {
        File.Delete(pathCopy);
      }
      if (pathOut != null)
      {
        File.Delete(pathOut);
      }
    }


    public void copySource()
    {
      // Without an opened copy stream there is nothing to write.
      if (Copy == null)
      {
        return;
      }
      // Reopening or rewinding makes the copy start at byte 0, whatever was read from Source
      // before.
      if (Source.isClosed())
      {
        openSourceFile();
      }
      else
      { 
        Source.Seek(0L, SeekOrigin.Begin); 
      }

      byte[] buffer = new byte[BUFFER_SIZE];
      int l;
      do
      {
        l = Source.Read(buffer, 0, BUFFER_SIZE);
        if (l > 0)
        {
          Copy.Write(buffer, 0, l);
        }
      } while (l > 0);
    }
  }
}
