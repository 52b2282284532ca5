/*
 * Builds two certificate dialogs in code: a chain viewer and a picker. Both use newForm for the
 * window and addButtons for the button strip, and both are disposed by a using block around
 * ShowDialog. The viewer lists the chain elements and shows the details of the selected one in a
 * text box. The picker lists the certificates with each one stored in its row's Tag, and reads the
 * selected rows back only when the dialog ends with OK.
 */
using System;
using System.Drawing;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Windows.Forms;

namespace Org.Melrotor.MisaTo.NortaRio
{
    /// <summary>
    /// Managed certificate dialogs in place of X509Certificate2UI, which Mono does not implement:
    /// a viewer of the certificate's chain and a certificate picker.
    /// </summary>
    public static class X509Certificate2UIAlt
    {
        public static void DisplayCertificate(X509Certificate2 cert)
        {
            DisplayCertificate(cert, null, null, IntPtr.Zero);
        }

        /// <summary>
        /// Shows subject, issuer, validity, serial number and thumbprint of each element of the
        /// certificate's chain, built with the extra certificates.
        /// </summary>
        public static void DisplayCertificate(X509Certificate2 cert, X509Certificate2Collection extra, string title, IntPtr owner)
        {
            // Holds the certificates the list shows; the list index and this collection's index
            // refer to the same certificate.
            X509Certificate2Collection elements = new X509Certificate2Collection();
            try
            {
                // The chain uses the current user's context. Revocation is not checked and
                // AllFlags ignores every validation error, so expired or untrusted chains still
                // yield elements. The result of Build is not read.
                X509Chain chain = new X509Chain(false);
                chain.ChainPolicy.RevocationMode = X509RevocationMode.NoCheck;
                chain.ChainPolicy.VerificationFlags = X509VerificationFlags.AllFlags;
                if (extra != null) chain.ChainPolicy.ExtraStore.AddRange(extra);
                chain.Build(cert);
                foreach (X509ChainElement e in chain.ChainElements) elements.Add(e.Certificate);
            }
            catch (Exception) { }
            // If building throws or yields no elements, the viewer shows the certificate alone.
            // elements therefore always has at least one entry, which index 0 below relies on.
            if (elements.Count == 0) elements.Add(cert);

            // With no title, the subject's simple name is used.
            using (Form f = newForm(title ?? cert.GetNameInfo(X509NameType.SimpleName, false)))
            {
                ListBox list = new ListBox();
                list.Dock = DockStyle.Top;
                list.Height = 90;
                TextBox details = new TextBox();
                details.Multiline = true;
                details.ReadOnly = true;
                details.ScrollBars = ScrollBars.Both;
                details.WordWrap = false;
                details.Dock = DockStyle.Fill;
                foreach (X509Certificate2 c in elements) list.Items.Add(c.GetNameInfo(X509NameType.SimpleName, false));
                list.SelectedIndexChanged += delegate
                {
                    X509Certificate2 c = elements[list.SelectedIndex];
                    StringBuilder sb = new StringBuilder();
                    sb.AppendLine("Subject: " + c.Subject);
                    sb.AppendLine("Issuer: " + c.Issuer);
                    sb.AppendLine("Valid from: " + c.NotBefore);
                    sb.AppendLine("Valid to: " + c.NotAfter);
                    sb.AppendLine("Serial number: " + c.SerialNumber);
                    sb.AppendLine("Thumbprint: " + c.Thumbprint);
                    details.Text = sb.ToString();
                };
                // Windows Forms docks controls in reverse order of addition, so the button panel
                // (added last) takes the bottom and the list takes the top before details fills
                // the rest.
                f.Controls.Add(details);
                f.Controls.Add(list);
                addButtons(f, false);
                // Setting the index raises SelectedIndexChanged, which fills details with the
                // first element before the dialog appears.
                list.SelectedIndex = 0;
                // Control.FromHandle gives null when the handle is not a managed control,
                // IntPtr.Zero included. The dialog is then shown with no explicit owner.
                f.ShowDialog(Control.FromHandle(owner));
            }
        }

