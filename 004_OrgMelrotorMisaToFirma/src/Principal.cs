/*
 * Holds objects shared across the application in static fields, and ends the application through
 * Application.Exit.
 */
using System.Windows.Forms;
using Org.Melrotor.MisaTo.NortaRio;
using System.Resources;


namespace Org.Melrotor.MisaTo.Firma
{
    static class Principal
    {
        public static Utils helper = new Utils();
        public static ManageCert manageCert = null;
        public static ResourceManager resmgr = null;
        public static void Close() 
        {
            Application.Exit();
        }

    }
}
