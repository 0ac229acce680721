/*
 * Dialog that asks whether to create a new blog or open an existing blog file. The caller shows
 * it, checks DialogResult or the Cancel flag, then reads Value. Nobd names the two outcomes, and
 * Value maps the radio buttons onto them.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Galvirel.Applications.PowerBlog.PersonalClient2
{
	/// <summary>
	/// The choice made in NewOrOpenBlogDialog.
	/// </summary>
	public enum Nobd
	{
		NewBlog,
		OpenBlog
	}

	/// <summary>
	/// "Add Blog": create a new blog or open an existing blog file.
	/// </summary>
	public class NewOrOpenBlogDialog : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label lblPrompt;
		private System.Windows.Forms.RadioButton rdoNew;
		private System.Windows.Forms.RadioButton rdoOpen;
		private System.Windows.Forms.Button cmdOK;
		private System.Windows.Forms.Button cmdCancel;
		/// <summary>
		/// Only cmdCancel_Click sets this.
		/// </summary>
		public bool Cancel = false;
		private System.ComponentModel.Container components = null;

		public NewOrOpenBlogDialog()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// rdoNew starts checked and both buttons share one parent, so one of them is always
		/// checked. Anything but rdoOpen counts as NewBlog, including after Cancel.
		/// </summary>
		public Nobd Value
		{
			get
			{
				return rdoOpen.Checked ? Nobd.OpenBlog : Nobd.NewBlog;
			}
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
			this.lblPrompt = new System.Windows.Forms.Label();
			this.rdoNew = new System.Windows.Forms.RadioButton();
			this.rdoOpen = new System.Windows.Forms.RadioButton();
			this.cmdOK = new System.Windows.Forms.Button();
			this.cmdCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lblPrompt
			// 
			this.lblPrompt.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lblPrompt.Location = new System.Drawing.Point(8, 8);
			this.lblPrompt.Name = "lblPrompt";
			this.lblPrompt.Size = new System.Drawing.Size(264, 16);
			this.lblPrompt.TabIndex = 4;
			this.lblPrompt.Text = "What would you like to do?";
			// 
			// rdoNew
			// 
			this.rdoNew.Checked = true;
			this.rdoNew.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.rdoNew.Location = new System.Drawing.Point(16, 30);
			this.rdoNew.Name = "rdoNew";
			this.rdoNew.Size = new System.Drawing.Size(256, 20);
			this.rdoNew.TabIndex = 0;
			this.rdoNew.TabStop = true;
			this.rdoNew.Text = "Create a new blog";
			// 
			// rdoOpen
			// 
			this.rdoOpen.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.rdoOpen.Location = new System.Drawing.Point(16, 54);
			this.rdoOpen.Name = "rdoOpen";
			this.rdoOpen.Size = new System.Drawing.Size(256, 20);
			this.rdoOpen.TabIndex = 1;
			this.rdoOpen.Text = "Open an existing blog file";
			// 
			// cmdOK
			// 
			this.cmdOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.cmdOK.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.cmdOK.Location = new System.Drawing.Point(120, 86);
			this.cmdOK.Name = "cmdOK";
			this.cmdOK.Size = new System.Drawing.Size(72, 24);
			this.cmdOK.TabIndex = 2;
			this.cmdOK.Text = "OK";
			// 
			// cmdCancel
			// 
			this.cmdCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cmdCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.cmdCancel.Location = new System.Drawing.Point(200, 86);
			this.cmdCancel.Name = "cmdCancel";
			this.cmdCancel.Size = new System.Drawing.Size(72, 24);
			this.cmdCancel.TabIndex = 3;
			this.cmdCancel.Text = "Cancel";
			this.cmdCancel.Click += new System.EventHandler(this.cmdCancel_Click);
			// 
			// NewOrOpenBlogDialog
			// 
			this.AcceptButton = this.cmdOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
			this.CancelButton = this.cmdCancel;
			this.ClientSize = new System.Drawing.Size(280, 118);
			this.Controls.Add(this.cmdCancel);
			this.Controls.Add(this.cmdOK);
			this.Controls.Add(this.rdoOpen);
			this.Controls.Add(this.rdoNew);
			this.Controls.Add(this.lblPrompt);
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "NewOrOpenBlogDialog";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Add Blog";
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Sets the flag the caller reads; OK leaves it false. The flag is never reset on a reused
		/// instance.
		/// </summary>
		private void cmdCancel_Click(object sender, System.EventArgs e)
		{
			Cancel = true;
		}
	}
}
