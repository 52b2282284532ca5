/*
 * A Panel that paints only during WM_PAINT and into an off-screen buffer, so it redraws without
 * flicker.
 */
using System.Windows.Forms;

namespace Org.Melrotor.MisaTo.ACenter {
    internal class PanelNoflick: Panel {

        public PanelNoflick() {
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
        }

    }
}
