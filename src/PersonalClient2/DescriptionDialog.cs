/*
 * Modal editor for seven text values: a name, a description, a browse URL and four author fields.
 * Callers load values through the properties, show the form and read the same properties back
 * afterwards. Each setter turns null into an empty string, so a null passed in reads back as "".
 * The public Cancel flag records a press of the Cancel button. Esc also presses it through
 * CancelButton. OK only closes the form through its DialogResult.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Galvirel.Applications.PowerBlog.PersonalClient2
{
	/// <summary>
	/// Edits the name, description, browse URL and author data of an article, blog or plop. The
	/// caller sets Text to name the kind of item.
	/// </summary>
	public class DescriptionDialog : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label lblName;
		private System.Windows.Forms.Label lblDescription;
		private System.Windows.Forms.Label lblUrl;
		private System.Windows.Forms.TextBox txtName;
		private System.Windows.Forms.TextBox txtDescription;
		private System.Windows.Forms.TextBox txtUrl;
		private System.Windows.Forms.GroupBox grpAuthor;
		private System.Windows.Forms.Label lblAuthor;
		private System.Windows.Forms.Label lblAuthorEmail;
		private System.Windows.Forms.Label lblAuthorNickname;
		private System.Windows.Forms.Label lblAuthorUrl;
		private System.Windows.Forms.TextBox txtAuthor;
		private System.Windows.Forms.TextBox txtAuthorEmail;
		private System.Windows.Forms.TextBox txtAuthorNickname;
		private System.Windows.Forms.TextBox txtAuthorUrl;
		private System.Windows.Forms.Button cmdOK;
		private System.Windows.Forms.Button cmdCancel;
		/// <summary>
		/// Only cmdCancel_Click sets this.
		/// </summary>
		public bool Cancel = false;
		private System.ComponentModel.Container components = null;

		public DescriptionDialog()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// The getter returns the box text exactly as typed, untrimmed and possibly empty.
		/// </summary>
		public string Value_Name
		{
			get { return txtName.Text; }
			set { txtName.Text = value == null ? "" : value; }
		}

		/// <summary>
		/// The box is multiline and accepts Return, so this value can contain line breaks.
		/// </summary>
		public string Value_Description
		{
			get { return txtDescription.Text; }
			set { txtDescription.Text = value == null ? "" : value; }
		}

		/// <summary>
		/// No format check is made; any text typed is returned as it stands.
		/// </summary>
		public string BrowseUrl
		{
			get { return txtUrl.Text; }
			set { txtUrl.Text = value == null ? "" : value; }
		}

		/// <summary>
		/// The four author properties below map one-to-one onto the text boxes inside the Author
		/// group.
		/// </summary>
		public string Author
		{
			get { return txtAuthor.Text; }
			set { txtAuthor.Text = value == null ? "" : value; }
		}

		public string AuthorEmail
		{
			get { return txtAuthorEmail.Text; }
			set { txtAuthorEmail.Text = value == null ? "" : value; }
		}

		public string AuthorNickname
		{
			get { return txtAuthorNickname.Text; }
			set { txtAuthorNickname.Text = value == null ? "" : value; }
		}

		public string AuthorUrl
		{
			get { return txtAuthorUrl.Text; }
			set { txtAuthorUrl.Text = value == null ? "" : value; }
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
			this.lblName = new System.Windows.Forms.Label();
			this.lblDescription = new System.Windows.Forms.Label();
			this.lblUrl = new System.Windows.Forms.Label();
			this.txtName = new System.Windows.Forms.TextBox();
			this.txtDescription = new System.Windows.Forms.TextBox();
			this.txtUrl = new System.Windows.Forms.TextBox();
			this.grpAuthor = new System.Windows.Forms.GroupBox();
			this.lblAuthor = new System.Windows.Forms.Label();
			this.lblAuthorEmail = new System.Windows.Forms.Label();
			this.lblAuthorNickname = new System.Windows.Forms.Label();
			this.lblAuthorUrl = new System.Windows.Forms.Label();
			this.txtAuthor = new System.Windows.Forms.TextBox();
			this.txtAuthorEmail = new System.Windows.Forms.TextBox();
			this.txtAuthorNickname = new System.Windows.Forms.TextBox();
			this.txtAuthorUrl = new System.Windows.Forms.TextBox();
			this.cmdOK = new System.Windows.Forms.Button();
			this.cmdCancel = new System.Windows.Forms.Button();
			this.grpAuthor.SuspendLayout();
			this.SuspendLayout();
			// 
			// lblName
			// 
			this.lblName.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lblName.Location = new System.Drawing.Point(8, 11);
			this.lblName.Name = "lblName";
			this.lblName.Size = new System.Drawing.Size(80, 16);
			this.lblName.TabIndex = 10;
			this.lblName.Text = "Name:";
			// 
			// lblDescription
			// 
			this.lblDescription.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lblDescription.Location = new System.Drawing.Point(8, 39);
			this.lblDescription.Name = "lblDescription";
			this.lblDescription.Size = new System.Drawing.Size(80, 16);
			this.lblDescription.TabIndex = 11;
			this.lblDescription.Text = "Description:";
			// 
			// lblUrl
			// 
			this.lblUrl.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lblUrl.Location = new System.Drawing.Point(8, 123);
			this.lblUrl.Name = "lblUrl";
			this.lblUrl.Size = new System.Drawing.Size(80, 16);
			this.lblUrl.TabIndex = 12;
			this.lblUrl.Text = "Browse URL:";
			// 
			// txtName
			// 
			this.txtName.Location = new System.Drawing.Point(96, 8);
			this.txtName.Name = "txtName";
			this.txtName.Size = new System.Drawing.Size(296, 21);
			this.txtName.TabIndex = 0;
			this.txtName.Text = "";
			// 
			// txtDescription
			// 
			this.txtDescription.AcceptsReturn = true;
			this.txtDescription.Location = new System.Drawing.Point(96, 36);
			this.txtDescription.Multiline = true;
			this.txtDescription.Name = "txtDescription";
			this.txtDescription.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.txtDescription.Size = new System.Drawing.Size(296, 76);
			this.txtDescription.TabIndex = 1;
			this.txtDescription.Text = "";
			// 
			// txtUrl
			// 
			this.txtUrl.Location = new System.Drawing.Point(96, 120);
			this.txtUrl.Name = "txtUrl";
			this.txtUrl.Size = new System.Drawing.Size(296, 21);
			this.txtUrl.TabIndex = 2;
			this.txtUrl.Text = "";
			// 
			// grpAuthor
			// 
			this.grpAuthor.Controls.Add(this.txtAuthorUrl);
			this.grpAuthor.Controls.Add(this.txtAuthorNickname);
			this.grpAuthor.Controls.Add(this.txtAuthorEmail);
			this.grpAuthor.Controls.Add(this.txtAuthor);
			this.grpAuthor.Controls.Add(this.lblAuthorUrl);
			this.grpAuthor.Controls.Add(this.lblAuthorNickname);
			this.grpAuthor.Controls.Add(this.lblAuthorEmail);
			this.grpAuthor.Controls.Add(this.lblAuthor);
			this.grpAuthor.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.grpAuthor.Location = new System.Drawing.Point(8, 150);
			this.grpAuthor.Name = "grpAuthor";
			this.grpAuthor.Size = new System.Drawing.Size(384, 128);
			this.grpAuthor.TabIndex = 3;
			this.grpAuthor.TabStop = false;
			this.grpAuthor.Text = "Author";
			// 
			// lblAuthor
			// 
			this.lblAuthor.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lblAuthor.Location = new System.Drawing.Point(8, 23);
			this.lblAuthor.Name = "lblAuthor";
			this.lblAuthor.Size = new System.Drawing.Size(72, 16);
			this.lblAuthor.TabIndex = 4;
			this.lblAuthor.Text = "Name:";
			// 
			// lblAuthorEmail
			// 
			this.lblAuthorEmail.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lblAuthorEmail.Location = new System.Drawing.Point(8, 49);
			this.lblAuthorEmail.Name = "lblAuthorEmail";
			this.lblAuthorEmail.Size = new System.Drawing.Size(72, 16);
			this.lblAuthorEmail.TabIndex = 5;
			this.lblAuthorEmail.Text = "E-mail:";
			// 
			// lblAuthorNickname
			// 
			this.lblAuthorNickname.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lblAuthorNickname.Location = new System.Drawing.Point(8, 75);
			this.lblAuthorNickname.Name = "lblAuthorNickname";
			this.lblAuthorNickname.Size = new System.Drawing.Size(72, 16);
			this.lblAuthorNickname.TabIndex = 6;
			this.lblAuthorNickname.Text = "Nickname:";
			// 
			// lblAuthorUrl
			// 
			this.lblAuthorUrl.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lblAuthorUrl.Location = new System.Drawing.Point(8, 101);
			this.lblAuthorUrl.Name = "lblAuthorUrl";
			this.lblAuthorUrl.Size = new System.Drawing.Size(72, 16);
			this.lblAuthorUrl.TabIndex = 7;
			this.lblAuthorUrl.Text = "URL:";
			// 
			// txtAuthor
			// 
			this.txtAuthor.Location = new System.Drawing.Point(88, 20);
			this.txtAuthor.Name = "txtAuthor";
			this.txtAuthor.Size = new System.Drawing.Size(288, 21);
			this.txtAuthor.TabIndex = 0;
			this.txtAuthor.Text = "";
			// 
			// txtAuthorEmail
			// 
			this.txtAuthorEmail.Location = new System.Drawing.Point(88, 46);
			this.txtAuthorEmail.Name = "txtAuthorEmail";
			this.txtAuthorEmail.Size = new System.Drawing.Size(288, 21);
			this.txtAuthorEmail.TabIndex = 1;
			this.txtAuthorEmail.Text = "";
			// 
			// txtAuthorNickname
			// 
			this.txtAuthorNickname.Location = new System.Drawing.Point(88, 72);
			this.txtAuthorNickname.Name = "txtAuthorNickname";
			this.txtAuthorNickname.Size = new System.Drawing.Size(288, 21);
			this.txtAuthorNickname.TabIndex = 2;
			this.txtAuthorNickname.Text = "";
			// 
			// txtAuthorUrl
			// 
			this.txtAuthorUrl.Location = new System.Drawing.Point(88, 98);
			this.txtAuthorUrl.Name = "txtAuthorUrl";
			this.txtAuthorUrl.Size = new System.Drawing.Size(288, 21);
			this.txtAuthorUrl.TabIndex = 3;
			this.txtAuthorUrl.Text = "";
			// 
			// cmdOK
			// 
			this.cmdOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.cmdOK.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.cmdOK.Location = new System.Drawing.Point(240, 288);
			this.cmdOK.Name = "cmdOK";
			this.cmdOK.Size = new System.Drawing.Size(72, 24);
			this.cmdOK.TabIndex = 4;
			this.cmdOK.Text = "OK";
			// 
			// cmdCancel
			// 
			this.cmdCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cmdCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.cmdCancel.Location = new System.Drawing.Point(320, 288);
			this.cmdCancel.Name = "cmdCancel";
			this.cmdCancel.Size = new System.Drawing.Size(72, 24);
			this.cmdCancel.TabIndex = 5;
			this.cmdCancel.Text = "Cancel";
			this.cmdCancel.Click += new System.EventHandler(this.cmdCancel_Click);
			// 
			// DescriptionDialog
			// 
			this.AcceptButton = this.cmdOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
			this.CancelButton = this.cmdCancel;
			this.ClientSize = new System.Drawing.Size(400, 320);
			this.Controls.Add(this.cmdCancel);
			this.Controls.Add(this.cmdOK);
			this.Controls.Add(this.grpAuthor);
			this.Controls.Add(this.txtUrl);
			this.Controls.Add(this.txtDescription);
			this.Controls.Add(this.txtName);
			this.Controls.Add(this.lblUrl);
			this.Controls.Add(this.lblDescription);
			this.Controls.Add(this.lblName);
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DescriptionDialog";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Description";
			this.grpAuthor.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Runs before the form closes with DialogResult.Cancel. Nothing resets the flag, so a
		/// reused instance keeps reporting Cancel after one cancel.
		/// </summary>
		private void cmdCancel_Click(object sender, System.EventArgs e)
		{
			Cancel = true;
		}
	}
}
