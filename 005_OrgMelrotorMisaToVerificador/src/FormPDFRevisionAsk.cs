/*
 * Builds a fixed-size dialog with a prompt and three buttons. Each button closes the dialog
 * through its DialogResult and, when clicked, also writes its choice into the public field
 * revision, which the caller reads once ShowDialog returns.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Org.Melrotor.MisaTo.Verificador
{
    /// <summary>
    /// Asked when a PDF signature does not cover the whole file: open the revision the signer
    /// signed, or the whole current document.
    /// </summary>
    public class FormPDFRevisionAsk : Form
    {
        public enum RevisionChoose { REVISION, DOCUMENT }
        /// <summary>
        /// Cancel also stores REVISION, so only the DialogResult tells a cancel apart from choosing
        /// the signed revision.
        /// </summary>
        public RevisionChoose revision = RevisionChoose.REVISION;

        public FormPDFRevisionAsk()
        {
            Label texto = new Label();
            texto.Text = Lang.getString("The signature does not cover the whole document. Which version do you want to open?");
            texto.SetBounds(12, 12, 376, 48);
            Button rev = boton(Lang.getString("Signed revision"), 12, DialogResult.OK, RevisionChoose.REVISION);
            Button doc = boton(Lang.getString("Current document"), 140, DialogResult.OK, RevisionChoose.DOCUMENT);
            Button cancel = boton(Lang.getString("Cancel"), 268, DialogResult.Cancel, RevisionChoose.REVISION);
            Controls.AddRange(new Control[] { texto, rev, doc, cancel });
            // Escape clicks this button, so its handler runs and the result is Cancel.
            CancelButton = cancel;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = MinimizeBox = false;
            ClientSize = new Size(400, 110);
            Text = "PDF";
        }

        private Button boton(string text, int x, DialogResult r, RevisionChoose choose)
        {
            Button b = new Button();
            b.Text = text;
            // All buttons sit on one row at y 70 and are 120 wide. With x at 12, 140 and 268 there
            // is an 8-pixel gap between them, and the last one ends at 388 inside the 400-wide
            // client area.
            b.SetBounds(x, 70, 120, 28);
            b.DialogResult = r;
            // The handler runs within the same click, so revision is set before ShowDialog
            // returns.
            b.Click += delegate { revision = choose; };
            return b;
        }
    }
}