        public static X509Certificate2Collection SelectFromCollection(X509Certificate2Collection certificates, string title, string message, X509SelectionFlag selectionFlag)
        {
            return SelectFromCollection(certificates, title, message, selectionFlag, IntPtr.Zero);
        }

        /// <summary>
        /// Lists the certificates; returns those selected on OK, an empty collection on Cancel.
        /// </summary>
        public static X509Certificate2Collection SelectFromCollection(X509Certificate2Collection certificates, string title, string message, X509SelectionFlag selectionFlag, IntPtr hwndParent)
        {
            // Stays empty unless the dialog ends with OK.
            X509Certificate2Collection result = new X509Certificate2Collection();
            using (Form f = newForm(title))
            {
                ListView list = new ListView();
                list.View = View.Details;
                list.FullRowSelect = true;
                list.HideSelection = false;
                // Only MultiSelection allows several rows; any other flag allows one.
                list.MultiSelect = selectionFlag == X509SelectionFlag.MultiSelection;
                list.Dock = DockStyle.Fill;
                list.Columns.Add("Issued to", 200);
                list.Columns.Add("Issued by", 200);
                list.Columns.Add("Expiration", 100);
                foreach (X509Certificate2 c in certificates)
                {
                    ListViewItem item = new ListViewItem(new string[] { c.GetNameInfo(X509NameType.SimpleName, false),
                        c.GetNameInfo(X509NameType.SimpleName, true), c.NotAfter.ToShortDateString() });
                    item.Tag = c;
                    list.Items.Add(item);
                }
                // The first row is preselected, so pressing OK at once returns that certificate.
                if (list.Items.Count > 0) list.Items[0].Selected = true;
                // Setting DialogResult on a modal form closes it, so a double-click acts like OK
                // on the current selection.
                list.DoubleClick += delegate { f.DialogResult = DialogResult.OK; };
                Label label = new Label();
                label.Text = message;
                label.Dock = DockStyle.Top;
                label.Height = 30;
                f.Controls.Add(list);
                f.Controls.Add(label);
                addButtons(f, true);
                if (f.ShowDialog(Control.FromHandle(hwndParent)) == DialogResult.OK)
                {
                    // The Tag objects are returned as they are, so the result holds the caller's
                    // certificate instances.
                    foreach (ListViewItem item in list.SelectedItems) result.Add((X509Certificate2)item.Tag);
                }
            }
            return result;
        }

        private static Form newForm(string title)
        {
            Form f = new Form();
            f.Text = title;
            // Fixed 560×360 window, centered on its parent and kept out of the taskbar; the caller
            // disposes it.
            f.Size = new Size(560, 360);
            f.StartPosition = FormStartPosition.CenterParent;
            f.MinimizeBox = false;
            f.MaximizeBox = false;
            f.ShowInTaskbar = false;
            return f;
        }

        private static void addButtons(Form f, bool withCancel)
        {
            FlowLayoutPanel panel = new FlowLayoutPanel();
            // With right-to-left flow, the first button added sits at the right edge: Cancel, with
            // OK to its left.
            panel.FlowDirection = FlowDirection.RightToLeft;
            panel.Dock = DockStyle.Bottom;
            panel.Height = 36;
            if (withCancel)
            {
                Button cancel = new Button();
                cancel.Text = "Cancel";
                cancel.DialogResult = DialogResult.Cancel;
                panel.Controls.Add(cancel);
                f.CancelButton = cancel;
            }
            Button ok = new Button();
            ok.Text = "OK";
            ok.DialogResult = DialogResult.OK;
            panel.Controls.Add(ok);
            f.AcceptButton = ok;
            // In the viewer OK is also the cancel button, so Escape closes the dialog as OK.
            if (!withCancel) f.CancelButton = ok;
            f.Controls.Add(panel);
        }
    }
}
