/*
 * Dialog that shows one blog's publishing switch, the publishing switch of each of its plops and
 * its default plop, and writes edits back to the blog on OK. The Blog setter must run before the
 * form is shown. It fills a combo box whose index 0 is "(none)" and whose index i+1 is plop i, and
 * a checked list whose index i is plop i. cmdOK_Click relies on that alignment with blog.Plops to
 * map each control back to its plop. Only the OK handler writes to the blog, so Cancel leaves it
 * as it was.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Galvirel.Applications.PowerBlog.BlogObjects;
using Galvirel.Applications.PowerBlog.BlogObjects.Publishing;

namespace Galvirel.Applications.PowerBlog.PersonalClient2
{
	/// <summary>
	/// Blog > Configuration: publishing on/off for the blog and each of its plops, and the default
	/// plop. OK writes the changes to the blog.
	/// </summary>
	public class BlogConfig : System.Windows.Forms.Form
	{
		private System.Windows.Forms.CheckBox chkPublishEnabled;
		private System.Windows.Forms.Label lblDefaultPlop;
		private System.Windows.Forms.ComboBox cboDefaultPlop;
		private System.Windows.Forms.Label lblPlops;
		private System.Windows.Forms.CheckedListBox lstPlops;
		private System.Windows.Forms.Button cmdOK;
		private System.Windows.Forms.Button cmdCancel;
		/// <summary>
		/// Set by the Blog setter; cmdOK_Click reads it directly, so the setter has to run before
		/// OK is pressed.
		/// </summary>
		private Blog blog = null;
		private System.ComponentModel.Container components = null;

		public BlogConfig()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Setting the blog fills the form from it; the default plop list starts with "(none)".
		/// </summary>
		public Blog Blog
		{
			set
			{
				blog = value;
				this.Text = "Blog Configuration - " + blog.Name;
				chkPublishEnabled.Checked = blog.PublishEnabled;
				cboDefaultPlop.Items.Clear();
				lstPlops.Items.Clear();
				cboDefaultPlop.Items.Add("(none)");
				cboDefaultPlop.SelectedIndex = 0;
				for (int i = 0; i < blog.Plops.Count; i++)
				{
					cboDefaultPlop.Items.Add(blog.Plops[i].Name);
					lstPlops.Items.Add(blog.Plops[i].Name, blog.Plops[i].PublishEnabled);
					// If no plop equals DefaultPlop, for example when it is null, "(none)" at
					// index 0 stays selected; with plops A and B and default B, B is i=1, so index
					// 2 is selected.
					if (blog.Plops[i] == blog.DefaultPlop)
						cboDefaultPlop.SelectedIndex = i + 1;
				}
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
			this.chkPublishEnabled = new System.Windows.Forms.CheckBox();
			this.lblDefaultPlop = new System.Windows.Forms.Label();
			this.cboDefaultPlop = new System.Windows.Forms.ComboBox();
			this.lblPlops = new System.Windows.Forms.Label();
			this.lstPlops = new System.Windows.Forms.CheckedListBox();
			this.cmdOK = new System.Windows.Forms.Button();
			this.cmdCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// chkPublishEnabled
			// 
			this.chkPublishEnabled.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkPublishEnabled.Location = new System.Drawing.Point(8, 8);
			this.chkPublishEnabled.Name = "chkPublishEnabled";
			this.chkPublishEnabled.Size = new System.Drawing.Size(304, 20);
			this.chkPublishEnabled.TabIndex = 0;
			this.chkPublishEnabled.Text = "Publishing enabled for this blog";
			// 
			// lblDefaultPlop
			// 
			this.lblDefaultPlop.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lblDefaultPlop.Location = new System.Drawing.Point(8, 39);
			this.lblDefaultPlop.Name = "lblDefaultPlop";
			this.lblDefaultPlop.Size = new System.Drawing.Size(80, 16);
			this.lblDefaultPlop.TabIndex = 5;
			this.lblDefaultPlop.Text = "Default plop:";
			// 
			// cboDefaultPlop
			// 
			this.cboDefaultPlop.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboDefaultPlop.Location = new System.Drawing.Point(96, 36);
			this.cboDefaultPlop.Name = "cboDefaultPlop";
			this.cboDefaultPlop.Size = new System.Drawing.Size(216, 21);
			this.cboDefaultPlop.TabIndex = 1;
			// 
			// lblPlops
			// 
			this.lblPlops.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lblPlops.Location = new System.Drawing.Point(8, 68);
			this.lblPlops.Name = "lblPlops";
			this.lblPlops.Size = new System.Drawing.Size(304, 16);
			this.lblPlops.TabIndex = 6;
			this.lblPlops.Text = "Plops (ticked ones publish):";
			// 
			// lstPlops
			// 
			this.lstPlops.CheckOnClick = true;
			this.lstPlops.Location = new System.Drawing.Point(8, 88);
			this.lstPlops.Name = "lstPlops";
			this.lstPlops.Size = new System.Drawing.Size(304, 100);
			this.lstPlops.TabIndex = 2;
			// 
			// cmdOK
			// 
			this.cmdOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.cmdOK.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.cmdOK.Location = new System.Drawing.Point(160, 198);
			this.cmdOK.Name = "cmdOK";
			this.cmdOK.Size = new System.Drawing.Size(72, 24);
			this.cmdOK.TabIndex = 3;
			this.cmdOK.Text = "OK";
			this.cmdOK.Click += new System.EventHandler(this.cmdOK_Click);
			// 
			// cmdCancel
			// 
			this.cmdCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cmdCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.cmdCancel.Location = new System.Drawing.Point(240, 198);
			this.cmdCancel.Name = "cmdCancel";
			this.cmdCancel.Size = new System.Drawing.Size(72, 24);
			this.cmdCancel.TabIndex = 4;
			this.cmdCancel.Text = "Cancel";
			// 
			// BlogConfig
			// 
			this.AcceptButton = this.cmdOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
			this.CancelButton = this.cmdCancel;
			this.ClientSize = new System.Drawing.Size(320, 230);
			this.Controls.Add(this.cmdCancel);
			this.Controls.Add(this.cmdOK);
			this.Controls.Add(this.lstPlops);
			this.Controls.Add(this.lblPlops);
			this.Controls.Add(this.cboDefaultPlop);
			this.Controls.Add(this.lblDefaultPlop);
			this.Controls.Add(this.chkPublishEnabled);
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "BlogConfig";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Blog Configuration";
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Only values that differ are written, so the blog raises no change events for the rest.
		/// </summary>
		private void cmdOK_Click(object sender, System.EventArgs e)
		{
			if (blog.PublishEnabled != chkPublishEnabled.Checked)
				blog.PublishEnabled = chkPublishEnabled.Checked;
			for (int i = 0; i < blog.Plops.Count; i++)
			{
				// Item i of lstPlops was added for blog.Plops[i], so the indexes match only while
				// the plop list is unchanged since the setter ran.
				if (blog.Plops[i].PublishEnabled != lstPlops.GetItemChecked(i))
					blog.Plops[i].PublishEnabled = lstPlops.GetItemChecked(i);
			}
			// Undoes the +1 offset from the setter: index 2 gives blog.Plops[1], and index 0
			// ("(none)") gives null, which clears the default.
			Plop plop = cboDefaultPlop.SelectedIndex > 0 ? blog.Plops[cboDefaultPlop.SelectedIndex - 1] : null;
			if (blog.DefaultPlop != plop)
				blog.DefaultPlop = plop;
		}
	}
}
