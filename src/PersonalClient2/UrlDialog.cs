/*
 * A dialog that asks for either a local file or a network URL, each on its own row. Choosing a row
 * by its radio button, icon, label, Browse button or by typing checks that row's radio and clears
 * the other row's text box. The bResetting flag stops the events those changes raise from acting
 * again. OK turns a file path into a file URL, or takes the network text as typed, stores it in
 * Url and clears Cancel. Setting Url before showing the dialog fills in the matching box.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Galvirel.Applications.PowerBlog.PersonalClient2
{
	/// <summary>
	/// Summary description for URLDialog.
	/// </summary>
	public class UrlDialog : System.Windows.Forms.Form
	{
		private System.Windows.Forms.RadioButton rdoFile;
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.Windows.Forms.PictureBox pictureBox2;
		private System.Windows.Forms.Label lblFile;
		private System.Windows.Forms.Label lblUrl;
		private System.Windows.Forms.Button cmdCancel;
		private System.Windows.Forms.Button cmdOK;
		private System.Windows.Forms.TextBox txtFileUrl;
		private System.Windows.Forms.TextBox txtNetUrl;
		private System.Windows.Forms.Button cmdBrowseFile;
		private System.Windows.Forms.RadioButton rdoNet;
		/// <summary>
		/// The getter returns only sUrl; the setter also fills in, focuses and selects text in
		/// whichever box fits the value.
		/// </summary>
		public string Url
		{
			get
			{
				return sUrl;
			}
			set
			{
				sUrl = value;
				//url param starts with file:// or http:// is what control default to
				if (value != "")
					if (value.Length >= 7 && value.Substring(0,7) == "file://")
					{
						// Setting this text fires txtFileUrl_TextChanged, which switches the
						// dialog to file mode and clears the URL box.
						txtFileUrl.Text = App.FileUrlDecode(value);
						txtFileUrl.Focus();
						txtFileUrl.SelectionStart = 0;
						txtFileUrl.SelectionLength = txtFileUrl.Text.Length;
					}
					else
					{
						txtNetUrl.Text = value;
						txtNetUrl.Focus();
						if (txtNetUrl.Text.IndexOf("http://") == 0)
						{
							txtNetUrl.SelectionStart = 7;
							txtNetUrl.SelectionLength = txtNetUrl.Text.Length - 7;
						}
						else
						{
							txtNetUrl.SelectionStart = 0;
							txtNetUrl.SelectionLength = txtNetUrl.Text.Length;
						}
					}
			}
		}
		/// <summary>
		/// Writing this field directly stores the URL without filling in either text box.
		/// </summary>
		public string sUrl = "";
		/// <summary>
		/// Only OK_Click clears this, so closing the window any other way counts as cancel.
		/// </summary>
		public bool Cancel = true;
		/// <summary>
		/// Set while a handler changes the other controls, so the CheckedChanged and TextChanged
		/// events those changes raise return at once.
		/// </summary>
		private bool bResetting = false;
		private System.ComponentModel.Container components = null;

		public UrlDialog()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(UrlDialog));
			this.rdoFile = new System.Windows.Forms.RadioButton();
			this.rdoNet = new System.Windows.Forms.RadioButton();
			this.txtFileUrl = new System.Windows.Forms.TextBox();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.pictureBox2 = new System.Windows.Forms.PictureBox();
			this.lblFile = new System.Windows.Forms.Label();
			this.lblUrl = new System.Windows.Forms.Label();
			this.txtNetUrl = new System.Windows.Forms.TextBox();
			this.cmdBrowseFile = new System.Windows.Forms.Button();
			this.cmdCancel = new System.Windows.Forms.Button();
			this.cmdOK = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// rdoFile
			// 
			this.rdoFile.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.rdoFile.Location = new System.Drawing.Point(8, 16);
			this.rdoFile.Name = "rdoFile";
			this.rdoFile.Size = new System.Drawing.Size(16, 24);
			this.rdoFile.TabIndex = 5;
			this.rdoFile.CheckedChanged += new System.EventHandler(this.rdoFile_CheckedChanged);
			// 
			// rdoNet
			// 
			this.rdoNet.Checked = true;
			this.rdoNet.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.rdoNet.Location = new System.Drawing.Point(8, 42);
			this.rdoNet.Name = "rdoNet";
			this.rdoNet.Size = new System.Drawing.Size(16, 24);
			this.rdoNet.TabIndex = 6;
			this.rdoNet.TabStop = true;
			this.rdoNet.Text = "radioButton2";
			this.rdoNet.CheckedChanged += new System.EventHandler(this.rdoNet_CheckedChanged);
			// 
			// txtFileUrl
			// 
			this.txtFileUrl.Location = new System.Drawing.Point(80, 16);
			this.txtFileUrl.Name = "txtFileUrl";
			this.txtFileUrl.Size = new System.Drawing.Size(240, 21);
			this.txtFileUrl.TabIndex = 1;
			this.txtFileUrl.Text = "";
			this.txtFileUrl.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtFileUrl_KeyDown);
			this.txtFileUrl.TextChanged += new System.EventHandler(this.txtFileUrl_TextChanged);
			// 
			// pictureBox1
			// 
			this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
			this.pictureBox1.Location = new System.Drawing.Point(24, 18);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(16, 16);
			this.pictureBox1.TabIndex = 3;
			this.pictureBox1.TabStop = false;
			this.pictureBox1.Click += new System.EventHandler(this.pictureBox1_Click);
			// 
			// pictureBox2
			// 
			this.pictureBox2.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox2.Image")));
			this.pictureBox2.Location = new System.Drawing.Point(24, 44);
			this.pictureBox2.Name = "pictureBox2";
			this.pictureBox2.Size = new System.Drawing.Size(16, 16);
			this.pictureBox2.TabIndex = 4;
			this.pictureBox2.TabStop = false;
			this.pictureBox2.Click += new System.EventHandler(this.pictureBox2_Click);
			// 
			// lblFile
			// 
			this.lblFile.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lblFile.Location = new System.Drawing.Point(48, 18);
			this.lblFile.Name = "lblFile";
			this.lblFile.Size = new System.Drawing.Size(32, 16);
			this.lblFile.TabIndex = 5;
			this.lblFile.Text = "File:";
			this.lblFile.Click += new System.EventHandler(this.lblFile_Click);
			// 
			// lblUrl
			// 
			this.lblUrl.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lblUrl.Location = new System.Drawing.Point(48, 46);
			this.lblUrl.Name = "lblUrl";
			this.lblUrl.Size = new System.Drawing.Size(32, 16);
			this.lblUrl.TabIndex = 6;
			this.lblUrl.Text = "URL:";
			this.lblUrl.Click += new System.EventHandler(this.lblUrl_Click);
			// 
			// txtNetUrl
			// 
			this.txtNetUrl.Location = new System.Drawing.Point(80, 44);
			this.txtNetUrl.Name = "txtNetUrl";
			this.txtNetUrl.Size = new System.Drawing.Size(240, 21);
			this.txtNetUrl.TabIndex = 0;
			this.txtNetUrl.Text = "http://";
			this.txtNetUrl.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtNetUrl_KeyDown);
			this.txtNetUrl.TextChanged += new System.EventHandler(this.txtNetUrl_TextChanged);
			// 
			// cmdBrowseFile
			// 
			this.cmdBrowseFile.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.cmdBrowseFile.Location = new System.Drawing.Point(328, 16);
			this.cmdBrowseFile.Name = "cmdBrowseFile";
			this.cmdBrowseFile.Size = new System.Drawing.Size(64, 24);
			this.cmdBrowseFile.TabIndex = 2;
			this.cmdBrowseFile.Text = "Browse...";
			this.cmdBrowseFile.Click += new System.EventHandler(this.cmdBrowseFile_Click);
			// 
			// cmdCancel
			// 
			this.cmdCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cmdCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.cmdCancel.Location = new System.Drawing.Point(320, 80);
			this.cmdCancel.Name = "cmdCancel";
			this.cmdCancel.Size = new System.Drawing.Size(72, 24);
			this.cmdCancel.TabIndex = 4;
			this.cmdCancel.Text = "Cancel";
			this.cmdCancel.Click += new System.EventHandler(this.cmdCancel_Click);
			// 
			// cmdOK
			// 
			this.cmdOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.cmdOK.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.cmdOK.Location = new System.Drawing.Point(240, 80);
			this.cmdOK.Name = "cmdOK";
			this.cmdOK.Size = new System.Drawing.Size(72, 24);
			this.cmdOK.TabIndex = 3;
			this.cmdOK.Text = "OK";
			this.cmdOK.Click += new System.EventHandler(this.cmdOK_Click);
			// 
			// UrlDialog
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
			this.ClientSize = new System.Drawing.Size(400, 110);
			this.Controls.Add(this.cmdOK);
			this.Controls.Add(this.cmdCancel);
			this.Controls.Add(this.cmdBrowseFile);
			this.Controls.Add(this.txtNetUrl);
			this.Controls.Add(this.txtFileUrl);
			this.Controls.Add(this.lblUrl);
			this.Controls.Add(this.lblFile);
			this.Controls.Add(this.pictureBox2);
			this.Controls.Add(this.pictureBox1);
			this.Controls.Add(this.rdoNet);
			this.Controls.Add(this.rdoFile);
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "UrlDialog";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Enter a URL";
			this.ResumeLayout(false);

		}
		#endregion

		private void cmdOK_Click(object sender, System.EventArgs e)
		{
			OK_Click();
		}

		private void txtFileUrl_TextChanged(object sender, System.EventArgs e)
		{
			if (!bResetting)
			{
				bResetting = true;
				// Unchecking rdoNet and clearing txtNetUrl fire their own handlers; without the
				// flag, clearing the URL box would switch back to URL mode and wipe the file box
				// being typed in.
				this.rdoNet.Checked = false;
				this.rdoFile.Checked = true;
				this.txtNetUrl.Text = "";
				bResetting = false;
			}
		}

		private void rdoFile_CheckedChanged(object sender, System.EventArgs e)
		{
			if (!bResetting)
			{
				//same as above
				bResetting = true;
				this.rdoNet.Checked = false;
				this.rdoFile.Checked = true;
				this.txtNetUrl.Text = "";
				bResetting = false;
			}
		}

		private void pictureBox1_Click(object sender, System.EventArgs e)
		{
			//same as above
			if (!bResetting)
			{
				bResetting = true;
				this.rdoNet.Checked = false;
				this.rdoFile.Checked = true;
				this.txtNetUrl.Text = "";
				bResetting = false;
			}
		}

		private void lblFile_Click(object sender, System.EventArgs e)
		{
			//same as above
			if (!bResetting)
			{
				bResetting = true;
				this.rdoNet.Checked = false;
				this.rdoFile.Checked = true;
				this.txtNetUrl.Text = "";
				bResetting = false;
			}
		}

		private void cmdBrowseFile_Click(object sender, System.EventArgs e)
		{
			//same as above
			if (!bResetting)
			{
				bResetting = true;
				this.rdoNet.Checked = false;
				this.rdoFile.Checked = true;
				this.txtNetUrl.Text = "";
				bResetting = false;
			}

			// By now the dialog is already in file mode; a chosen file name written to txtFileUrl
			// fires its TextChanged again, which repeats the same switch.
			System.Windows.Forms.OpenFileDialog oDialog = new OpenFileDialog();
			oDialog.Multiselect = false;
			DialogResult Result = oDialog.ShowDialog(this);
			if (Result != DialogResult.Cancel)
				this.txtFileUrl.Text = oDialog.FileName;
		}

		private void rdoNet_CheckedChanged(object sender, System.EventArgs e)
		{
			if (!bResetting)
			{
				//same as above
				bResetting = true;
				this.rdoFile.Checked = false;
				this.rdoNet.Checked = true;
				// This mirrors the file-side handlers: it switches to URL mode and clears the file
				// box.
				this.txtFileUrl.Text = "";
				bResetting = false;
			}
		}

		private void pictureBox2_Click(object sender, System.EventArgs e)
		{
			//same as above
			if (!bResetting)
			{
				bResetting = true;
				this.rdoFile.Checked = false;
				this.rdoNet.Checked = true;
				this.txtFileUrl.Text = "";
				bResetting = false;
			}
		}

		private void lblUrl_Click(object sender, System.EventArgs e)
		{
			//same as above
			if (!bResetting)
			{
				bResetting = true;
				this.rdoFile.Checked = false;
				this.rdoNet.Checked = true;
				this.txtFileUrl.Text = "";
				bResetting = false;
			}
		}

		private void txtNetUrl_TextChanged(object sender, System.EventArgs e)
		{
			//same as above
			if (!bResetting)
			{
				bResetting = true;
				this.rdoFile.Checked = false;
				this.rdoNet.Checked = true;
				this.txtFileUrl.Text = "";
				bResetting = false;
			}
		}


		private void Cancel_Click()
		{
			// Shared by the Cancel button and Escape; Url keeps whatever value it had before.
			Cancel = true;
			DialogResult = DialogResult.Cancel;
			Close();
		}

		private void OK_Click()
		{
			Cancel = false;
			if (rdoFile.Checked)
				this.Url = App.FileUrlEncode(txtFileUrl.Text);
			else if (rdoNet.Checked)
				this.Url = txtNetUrl.Text;
			DialogResult = DialogResult.OK;
			Close();
		}

		private void cmdCancel_Click(object sender, System.EventArgs e)
		{
			Cancel_Click();
		}

		private void txtFileUrl_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// Enter and Escape act as OK and Cancel only while one of the text boxes has focus.
			if (e.KeyCode == Keys.Escape)
				Cancel_Click();
			else if (e.KeyCode == Keys.Enter)
				OK_Click();
		}

		private void txtNetUrl_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Escape)
				Cancel_Click();
			else if (e.KeyCode == Keys.Enter)
				OK_Click();
		}
	}
}
