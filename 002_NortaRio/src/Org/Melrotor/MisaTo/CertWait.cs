using System;
using System.Drawing;
using System.Windows.Forms;

namespace Org.Melrotor.MisaTo
{
    /// <summary>
    /// A small window with a text and an image, shown while a long check runs; the caller closes
    /// it. WaitForEnable and WaitForDisable hold the caller's timing values.
    /// </summary>
    public class CertWait : Form
    {
        public int WaitForEnable;
        public int WaitForDisable;

        public CertWait(string text, Image img)
        {
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            ControlBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(360, 90);
            Controls.Add(new PictureBox { Image = img, SizeMode = PictureBoxSizeMode.Zoom, Bounds = new Rectangle(10, 10, 70, 70) });
            Controls.Add(new Label { Text = text, Bounds = new Rectangle(90, 10, 260, 70), TextAlign = ContentAlignment.MiddleLeft });
        }
    }
}
