/*
 * Shows the license as RTF in a read-only box, localizes the form through Lang, and closes when
 * its one button is pressed.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Org.Melrotor.MisaTo.Verificador
{
  /// <summary>
  /// Summary description for License.
  /// </summary>
  public class License : System.Windows.Forms.Form
  {
		private System.Windows.Forms.Button button1;
		private System.Windows.Forms.RichTextBox licenseBox;
        /// <summary>
        /// Required designer variable.
        /// </summary>
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Org.Melrotor.MisaTo.Verificador.License));
            this.button1 = new System.Windows.Forms.Button();
            this.licenseBox = new System.Windows.Forms.RichTextBox();
            this.SuspendLayout();
            // 
            // button1
            // 
            this.button1.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.button1.Location = new System.Drawing.Point(170, 168);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(96, 32);
            this.button1.TabIndex = 0;
            this.button1.Text = "Accept";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // licenseBox
            // 
            this.licenseBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.licenseBox.Cursor = System.Windows.Forms.Cursors.Arrow;
            this.licenseBox.Location = new System.Drawing.Point(12, 12);
            this.licenseBox.Name = "licenseBox";
            this.licenseBox.ReadOnly = true;
            this.licenseBox.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.Vertical;
            this.licenseBox.Size = new System.Drawing.Size(420, 150);
            this.licenseBox.TabIndex = 1;
            this.licenseBox.Text = "";
            // 
            // License
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(442, 217);
            this.Controls.Add(this.licenseBox);
            this.Controls.Add(this.button1);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "License";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Terms of Use";
            this.ResumeLayout(false);

		}
		#endregion
		public License()
		{
      InitializeComponent();

      // The resource bytes are decoded as ASCII before going to Rtf, so the resource must be plain
      // RTF text; any byte above 127 would turn into '?'.
      byte[] license = Verificador.Properties.Resources.Licencia_MisaTo;
      System.Text.ASCIIEncoding enc = new System.Text.ASCIIEncoding();
      this.licenseBox.Rtf = enc.GetString(license);
			// Runs after InitializeComponent, so the button and box already exist when the form is
			// localized.
			Lang.changeFormLang(this);
		}
		private void button1_Click(object sender, System.EventArgs e)
		{
			// Accept only closes the form.
			Close();
		}
  }
}
