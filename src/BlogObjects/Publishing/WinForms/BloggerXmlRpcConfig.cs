/*
 * Edits a plop's server URL, login, password and blogId setting in four text boxes. LoadValues
 * copies the plop's current values in at construction and on Cancel. Save writes them back and
 * raises ConfigSaved. ShowDialog hosts the control in a fixed modal form.
 */
namespace Galvirel.Applications.PowerBlog.BlogObjects.Publishing.WinForms
{
	using System;
	using System.Windows.Forms;

	/// <summary>
	/// The settings of a BloggerXmlRpc plop: server URL, login and blog id. Save writes them to the plop, Cancel reloads them.
	/// </summary>
	public class BloggerXmlRpcConfig : System.Windows.Forms.UserControl, IPlopConfigForm
	{
		private System.Windows.Forms.Label lblUrl;
		private System.Windows.Forms.Label lblLoginId;
		private System.Windows.Forms.Label lblPassword;
		private System.Windows.Forms.Label lblBlogId;
		private System.Windows.Forms.TextBox txtUrl;
		private System.Windows.Forms.TextBox txtLoginId;
		private System.Windows.Forms.TextBox txtPassword;
		private System.Windows.Forms.TextBox txtBlogId;
		private System.Windows.Forms.Button cmdSave;
		private System.Windows.Forms.Button cmdCancel;
		private Plop plop;

		/// <summary>
		/// Subscriptions to the script and template editor events are discarded, so these events
		/// never fire from this control.
		/// </summary>
		public event DescribedEventHandler ShowScriptEditor { add { } remove { } }
		public event DescribedEventHandler ShowTemplateEditor { add { } remove { } }
		public event EventHandler ConfigSaved;

		public BloggerXmlRpcConfig(Plop plop)
		{
			InitializeComponent();
			this.plop = plop;
			LoadValues();
		}

