using System;
using System.Windows.Forms;

namespace Org.Melrotor.MisaTo.Verificador
{
    /// <summary>
    /// Runs a function once, from the message loop, shortly after the current event handler
    /// has returned.
    /// </summary>
    internal class launcher
    {
        private Timer timer = new Timer();
        private launchFunc func;

        public launcher(launchFunc f)
        {
            func = f;
            timer.Interval = 10;
            timer.Tick += tick;
            timer.Start();
        }

        private void tick(object sender, EventArgs e)
        {
            timer.Stop();
            timer.Dispose();
            try
            {
                func();
            }
            catch (Exception ex)
            {
                LogReg.Log(ex);
            }
        }
    }
}
