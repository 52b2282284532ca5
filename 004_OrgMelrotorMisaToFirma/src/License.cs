/*
 * A fixed-size dialog that shows the license text in a read-only rich text box and closes when its
 * button is clicked.
 */
using System;
using System.Text;

namespace Org.Melrotor.MisaTo.Firma
{
    public partial class License : System.Windows.Forms.Form
    {
        public License()
        {
            InitializeComponent();
            byte[] binaryRtf = Properties.Resources.Licencia_MisaTo;
            var asciiEncoding = new System.Text.ASCIIEncoding();
            // The resource bytes are decoded as ASCII into the RTF markup that the box parses.
            licenseBox.Rtf = asciiEncoding.GetString(binaryRtf);
        }

        void button1_Click(object sender, EventArgs e)
        {
            Close();
        }
    }
}
