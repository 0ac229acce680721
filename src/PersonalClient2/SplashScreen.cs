/*
 * One form is both the start-up splash and the About box. As a splash it is borderless and
 * topmost, and UpdateLoadStatus, shaped as an event handler, shows each status text and progress
 * value. Setting ShowingAbout true hides the bar, shows a close hint, adds a dialog border, drops
 * topmost and lets a click or Esc close the form. Every label and the form itself send clicks to
 * SplashScreen_Click, and KeyPreview lets the form see Esc whichever control has focus.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Galvirel.Applications.PowerBlog.PersonalClient2
{
	/// <summary>
	/// Start-up splash with load status and progress; with ShowingAbout set it is the About box,
	/// closed by a click or Esc.
	/// </summary>
	public class SplashScreen : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label lblProduct;
		private System.Windows.Forms.Label lblTagline;
		private System.Windows.Forms.Label lblVersion;
		private System.Windows.Forms.Label lblStatus;
		private System.Windows.Forms.ProgressBar prgLoad;
		private bool bShowingAbout = false;
		private System.ComponentModel.Container components = null;

		public SplashScreen()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			lblVersion.Text = "Version " + Application.ProductVersion;
		}

		public bool ShowingAbout
		{
			set
			{
				bShowingAbout = value;
				prgLoad.Visible = !value;
				lblStatus.Text = value ? "Click here or press Esc to close." : "";
				this.TopMost = !value;
				this.FormBorderStyle = value ? FormBorderStyle.FixedDialog : FormBorderStyle.None;
			}
		}

		/// <summary>
		/// Out-of-range progress is skipped because ProgressBar.Value throws outside
		/// Minimum..Maximum. With the default 0..100, a value of 120 leaves the bar as it was while
		/// the text still changes. Refresh paints at once, even while the caller keeps the thread
		/// busy.
		/// </summary>
		public void UpdateLoadStatus(object sender, Galvirel.Applications.StatusUpdateEventArgs e)
		{
			lblStatus.Text = e.Status;
			if (e.Progress >= prgLoad.Minimum && e.Progress <= prgLoad.Maximum)
				prgLoad.Value = e.Progress;
			Refresh();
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

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.lblProduct = new System.Windows.Forms.Label();
			this.lblTagline = new System.Windows.Forms.Label();
			this.lblVersion = new System.Windows.Forms.Label();
			this.lblStatus = new System.Windows.Forms.Label();
			this.prgLoad = new System.Windows.Forms.ProgressBar();
			this.SuspendLayout();
			// 
			// lblProduct
			// 
			this.lblProduct.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblProduct.Location = new System.Drawing.Point(16, 24);
			this.lblProduct.Name = "lblProduct";
			this.lblProduct.Size = new System.Drawing.Size(368, 32);
			this.lblProduct.TabIndex = 0;
			this.lblProduct.Text = "PowerBlog Personal Client 2";
			this.lblProduct.Click += new System.EventHandler(this.SplashScreen_Click);
			// 
			// lblTagline
			// 
			this.lblTagline.Location = new System.Drawing.Point(16, 60);
			this.lblTagline.Name = "lblTagline";
			this.lblTagline.Size = new System.Drawing.Size(368, 16);
			this.lblTagline.TabIndex = 1;
			this.lblTagline.Text = "The Essential Weblog Publishing Client";
			this.lblTagline.Click += new System.EventHandler(this.SplashScreen_Click);
			// 
			// lblVersion
			// 
			this.lblVersion.Location = new System.Drawing.Point(16, 84);
			this.lblVersion.Name = "lblVersion";
			this.lblVersion.Size = new System.Drawing.Size(368, 16);
			this.lblVersion.TabIndex = 2;
			this.lblVersion.Click += new System.EventHandler(this.SplashScreen_Click);
			// 
			// lblStatus
			// 
			this.lblStatus.Location = new System.Drawing.Point(16, 140);
			this.lblStatus.Name = "lblStatus";
			this.lblStatus.Size = new System.Drawing.Size(368, 16);
			this.lblStatus.TabIndex = 3;
			this.lblStatus.Click += new System.EventHandler(this.SplashScreen_Click);
			// 
			// prgLoad
			// 
			this.prgLoad.Location = new System.Drawing.Point(16, 160);
			this.prgLoad.Name = "prgLoad";
			this.prgLoad.Size = new System.Drawing.Size(368, 12);
			this.prgLoad.TabIndex = 4;
			// 
			// SplashScreen
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
			this.BackColor = System.Drawing.Color.White;
			this.ClientSize = new System.Drawing.Size(400, 190);
			this.Controls.Add(this.prgLoad);
			this.Controls.Add(this.lblStatus);
			this.Controls.Add(this.lblVersion);
			this.Controls.Add(this.lblTagline);
			this.Controls.Add(this.lblProduct);
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.KeyPreview = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SplashScreen";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "About PowerBlog";
			this.Click += new System.EventHandler(this.SplashScreen_Click);
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.SplashScreen_KeyDown);
			this.ResumeLayout(false);

		}
		#endregion

		private void SplashScreen_Click(object sender, System.EventArgs e)
		{
			if (bShowingAbout)
				Close();
		}

		private void SplashScreen_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if (bShowingAbout && e.KeyCode == Keys.Escape)
				Close();
		}
	}
}
