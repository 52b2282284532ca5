/*
 * A fixed-size dialog with a label for the file name, a masked text box for the password and an OK
 * button that closes it with DialogResult.OK. The caller sets the name with setFileName, shows the
 * dialog and then reads password.
 */
using System.Windows.Forms;

namespace Org.Melrotor.MisaTo.Firma
{
    /// <summary>
    /// Asks for the password of a protected PDF (PDFManager.ask4pass).
    /// </summary>
    class FormPassword : Form
    {
        private TextBox box = new TextBox();
        private Label label = new Label();

        public string password { get { return box.Text; } set { box.Text = value; } }

        public void setFileName(string name)
        {
            label.Text = name;
        }

        public FormPassword()
        {
            Text = Principal.resmgr.GetString("protectedPDF");
            FormBorderStyle = FormBorderStyle.FixedDialog;
            ClientSize = new System.Drawing.Size(320, 90);
            label.SetBounds(10, 8, 300, 20);
            box.SetBounds(10, 30, 300, 23);
            box.UseSystemPasswordChar = true;
            Button ok = new Button();
            ok.Text = "OK";
            ok.DialogResult = DialogResult.OK;
            ok.SetBounds(230, 58, 80, 26);
            // Enter presses OK. With no cancel button, closing the window is the only way to get a
            // result other than OK.
            AcceptButton = ok;
            Controls.AddRange(new Control[] { label, box, ok });
        }
    }
}
