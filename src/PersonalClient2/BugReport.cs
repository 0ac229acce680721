/*
 * Collects a bug report in a dialog and posts it through the `net.powerblog.services.bugs` web
 * service. The constructor captures the primary screen into `sshot`, and the two View buttons show
 * that image and the main form's log text in separate windows. `cmdPost_Click` gathers the text
 * fields, adds the log text and the capture as PNG bytes when their boxes are ticked, and calls
 * `ReportBug`. It then opens the returned string through `App.fMainForm.OpenBrowser` and closes
 * the dialog with OK.
 */
namespace Galvirel.Applications.PowerBlog.PersonalClient2
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;
	using System.IO;
	using System.Runtime.InteropServices;


	public class BugReport : System.Windows.Forms.Form
	{

		#region Interops

		const int SRCCOPY = 0x00CC0020;

		[DllImport("gdi32.dll")]
		private static extern int CreateDC(string lpDriverName, string lpDeviceName, string lpOutput, string lpInitData);

		[DllImport("gdi32.dll")]
		private static extern int CreateCompatibleDC(int hDC);

		[DllImport("gdi32.dll")]
		private static extern int CreateCompatibleBitmap(int hDC, int nWidth, int nHeight);

		[DllImport("gdi32.dll")]
		private static extern int GetDeviceCaps(int hdc, int nIndex);

		[DllImport("gdi32.dll")]
		private static extern int SelectObject(int hDC, int hObject);

		[DllImport("gdi32.dll")]
		private static extern int BitBlt(int srchDC, int srcX, int srcY, int srcW, int srcH, int desthDC, int destX, int destY, int op);

		[DllImport("gdi32.dll")]
		private static extern int DeleteDC(int hDC);

		[DllImport("gdi32.dll")]
		private static extern int DeleteObject(int hObj);

		#endregion


		/// <summary>
		/// Width and height in pixels of the primary screen, set each time `CaptureScreen` runs.
		/// </summary>
		private int FW;
		private int FH;

		private System.Windows.Forms.Label lblTitle;
		private System.Windows.Forms.CheckBox chkIncludeCapture;
		private System.Windows.Forms.Button cmdViewCapture;
		private System.Windows.Forms.CheckBox chkIncludeLog;
		private System.Windows.Forms.Panel IncludePanel;
		private System.Windows.Forms.Label lblEmail;
		private System.Windows.Forms.TextBox txtEmail;
		private System.Windows.Forms.Label lblName;
		private System.Windows.Forms.TextBox txtName;
		private System.Windows.Forms.Label lblShortDescription;
		private System.Windows.Forms.TextBox txtShortDesc;
		private System.Windows.Forms.Label lblLongDesc;
		private System.Windows.Forms.TextBox txtLongDesc;
		private System.Windows.Forms.Label lblSteps;
		private System.Windows.Forms.TextBox txtSteps;
		private System.Windows.Forms.Panel OKCancelPanel;
		private System.Windows.Forms.Button cmdCancel;
		private System.Windows.Forms.Button cmdPost;

		private System.Windows.Forms.Button cmdViewLog;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// The one capture taken at construction, shared by the View button and the Post handler.
		/// </summary>
		Bitmap sshot = null;

		public BugReport()
		{
			InitializeComponent();
			// The capture runs in the constructor, before the dialog can be shown, so the image
			// holds the screen as it was when the report was opened.
			sshot = CaptureScreen();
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


		void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(BugReport));
			this.lblTitle = new System.Windows.Forms.Label();
			this.chkIncludeCapture = new System.Windows.Forms.CheckBox();
			this.cmdViewCapture = new System.Windows.Forms.Button();
			this.IncludePanel = new System.Windows.Forms.Panel();
			this.cmdViewLog = new System.Windows.Forms.Button();
			this.chkIncludeLog = new System.Windows.Forms.CheckBox();
			this.lblEmail = new System.Windows.Forms.Label();
			this.txtEmail = new System.Windows.Forms.TextBox();
			this.lblName = new System.Windows.Forms.Label();
			this.txtName = new System.Windows.Forms.TextBox();
			this.lblShortDescription = new System.Windows.Forms.Label();
			this.txtShortDesc = new System.Windows.Forms.TextBox();
			this.lblLongDesc = new System.Windows.Forms.Label();
			this.txtLongDesc = new System.Windows.Forms.TextBox();
			this.lblSteps = new System.Windows.Forms.Label();
			this.txtSteps = new System.Windows.Forms.TextBox();
			this.OKCancelPanel = new System.Windows.Forms.Panel();
			this.cmdPost = new System.Windows.Forms.Button();
			this.cmdCancel = new System.Windows.Forms.Button();
			this.IncludePanel.SuspendLayout();
			this.OKCancelPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// lblTitle
			// 
			this.lblTitle.Dock = System.Windows.Forms.DockStyle.Top;
			this.lblTitle.Font = new System.Drawing.Font("Arial", 18F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblTitle.Location = new System.Drawing.Point(8, 8);
			this.lblTitle.Name = "lblTitle";
			this.lblTitle.Size = new System.Drawing.Size(416, 40);
			this.lblTitle.TabIndex = 0;
			this.lblTitle.Text = "Post Bug Report";
			this.lblTitle.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// chkIncludeCapture
			// 
			this.chkIncludeCapture.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkIncludeCapture.Location = new System.Drawing.Point(0, 8);
			this.chkIncludeCapture.Name = "chkIncludeCapture";
			this.chkIncludeCapture.Size = new System.Drawing.Size(128, 24);
			this.chkIncludeCapture.TabIndex = 1;
			this.chkIncludeCapture.Text = "Include screen shot";
			// 
			// cmdViewCapture
			// 
			this.cmdViewCapture.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.cmdViewCapture.Location = new System.Drawing.Point(128, 8);
			this.cmdViewCapture.Name = "cmdViewCapture";
			this.cmdViewCapture.Size = new System.Drawing.Size(88, 24);
			this.cmdViewCapture.TabIndex = 2;
			this.cmdViewCapture.Text = "View";
			this.cmdViewCapture.Click += new System.EventHandler(this.cmdViewCapture_Click);
			// 
			// IncludePanel
			// 
			this.IncludePanel.Controls.Add(this.cmdViewLog);
			this.IncludePanel.Controls.Add(this.chkIncludeLog);
			this.IncludePanel.Controls.Add(this.chkIncludeCapture);
			this.IncludePanel.Controls.Add(this.cmdViewCapture);
			this.IncludePanel.Dock = System.Windows.Forms.DockStyle.Top;
			this.IncludePanel.Location = new System.Drawing.Point(8, 48);
			this.IncludePanel.Name = "IncludePanel";
			this.IncludePanel.Size = new System.Drawing.Size(416, 72);
			this.IncludePanel.TabIndex = 3;
			// 
			// cmdViewLog
			// 
			this.cmdViewLog.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.cmdViewLog.Location = new System.Drawing.Point(128, 40);
			this.cmdViewLog.Name = "cmdViewLog";
			this.cmdViewLog.Size = new System.Drawing.Size(88, 24);
			this.cmdViewLog.TabIndex = 4;
			this.cmdViewLog.Text = "View";
			this.cmdViewLog.Click += new System.EventHandler(this.cmdViewLog_Click);
			// 
			// chkIncludeLog
			// 
			this.chkIncludeLog.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkIncludeLog.Location = new System.Drawing.Point(0, 40);
			this.chkIncludeLog.Name = "chkIncludeLog";
			this.chkIncludeLog.Size = new System.Drawing.Size(128, 24);
			this.chkIncludeLog.TabIndex = 3;
			this.chkIncludeLog.Text = "Include Log";
			// 
			// lblEmail
			// 
			this.lblEmail.Dock = System.Windows.Forms.DockStyle.Top;
			this.lblEmail.Location = new System.Drawing.Point(8, 120);
			this.lblEmail.Name = "lblEmail";
			this.lblEmail.Size = new System.Drawing.Size(416, 24);
			this.lblEmail.TabIndex = 4;
			this.lblEmail.Text = "Email";
			this.lblEmail.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// txtEmail
			// 
			this.txtEmail.Dock = System.Windows.Forms.DockStyle.Top;
			this.txtEmail.Location = new System.Drawing.Point(8, 144);
			this.txtEmail.Name = "txtEmail";
			this.txtEmail.Size = new System.Drawing.Size(416, 21);
			this.txtEmail.TabIndex = 5;
			this.txtEmail.Text = "";
			// 
			// lblName
			// 
			this.lblName.Dock = System.Windows.Forms.DockStyle.Top;
			this.lblName.Location = new System.Drawing.Point(8, 165);
			this.lblName.Name = "lblName";
			this.lblName.Size = new System.Drawing.Size(416, 24);
			this.lblName.TabIndex = 6;
			this.lblName.Text = "Name";
			this.lblName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// txtName
			// 
			this.txtName.Dock = System.Windows.Forms.DockStyle.Top;
			this.txtName.Location = new System.Drawing.Point(8, 189);
			this.txtName.Name = "txtName";
			this.txtName.Size = new System.Drawing.Size(416, 21);
			this.txtName.TabIndex = 7;
			this.txtName.Text = "";
			// 
			// lblShortDescription
			// 
			this.lblShortDescription.Dock = System.Windows.Forms.DockStyle.Top;
			this.lblShortDescription.Location = new System.Drawing.Point(8, 210);
			this.lblShortDescription.Name = "lblShortDescription";
			this.lblShortDescription.Size = new System.Drawing.Size(416, 24);
			this.lblShortDescription.TabIndex = 8;
			this.lblShortDescription.Text = "Short Description (250 characters or less)";
			this.lblShortDescription.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// txtShortDesc
			// 
			this.txtShortDesc.Dock = System.Windows.Forms.DockStyle.Top;
			this.txtShortDesc.Location = new System.Drawing.Point(8, 234);
			this.txtShortDesc.MaxLength = 250;
			this.txtShortDesc.Name = "txtShortDesc";
			this.txtShortDesc.Size = new System.Drawing.Size(416, 21);
			this.txtShortDesc.TabIndex = 9;
			this.txtShortDesc.Text = "";
			// 
			// lblLongDesc
			// 
			this.lblLongDesc.Dock = System.Windows.Forms.DockStyle.Top;
			this.lblLongDesc.Location = new System.Drawing.Point(8, 255);
			this.lblLongDesc.Name = "lblLongDesc";
			this.lblLongDesc.Size = new System.Drawing.Size(416, 24);
			this.lblLongDesc.TabIndex = 10;
			this.lblLongDesc.Text = "Detailed Description";
			this.lblLongDesc.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// txtLongDesc
			// 
			this.txtLongDesc.Dock = System.Windows.Forms.DockStyle.Top;
			this.txtLongDesc.Location = new System.Drawing.Point(8, 279);
			this.txtLongDesc.Multiline = true;
			this.txtLongDesc.Name = "txtLongDesc";
			this.txtLongDesc.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.txtLongDesc.Size = new System.Drawing.Size(416, 59);
			this.txtLongDesc.TabIndex = 11;
			this.txtLongDesc.Text = "";
			// 
			// lblSteps
			// 
			this.lblSteps.Dock = System.Windows.Forms.DockStyle.Top;
			this.lblSteps.Location = new System.Drawing.Point(8, 338);
			this.lblSteps.Name = "lblSteps";
			this.lblSteps.Size = new System.Drawing.Size(416, 24);
			this.lblSteps.TabIndex = 12;
			this.lblSteps.Text = "Steps To Reproduce Problem";
			this.lblSteps.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// txtSteps
			// 
			this.txtSteps.Dock = System.Windows.Forms.DockStyle.Top;
			this.txtSteps.Location = new System.Drawing.Point(8, 362);
			this.txtSteps.Multiline = true;
			this.txtSteps.Name = "txtSteps";
			this.txtSteps.Size = new System.Drawing.Size(416, 64);
			this.txtSteps.TabIndex = 13;
			this.txtSteps.Text = "";
			// 
			// OKCancelPanel
			// 
			this.OKCancelPanel.Controls.Add(this.cmdPost);
			this.OKCancelPanel.Controls.Add(this.cmdCancel);
			this.OKCancelPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.OKCancelPanel.Location = new System.Drawing.Point(8, 438);
			this.OKCancelPanel.Name = "OKCancelPanel";
			this.OKCancelPanel.Size = new System.Drawing.Size(416, 40);
			this.OKCancelPanel.TabIndex = 15;
			// 
			// cmdPost
			// 
			this.cmdPost.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.cmdPost.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.cmdPost.Location = new System.Drawing.Point(280, 8);
			this.cmdPost.Name = "cmdPost";
			this.cmdPost.Size = new System.Drawing.Size(64, 24);
			this.cmdPost.TabIndex = 1;
			this.cmdPost.Text = "Post";
			this.cmdPost.Click += new System.EventHandler(this.cmdPost_Click);
			// 
			// cmdCancel
			// 
			this.cmdCancel.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.cmdCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cmdCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.cmdCancel.Location = new System.Drawing.Point(352, 8);
			this.cmdCancel.Name = "cmdCancel";
			this.cmdCancel.Size = new System.Drawing.Size(64, 24);
			this.cmdCancel.TabIndex = 0;
			this.cmdCancel.Text = "Cancel";
			this.cmdCancel.Click += new System.EventHandler(this.cmdCancel_Click);
			// 
			// BugReport
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(432, 486);
			this.Controls.Add(this.txtSteps);
			this.Controls.Add(this.lblSteps);
			this.Controls.Add(this.txtLongDesc);
			this.Controls.Add(this.lblLongDesc);
			this.Controls.Add(this.txtShortDesc);
			this.Controls.Add(this.lblShortDescription);
			this.Controls.Add(this.txtName);
			this.Controls.Add(this.lblName);
			this.Controls.Add(this.txtEmail);
			this.Controls.Add(this.lblEmail);
			this.Controls.Add(this.IncludePanel);
			this.Controls.Add(this.lblTitle);
			this.Controls.Add(this.OKCancelPanel);
			this.DockPadding.All = 8;
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "BugReport";
			this.Text = "Bug Report";
			this.IncludePanel.ResumeLayout(false);
			this.OKCancelPanel.ResumeLayout(false);
			this.ResumeLayout(false);

		}


		/// <summary>
		/// For a 1920x1080 primary screen this makes a 1920x1080 bitmap filled from screen origin
		/// (0,0).
		/// </summary>
		protected Bitmap CaptureScreen()
		{
			Bitmap bmp;

			// The copy takes the whole display, not one window.
			FW = Screen.PrimaryScreen.Bounds.Width;
			FH = Screen.PrimaryScreen.Bounds.Height;
			bmp = new Bitmap(FW, FH);
			Graphics.FromImage(bmp).CopyFromScreen(0, 0, 0, 0, bmp.Size);
			return bmp;

		}



		/// <summary>
		/// Shows the same bitmap the Post handler encodes, so the user sees exactly the capture
		/// that would be sent.
		/// </summary>
		private void cmdViewCapture_Click(object sender, EventArgs e)
		{
			Form ff = new Form();
			ff.BackgroundImage = sshot;
			ff.Text = "Capture";
			ff.Show();
		}

		/// <summary>
		/// Copies the log text at the moment of the click, so later log lines do not appear in this
		/// window.
		/// </summary>
		private void cmdViewLog_Click(object sender, EventArgs e)
		{
			Form ff = new Form();
			ff.Font = this.Font;
			RichTextBox r = new RichTextBox();
			r.Font = App.fMainForm.txtLog.Font;
			r.Multiline = true;
			r.Text = App.fMainForm.txtLog.Text;
			ff.Controls.Add(r);
			r.Location = new Point(0,0);
			r.Dock = DockStyle.Fill;
			ff.Text = "Log";
			ff.Show();
		}


		private void cmdCancel_Click(object sender, EventArgs e)
		{
			Close();	//DialogResult assigned at Designer.
		}

		private void cmdPost_Click(object sender, EventArgs e)
		{
			try
			{
				Cursor = Cursors.WaitCursor;
				byte[] sshotData = null;
				// The log goes up as an empty string, and the capture as null, when its box is
				// unticked.
				string strLog = "";
				
				if(chkIncludeLog.Checked)
					strLog = App.fMainForm.txtLog.Text;


				if(chkIncludeCapture.Checked)
				{
					// `Save` leaves the stream position at the end, so the rewind is needed for
					// `ReadBytes` to return the whole PNG rather than nothing.
					Stream stream = new MemoryStream();
					sshot.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
					stream.Seek(0, System.IO.SeekOrigin.Begin);

					BinaryReader r = new BinaryReader(stream);
					sshotData = r.ReadBytes((int)stream.Length);
					r.Close();
					stream.Close();
				}

				string email = txtEmail.Text;
				string name = txtName.Text;
				string shortDesc = txtShortDesc.Text;
				string longDesc = txtLongDesc.Text;
				string steps = txtSteps.Text;
			
				net.powerblog.services.bugs bugs = new net.powerblog.services.bugs();
				string result = bugs.ReportBug(email, name, shortDesc, longDesc, steps, strLog, sshotData);

				// Whatever string the service returns is handed straight to the main form's
				// browser opener.
				App.fMainForm.OpenBrowser(result);

				// OK is set only after the call succeeds.
				this.DialogResult = DialogResult.OK;
        Close();
      }
			catch(System.Exception ee)
			{
				// On failure the dialog stays open with the default cursor back, so the user can
				// retry or cancel.
				MessageBox.Show(this, "Could not report bug. An error occurred while trying to do so. Go figure.\r\n\r\n" + ee.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				this.Cursor = Cursors.Default;
			}
		}

	}
}
