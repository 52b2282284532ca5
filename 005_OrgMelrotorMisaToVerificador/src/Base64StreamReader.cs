using System.IO;
using System.Security.Cryptography;

namespace Org.Melrotor.MisaTo.Verificador
{
    /// <summary>
    /// Reads Base64 text from the given stream and gives the decoded bytes; white space is
    /// skipped, any other character outside Base64 throws FormatException.
    /// </summary>
    public class Base64StreamReader : CryptoStream
    {
        public Base64StreamReader(Stream s)
            : base(s, new FromBase64Transform(FromBase64TransformMode.IgnoreWhiteSpaces), CryptoStreamMode.Read)
        {
        }
    }
}
