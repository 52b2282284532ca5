using System;
using Microsoft.Win32;
// Shared with 002 (linked without ACTUALIZADOR defined).
#if ACTUALIZADOR
namespace Actualizador
#else
namespace Org.Melrotor.MisaTo.NortaRio
#endif
{
    public class Registry
    {

        public static RegistryKey getRegistryPath(string path)
        {
            RegistryKey rk=null;
            string rootkey = getFirstPart(path).ToUpperInvariant();

            if (rootkey == null || rootkey == "") { throw new ArgumentException(); }

            switch(rootkey){
                case "HKLM": rk = Microsoft.Win32.Registry.LocalMachine;
                    break;
                case "HKCR": rk = Microsoft.Win32.Registry.ClassesRoot;
                    break;
                case "HKCU": rk = Microsoft.Win32.Registry.CurrentUser;
                    break;
                case "HKCC":rk = Microsoft.Win32.Registry.CurrentConfig;
                    break;
                case "HKU": rk = Microsoft.Win32.Registry.Users;
                    break;
                case "HKDD": rk = Microsoft.Win32.Registry.DynData;
                    break;
            }
            
            if (rk == null) { return null; }
            return recursiveRegistry(getNextPart(path),rk);
        }

        private static RegistryKey recursiveRegistry(string path, RegistryKey r)
        {
            RegistryKey rko;
            string firstPart = getFirstPart(path);

            rko = r.OpenSubKey(firstPart);
            if(rko == null){ return null;}
            string nextPart = getNextPart(path);
            if(nextPart != null && nextPart != ""){
                RegistryKey parent = rko;
                rko = recursiveRegistry(nextPart, rko);
                parent.Close();
            }

            return rko;
        }

        private static string getFirstPart(string path)
        {
            int slashPosition = path.IndexOf('\\');
            if (slashPosition == -1) { return path; }

            return path.Substring(0, slashPosition);
        }
        private static string getNextPart(string path)
        {
            int slashPosition = path.IndexOf('\\');
            if (slashPosition == -1 || (slashPosition+1)>=path.Length) { return ""; }

            return path.Substring(slashPosition + 1);
        }
    }
}
