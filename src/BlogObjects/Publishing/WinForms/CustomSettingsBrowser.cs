// The script engine (MS Script Control / IE scripting) is a plain stand-in here: ExecScript runs
// nothing, and the control shows its InitialHtml as text.
using System;
using System.Windows.Forms;

namespace Galvirel.Applications.PowerBlog.BlogObjects.Publishing.WinForms
{
	/// <summary>A plop's settings tab in the article editor.</summary>
	public class CustomSettingsBrowser : System.Windows.Forms.UserControl
	{
		private System.Windows.Forms.TextBox txtHtml;
		private Plop plop;
		private Blog blog;
		private Article article;
		private Script showScript;
		private Script saveScript;

		public CustomSettingsBrowser()
		{
			InitializeComponent();
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.txtHtml = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			this.txtHtml.Dock = System.Windows.Forms.DockStyle.Fill;
			this.txtHtml.Multiline = true;
			this.txtHtml.ReadOnly = true;
			this.txtHtml.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.txtHtml.Name = "txtHtml";
			this.Controls.Add(this.txtHtml);
			this.Name = "CustomSettingsBrowser";
			this.Size = new System.Drawing.Size(400, 300);
			this.ResumeLayout(false);
		}
		#endregion

		public string InitialHtml
		{
			set { txtHtml.Text = value == null ? "" : value; }
		}

		public Plop Plop { get { return plop; } set { plop = value; } }
		public Blog Blog { get { return blog; } set { blog = value; } }
		public Article Article { get { return article; } set { article = value; } }
		public Script ShowScript { get { return showScript; } set { showScript = value; } }
		public Script SaveScript { get { return saveScript; } set { saveScript = value; } }

		/// <summary>Runs nothing (no script engine).</summary>
		public void ExecScript(Script script)
		{
		}
	}
}
