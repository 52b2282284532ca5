namespace Org.Melrotor.MisaTo.Verificador
{
    using System;
    using System.IO;
    using System.Security.Cryptography.X509Certificates;
    using System.Text;
    using Org.Melrotor.MisaTo.API_verificacion.CAdES;
    using Org.Melrotor.MisaTo.API_verificacion.Interfaces;
    using Org.Melrotor.MisaTo.API_verificacion.XAdES;

    /// <summary>
    /// Static helpers shared by the verification screen: stream closing, empty checks, size
    /// conversion, hex output and timestamp lookup.
    /// </summary>
    public class Utilities
    {
        /// <summary>
        /// Intenta cerrar un fichero.
        /// </summary>
        /// <param name="f"></param>
        public static void tryClose(Stream f)
        {
            // A null stream is accepted so callers can pass a stream that was never opened.
            if (f == null)
            {
                return;
            }
            // Any exception from Close is swallowed, so this never throws.
            try
            {
                f.Close();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Comprueba si un String está vacio.
        /// </summary>
        /// <param name="cad">cadena a comprobar</param>
        /// <returns> verdadero si cad es nulo o está vacio, falso en otro caso</returns>
        public static Boolean isEmpty(String cad)
        {
            if (cad == null)
            {
                return true;
            }
            // Only null and the zero-length string count as empty; whitespace returns false.
            if (cad.Equals(""))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Convierte el valor en bytes proporcionado en otra medida pasada por parametro.
        /// </summary>
        /// <param name="bytes"> valor en bytes</param>
        /// <param name="tipo">medida que queremos</param>
        /// <returns></returns>
        public static float getSize(long bytes, typeSyze tipo)
        {
            // KB, MB and GB divide as float, so 1536 bytes gives 1.5 KB. An unknown value falls
            // through to plain bytes.
            switch (tipo)
            {
                case typeSyze.BYTES:
                    return bytes;
                case typeSyze.BITS:
                    // This multiplication is done in long, so it overflows for values above
                    // long.MaxValue / 8.
                    return bytes * 8;
                case typeSyze.KB:
                    return (bytes / 1024f);
                case typeSyze.MB:
                    return (bytes / 1048576f);
                case typeSyze.GB:
                    return (bytes / 1073741824f);
            }
            return bytes;
        }

        /// <summary>
        /// El tipo de tamaño
        /// </summary>
        public enum typeSyze
        {
            BYTES, BITS, KB, MB, GB
        }

        /// <summary>
        /// Converte un array de byte en texto hexadecimal.
        /// </summary>
        /// <param name="bytes">Array de bytes</param>
        /// <returns>Cadena hexadecimal</returns>
        public static string ToHex(byte[] bytes)
        {
            // Each byte yields two uppercase characters, so {0x0A, 0xFF} gives "0AFF"; the initial
            // capacity is only half the final length. A null array throws.
            var sb = new StringBuilder(bytes.Length);
            for (int i = 0; i < bytes.Length; i++)
            {
                sb.Append(bytes[i].ToString("X2"));
            }
            return sb.ToString();
        }
        /// <summary>
        /// Returns the first timestamp child of a CMS signer, or the timestamp of a XAdES signer;
        /// null for null, for other signer types or when none is found.
        /// </summary>
        internal static Cms getSelloTiempo(ICmsSigner signer) {
            if (signer == null)
            {
                return null;
            }

            if (signer is CmsSigner)
            {
                CmsSigner cmsSigner = (CmsSigner)signer;
                foreach (Cms cms in cmsSigner.cmsChilds)
                {
                    if (cms.isTs)
                    {
                        return cms;
                    }
                }
            }
            else if (signer is XAdESSigner) {
                XAdESSigner xadesSigner = (XAdESSigner)signer;
                return xadesSigner.ts;
            }
            return null;
        }

    }
}
