/*
 * A dialog for choosing the page size and a signature area on a page preview. It reads and writes
 * Principal.helper.pdfconf. Start loads the stored page size and any stored area into the preview.
 * Selection events copy the preview's relative rectangle into the rel_ fields and switch Accept on
 * or off. Editing a size box, or loading a PDF's first page size, resizes the preview. Accept
 * writes back only positive values before closing, and Cancel closes without writing.
 */
using System;
using System.Drawing;

using iTextSharp.text.pdf;

using Org.BouncyCastle.X509;
using Org.BouncyCastle.Cms;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Crypto;




using System.Windows.Forms;

using PDFVisor;
using Org.Melrotor.MisaTo.Firma;


namespace Org.Melrotor.MisaTo.Firma
{
	public class PdfAdvConfig : Form
	{

		private System.ComponentModel.IContainer components;
		private PdfViewControl pdfViewControl;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TextBox textBoxH;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.TextBox textBoxW;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Button InnerFromPDFButton;
		private System.Windows.Forms.Button buttonAccept;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.Label label5;

		/// <summary>
		/// Last selection reported by the preview. These stay 0 until a SelectPosition event fires,
		/// and Accept checks rel_h to decide whether to store the area.
		/// </summary>
		private Double rel_x;
		private Double rel_y;
		private Double rel_h;
		private Double rel_w;
		/// <summary>
		/// These mirror the preview's PageSize after each resize, so the boxes and Accept use what
		/// the preview actually holds.
		/// </summary>
		private Double pageW;
		private Double pageH;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing) {
				if (components != null) {
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// This method is required for Windows Forms designer support.
		/// Do not change the method contents inside the source code editor. The Forms designer might
		/// not be able to load this method if it was changed manually.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PdfAdvConfig));
			this.panel1 = new System.Windows.Forms.Panel();
			this.pdfViewControl = new PDFVisor.PdfViewControl();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.textBoxH = new System.Windows.Forms.TextBox();
			this.label3 = new System.Windows.Forms.Label();
			this.textBoxW = new System.Windows.Forms.TextBox();
			this.label4 = new System.Windows.Forms.Label();
			this.InnerFromPDFButton = new System.Windows.Forms.Button();
			this.buttonAccept = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.label5 = new System.Windows.Forms.Label();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// panel1
			// 
			this.panel1.BackColor = System.Drawing.Color.White;
			this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.panel1.Controls.Add(this.pdfViewControl);
			resources.ApplyResources(this.panel1, "panel1");
			this.panel1.Name = "panel1";
			// 
			// pdfViewControl
			// 
			this.pdfViewControl.BackColor = System.Drawing.Color.FromArgb(250, 250, 255);
			this.pdfViewControl.Cursor = System.Windows.Forms.Cursors.Cross;
			this.pdfViewControl.IntermediateBorderColor = System.Drawing.Color.Empty;
			resources.ApplyResources(this.pdfViewControl, "pdfViewControl");
			this.pdfViewControl.MinimumSelectionSize = new System.Drawing.Size(7, 3);
			this.pdfViewControl.Name = "pdfViewControl";
			this.pdfViewControl.PageSize = new System.Drawing.Size(210, 266);
			this.pdfViewControl.TabStop = false;
			this.pdfViewControl.UnselectPosition += new PDFVisor.PdfViewControl.UnselectPositionEventHandler(this.pdfViewControl_UnselectPosition);
			this.pdfViewControl.SelectPosition += new PDFVisor.PdfViewControl.SelectPositionEventHandler(this.pdfViewControl_SelectPosition);
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			// 
			// textBoxH
			// 
			this.textBoxH.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			resources.ApplyResources(this.textBoxH, "textBoxH");
			this.textBoxH.Name = "textBoxH";
			this.textBoxH.Leave += new System.EventHandler(this.textBoxH_Leave);
			// 
			// label3
			// 
			resources.ApplyResources(this.label3, "label3");
			this.label3.Name = "label3";
			// 
			// textBoxW
			// 
			this.textBoxW.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			resources.ApplyResources(this.textBoxW, "textBoxW");
			this.textBoxW.Name = "textBoxW";
			this.textBoxW.Leave += new System.EventHandler(this.textBoxW_Leave);
			// 
			// label4
			// 
			resources.ApplyResources(this.label4, "label4");
			this.label4.Name = "label4";
			// 
			// InnerFromPDFButton
			// 
			resources.ApplyResources(this.InnerFromPDFButton, "InnerFromPDFButton");
			this.InnerFromPDFButton.Name = "InnerFromPDFButton";
			this.InnerFromPDFButton.UseVisualStyleBackColor = true;
			this.InnerFromPDFButton.Click += new System.EventHandler(this.InnerFromPDFbutton_Click);
			// 
			// buttonAccept
			// 
			resources.ApplyResources(this.buttonAccept, "buttonAccept");
			this.buttonAccept.Name = "buttonAccept";
			this.buttonAccept.UseVisualStyleBackColor = true;
			this.buttonAccept.Click += new System.EventHandler(this.buttonAccept_Click);
			// 
			// buttonCancel
			// 
			resources.ApplyResources(this.buttonCancel, "buttonCancel");
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.UseVisualStyleBackColor = true;
			this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
			// 
			// label5
			// 
			resources.ApplyResources(this.label5, "label5");
			this.label5.ForeColor = System.Drawing.Color.Green;
			this.label5.Name = "label5";
			// 
			// PdfAdvConfig
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.label5);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.InnerFromPDFButton);
			this.Controls.Add(this.buttonAccept);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.textBoxW);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.textBoxH);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "PdfAdvConfig";
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		public PdfAdvConfig()
		{
			//
			// The InitializeComponent() call is required for Windows Forms designer support.
			//
			InitializeComponent();
			// Start must run after InitializeComponent because it uses the text boxes and preview
			// control that method creates.
			Start();
		}


		private void Start()
		{
			pageH = Principal.helper.pdfconf.pageH;
			textBoxH.Text = String.Format("{0:0.##}", pageH);
			pageW = Principal.helper.pdfconf.pageW;
			textBoxW.Text = String.Format("{0:0.##}", pageW);

			// The preview takes the saved page size, so the relative rectangle is placed against it.
			// A saved area is restored only when its height is positive.
			pdfViewControl.setPageDimensions((int)pageW, (int)pageH);
			if (Principal.helper.pdfconf.rel_h > 0) {
				PdfViewControl.RelativeRectangle conf = new PdfViewControl.RelativeRectangle();
				conf.x = Principal.helper.pdfconf.rel_x;
				conf.y = Principal.helper.pdfconf.rel_y;
				conf.h = Principal.helper.pdfconf.rel_h;
				conf.w = Principal.helper.pdfconf.rel_w;
				pdfViewControl.setSelPosition(conf);
			}
			setupAccept();
		}
		
		private void setupAccept()
		{
			// Accept stays enabled only while the preview holds a selected area. This is rechecked
			// after every change that can add or clear one.
			buttonAccept.Enabled = pdfViewControl.isSelectedArea();
		}

		private void pdfViewControl_SelectPosition(object sender, PdfViewControl.SelectPositionEventArgs e)
		{
			setupAccept();
			// The selection is read back from the control instead of from the event args, so the
			// stored values match what the control keeps.
			PdfViewControl.RelativeRectangle r = pdfViewControl.getSelPosition();
			rel_x = r.x;
			rel_y = r.y;
			rel_h = r.h;
			rel_w = r.w;
		}

		private void pdfViewControl_UnselectPosition(object sender, EventArgs e)
		{
			setupAccept();
		}
		
		void buttonCancel_Click(object sender, EventArgs e)
		{
			Close();
		}
		
		void buttonAccept_Click(object sender, EventArgs e)
		{
			if (pageH>0)
				Principal.helper.pdfconf.pageH = pageH;
			if (pageW>0)
				Principal.helper.pdfconf.pageW = pageW;
			// All four area values are stored only when rel_h is positive, so an area at the left
			// edge (rel_x 0) is kept too. With no selection this session rel_h stays 0, so the
			// stored area is kept.
			if (rel_h>0) {
				Principal.helper.pdfconf.rel_x = rel_x;
				Principal.helper.pdfconf.rel_y = rel_y;
				Principal.helper.pdfconf.rel_h = rel_h;
				Principal.helper.pdfconf.rel_w = rel_w;
			}
			Close();
		}

		void textBoxW_Leave(object sender, EventArgs e)
		{
			TextBox t = (TextBox)sender;
			// Modified is set only by user edits. It is reset at the end, so leaving the box again
			// without typing does nothing.
			if (t.Modified) {
				Double val = 0;
				bool res = Double.TryParse(textBoxW.Text, out val);
				// Unparsable text or a value under 2 is rejected. The rewrite below then restores
				// the current size, so typing "1.5" puts the previous width back.
				if (res && !(val<2)) {
					// The selection is cleared before the resize and Accept is rechecked, which
					// disables it until a new area is drawn.
					pdfViewControl.setSelPosition(null);
					setupAccept();
					// The value is truncated to int (210.7 becomes 210) and then read back from
					// PageSize, so the fields hold the size the preview uses.
					pdfViewControl.setPageDimensions((int)val, (int)pageH);
					Size s = pdfViewControl.PageSize;
					pageH = s.Height;
					pageW = s.Width;
				}
				textBoxH.Text = String.Format("{0:0.##}", pageH);
				textBoxW.Text = String.Format("{0:0.##}", pageW);
				t.Modified = false;
			}
		}

		void textBoxH_Leave(object sender, EventArgs e)
		{
			TextBox t = (TextBox)sender;
			if (t.Modified) {
				Double val = 0;
				bool res = Double.TryParse(textBoxH.Text, out val);
				// Same rule as the width box: unparsable text or a value under 2 is rejected and
				// the box reverts to the current size.
				if (res && !(val<2)) {
					pdfViewControl.setSelPosition(null);
					setupAccept();
					pdfViewControl.setPageDimensions((int)pageW, (int)val);
					Size s = pdfViewControl.PageSize;
					pageH = s.Height;
					pageW = s.Width;
				}
				textBoxH.Text = String.Format("{0:0.##}", pageH);
				textBoxW.Text = String.Format("{0:0.##}", pageW);
				t.Modified = false;
			}
		}

		void InnerFromPDFbutton_Click(object sender, EventArgs e)
		{
			OpenFileDialog openFileDialog1 = new OpenFileDialog();
			if (openFileDialog1.ShowDialog() != DialogResult.OK) return;
			
			PdfReader reader;
			using (System.IO.Stream pdf = openFileDialog1.OpenFile())
				reader = new PdfReader(pdf);
			// Only page 1 is measured. The crop box is turned once per 90 degrees of page
			// rotation, so a 595x842 page with rotation 90 becomes 842x595, and 270 turns it three
			// times.
			iTextSharp.text.Rectangle psize = reader.GetCropBox(1);
			int rotation = reader.GetPageRotation(1);
			while (rotation > 0) {
				psize = psize.Rotate();
				rotation -= 90;
			}
			// Sizes are rounded to the nearest unit before the int cast, unlike the truncation
			// used for typed values.
			pdfViewControl.setPageDimensions((int)Math.Round(psize.Width), (int)Math.Round(psize.Height));
			Size s = pdfViewControl.PageSize;
			pageH = s.Height;
			pageW = s.Width;
			textBoxH.Text = String.Format("{0:0.##}", pageH);
			textBoxW.Text = String.Format("{0:0.##}", pageW);
		}
	}
}
