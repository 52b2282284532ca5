/*
 * Sends a GET with an empty string through a connection object and reports the update answer,
 * which is NO on every path.
 */
using System;
using System.IO.IsolatedStorage;
using System.Windows.Forms;

namespace Org.Melrotor.MisaTo.Firma
{
    class UPDManager
    {
        Org.Melrotor.MisaTo.NortaRio.Connection conex = new Org.Melrotor.MisaTo.NortaRio.Connection();
        public enum Actualiz
        {
            YES = 0, NO = 1
        };
        public Actualiz checkUpdates()
        {
            conex.DoGet(String.Empty);
            return Actualiz.NO;
        }      
    }
}