		public Plop Plop
		{
			get { return plop; }
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.lblUrl = new System.Windows.Forms.Label();
			this.lblLoginId = new System.Windows.Forms.Label();
			this.lblPassword = new System.Windows.Forms.Label();
			this.lblBlogId = new System.Windows.Forms.Label();
			this.txtUrl = new System.Windows.Forms.TextBox();
			this.txtLoginId = new System.Windows.Forms.TextBox();
			this.txtPassword = new System.Windows.Forms.TextBox();
			this.txtBlogId = new System.Windows.Forms.TextBox();
			this.cmdSave = new System.Windows.Forms.Button();
			this.cmdCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lblUrl
			// 
			this.lblUrl.Location = new System.Drawing.Point(8, 11);
			this.lblUrl.Name = "lblUrl";
			this.lblUrl.Size = new System.Drawing.Size(80, 16);
			this.lblUrl.Text = "Server URL:";
			// 
			// txtUrl
			// 
			this.txtUrl.Location = new System.Drawing.Point(96, 8);
			this.txtUrl.Name = "txtUrl";
			this.txtUrl.Size = new System.Drawing.Size(208, 20);
			this.txtUrl.TabIndex = 0;
			// 
			// lblLoginId
			// 
			this.lblLoginId.Location = new System.Drawing.Point(8, 39);
			this.lblLoginId.Name = "lblLoginId";
			this.lblLoginId.Size = new System.Drawing.Size(80, 16);
			this.lblLoginId.Text = "User name:";
			// 
			// txtLoginId
			// 
			this.txtLoginId.Location = new System.Drawing.Point(96, 36);
			this.txtLoginId.Name = "txtLoginId";
			this.txtLoginId.Size = new System.Drawing.Size(208, 20);
			this.txtLoginId.TabIndex = 1;
			// 
			// lblPassword
			// 
			this.lblPassword.Location = new System.Drawing.Point(8, 67);
			this.lblPassword.Name = "lblPassword";
			this.lblPassword.Size = new System.Drawing.Size(80, 16);
			this.lblPassword.Text = "Password:";
			// 
			// txtPassword
			// 
			this.txtPassword.Location = new System.Drawing.Point(96, 64);
			this.txtPassword.Name = "txtPassword";
			this.txtPassword.PasswordChar = '*';
			this.txtPassword.Size = new System.Drawing.Size(208, 20);
			this.txtPassword.TabIndex = 2;
			// 
			// lblBlogId
			// 
			this.lblBlogId.Location = new System.Drawing.Point(8, 95);
			this.lblBlogId.Name = "lblBlogId";
			this.lblBlogId.Size = new System.Drawing.Size(80, 16);
			this.lblBlogId.Text = "Blog id:";
			// 
			// txtBlogId
			// 
			this.txtBlogId.Location = new System.Drawing.Point(96, 92);
			this.txtBlogId.Name = "txtBlogId";
			this.txtBlogId.Size = new System.Drawing.Size(208, 20);
			this.txtBlogId.TabIndex = 3;
			// 
			// cmdSave
			// 
			this.cmdSave.Location = new System.Drawing.Point(148, 124);
			this.cmdSave.Name = "cmdSave";
			this.cmdSave.TabIndex = 4;
			this.cmdSave.Text = "Save";
			this.cmdSave.Click += new System.EventHandler(this.cmdSave_Click);
			// 
			// cmdCancel
			// 
			this.cmdCancel.Location = new System.Drawing.Point(229, 124);
			this.cmdCancel.Name = "cmdCancel";
			this.cmdCancel.TabIndex = 5;
			this.cmdCancel.Text = "Cancel";
			this.cmdCancel.Click += new System.EventHandler(this.cmdCancel_Click);
			// 
			// BloggerXmlRpcConfig
			// 
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.cmdCancel,
																		  this.cmdSave,
																		  this.txtBlogId,
																		  this.lblBlogId,
																		  this.txtPassword,
																		  this.lblPassword,
																		  this.txtLoginId,
																		  this.lblLoginId,
																		  this.txtUrl,
																		  this.lblUrl});
			this.Name = "BloggerXmlRpcConfig";
			this.Size = new System.Drawing.Size(312, 156);
			this.ResumeLayout(false);

		}
		#endregion

		private void LoadValues()
		{
			txtUrl.Text = plop.Url;
			// May show a session login or password rather than the saved one.
			txtLoginId.Text = plop.LoginId;
			txtPassword.Text = plop.Password.DecodedValue;
			txtBlogId.Text = plop.Settings["blogId"];
		}

		private void cmdSave_Click(object sender, EventArgs e)
		{
			plop.Url = txtUrl.Text;
			// These setters drop any session login and password, so the values typed here become
			// the saved ones.
			plop.LoginId = txtLoginId.Text;
			plop.Password.DecodedValue = txtPassword.Text;
			plop.Settings["blogId"] = txtBlogId.Text;
			if (ConfigSaved != null)
				ConfigSaved(this, EventArgs.Empty);
		}

		private void cmdCancel_Click(object sender, EventArgs e)
		{
			LoadValues();
		}

		/// <summary>
		/// Shows the settings in a modal window: Save closes it with OK, Cancel with Cancel.
		/// </summary>
		internal static DialogResult ShowDialog(Plop plop, IWin32Window owner)
		{
			// The using block disposes the form, and the control in it, after ShowDialog returns.
			using (Form f = new Form())
			{
				BloggerXmlRpcConfig c = new BloggerXmlRpcConfig(plop);
				// A click on either button closes the modal form with its DialogResult, and the
				// Click handlers still run, so Save writes the values and Cancel reloads them.
				c.cmdSave.DialogResult = DialogResult.OK;
				c.cmdCancel.DialogResult = DialogResult.Cancel;
				f.Text = "Configuration: " + plop.Name;
				// Sizes the window's client area to fit the control.
				f.ClientSize = c.Size;
				f.Controls.Add(c);
				f.AcceptButton = c.cmdSave;
				f.CancelButton = c.cmdCancel;
				f.FormBorderStyle = FormBorderStyle.FixedDialog;
				f.MaximizeBox = false;
				f.MinimizeBox = false;
				f.ShowInTaskbar = false;
				f.StartPosition = FormStartPosition.CenterParent;
				return f.ShowDialog(owner);
			}
		}
	}
}
