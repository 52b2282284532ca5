/*
 * Fills the window with a read-only, white rich-text box. Callers add title and value pairs with
 * addLine before showing it.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Org.Melrotor.MisaTo.Verificador
{
    /// <summary>The detailed report of one signer, as text, in a modal window.</summary>
    public class InformeWindow : Form
    {
        internal RichTextBox texto = new RichTextBox();

        public InformeWindow()
        {
            texto.Dock = DockStyle.Fill;
            texto.ReadOnly = true;
            texto.BackColor = Color.White;
            Controls.Add(texto);
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(640, 520);
            Text = Lang.getString("Verification report");
        }

        internal void addLine(string titulo, string valor)
        {
            // SelectionFont set before AppendText gives the appended title bold type. Resetting it
            // to the box's own font keeps the indented value plain.
            texto.SelectionFont = new Font(texto.Font, FontStyle.Bold);
            texto.AppendText(titulo + "\n");
            texto.SelectionFont = texto.Font;
            texto.AppendText("    " + valor + "\n");
        }
    }
}
