using System.Windows.Forms;

namespace Org.Melrotor.MisaTo.ACenter
{
    /// <summary>
    /// Etiqueta con doble búfer para evitar el parpadeo al repintarse.
    /// </summary>
    internal class NonflickLabel : Label
    {

        public NonflickLabel()
        {
            // Painting everything in WM_PAINT into an off-screen buffer avoids flicker from a
            // separate background erase.
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
        }
    }
}
