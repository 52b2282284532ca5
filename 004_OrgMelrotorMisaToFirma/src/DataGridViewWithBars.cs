using System;
using System.Windows.Forms;
using System.ComponentModel;

namespace Org.Melrotor.MisaTo.Firma
{
	/// <summary>
	/// Summary description for DataGridView.
	/// </summary>
	public class DataGridViewWithBars : System.Windows.Forms.DataGridView
	{
		#region "Instance Fields"
		private IContainer components;
		/// <summary>
		/// Set while the data source is rebound, so events raised by the rebinding don't start
		/// another rebind.
		/// </summary>
		private bool avoidLoop;

		/// <summary>
		/// A public field that hides the inherited AutoScaleMode property of the same name.
		/// </summary>
		[DefaultValue(AutoScaleMode.Font)]
		public AutoScaleMode AutoScaleMode = AutoScaleMode.Font;


		#endregion

		#region "Constructors and finalizers"

		public DataGridViewWithBars():base() 
		{
			InitializeComponent();
			// The scroll bar is forced visible, and the handlers below reapply its position
			// whenever the grid moves or hides it.
			this.VerticalScrollBar.Visible = true;
			this.VerticalScrollBar.VisibleChanged += this.VerticalScrollBar_VisibleChanged;
			this.VerticalScrollBar.Invalidated += this.VerticalScrollBar_Invalidated;
			this.VerticalScrollBar.SizeChanged += this.VerticalScrollBar_SizeChanged;
			this.VerticalScrollBar.Resize += this.VerticalScrollBar_Resize;
			this.VerticalScrollBar.EnabledChanged += this.VerticalScrollBar_EnabledChanged;
		}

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

		#endregion

		#region "Methods called by constructors"

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
			this.SuspendLayout();
			// 
			// DataGridView
			// 
			this.Name = "DataGridViewWithBars";
			((System.ComponentModel.ISupportInitialize)(this)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion

		#region "Event handling methods"

		private void VerticalScrollBar_EnabledChanged(object sender, EventArgs e)
		{
			if (this.avoidLoop)
			{
				return;
			}
			this.avoidLoop = true;
			object ds = this.DataSource;
			// Assigning null and then the same object forces the grid to rebind and recalculate
			// its rows; assigning the same reference alone would have no effect.
			this.DataSource = null;
			this.DataSource = ds;
			this.Refresh();
			this.avoidLoop = false;
		}

		private void VerticalScrollBar_Resize(object sender, EventArgs e)
		{
			resize();
		}

		private void VerticalScrollBar_SizeChanged(object sender, EventArgs e)
		{
			resize();
		}

		private void VerticalScrollBar_VisibleChanged(object sender, EventArgs e)
		{
			resize();
		}

		/// <summary>
		/// Static, so while one grid is laying out its bar, resize requests from every other
		/// instance are dropped too.
		/// </summary>
		private static bool onresize = false;
		private void resize()
		{
			// Setting Visible, Top, Height and Left raises the same events that call this method,
			// so the flag stops it from recursing. Not under Mono: its grid hides the bar again at each layout, which never ends.
			if (this.Enabled && !onresize && Type.GetType("Mono.Runtime") == null)
			{
				onresize = true;
				this.VerticalScrollBar.Visible = true;
				this.VerticalScrollBar.Top = 1;
				
				// The bar is placed 1 pixel inside the top and bottom edges and flush against the
				// right edge of the grid.
				this.VerticalScrollBar.Height = this.Height - 2;
				this.VerticalScrollBar.Left = this.Width - this.VerticalScrollBar.Width;
				onresize = false;
			}
		}

		private void VerticalScrollBar_Invalidated(object sender, InvalidateEventArgs e)
		{
			resize();
		}

		#endregion
	}
}
