/*
 * Fills a checked list with the library's plop types, then with one scripted plop for each .plop
 * file in the Scripted Plops folder under the application directory. It keeps the matching
 * descriptors in a parallel list, in the same order as the rows. Values maps ticked rows back
 * through that order, so rows and descriptors must be added in step.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Galvirel.Applications.PowerBlog.BlogObjects.Publishing;

namespace Galvirel.Applications.PowerBlog.PersonalClient2
{
	/// <summary>
	/// Lets the user tick the plop types to add to a blog: the library's plop types and the
	/// scripted plops imported into AppDir\Scripted Plops.
	/// </summary>
	public class AddPlopDialog : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label lblPrompt;
		private System.Windows.Forms.CheckedListBox lstPlopTypes;
		private System.Windows.Forms.Button cmdOK;
		private System.Windows.Forms.Button cmdCancel;
		/// <summary>
		/// The descriptors, in the order of the list's rows.
		/// </summary>
		private ArrayList descriptors = new ArrayList();
		private System.ComponentModel.Container components = null;

		public AddPlopDialog()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			foreach (PlopTypeDescriptor ptd in PlopTypeDescriptor.PlopTypes)
			{
				descriptors.Add(ptd);
				lstPlopTypes.Items.Add(ptd.UsageName);
			}
			string dir = Path.Combine(App.AppDir, "Scripted Plops");
			if (Directory.Exists(dir))
			{
				// A missing folder leaves just the library types. Each descriptor holds the file's
				// full path after the "CustomScriptedPlop:" prefix, and the file name without
				// extension labels the row.
				foreach (string file in Directory.GetFiles(dir, "*.plop"))
				{
					descriptors.Add(new PlopTypeDescriptor("CustomScriptedPlop:" + file));
					lstPlopTypes.Items.Add("Scripted plop: " + Path.GetFileNameWithoutExtension(file));
				}
			}
		}

		public PlopTypeDescriptor[] Values
		{
			get
			{
				// Each checked row index picks the descriptor at the same position.
				PlopTypeDescriptor[] values = new PlopTypeDescriptor[lstPlopTypes.CheckedIndices.Count];
				for (int i = 0; i < values.Length; i++)
					values[i] = (PlopTypeDescriptor)descriptors[lstPlopTypes.CheckedIndices[i]];
				return values;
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
			this.lstPlopTypes = new System.Windows.Forms.CheckedListBox();
			this.cmdOK = new System.Windows.Forms.Button();
			this.cmdCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lblPrompt
			// 
			this.lblPrompt.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lblPrompt.Location = new System.Drawing.Point(8, 8);
			this.lblPrompt.Name = "lblPrompt";
			this.lblPrompt.Size = new System.Drawing.Size(304, 16);
			this.lblPrompt.TabIndex = 3;
			this.lblPrompt.Text = "Tick the plops (publishing mechanisms) to add:";
			// 
			// lstPlopTypes
			// 
			this.lstPlopTypes.CheckOnClick = true;
			this.lstPlopTypes.Location = new System.Drawing.Point(8, 28);
			this.lstPlopTypes.Name = "lstPlopTypes";
			this.lstPlopTypes.Size = new System.Drawing.Size(304, 148);
			this.lstPlopTypes.TabIndex = 0;
			// 
			// cmdOK
			// 
			this.cmdOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.cmdOK.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.cmdOK.Location = new System.Drawing.Point(160, 186);
			this.cmdOK.Name = "cmdOK";
			this.cmdOK.Size = new System.Drawing.Size(72, 24);
			this.cmdOK.TabIndex = 1;
			this.cmdOK.Text = "OK";
			// 
			// cmdCancel
			// 
			this.cmdCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cmdCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.cmdCancel.Location = new System.Drawing.Point(240, 186);
			this.cmdCancel.Name = "cmdCancel";
			this.cmdCancel.Size = new System.Drawing.Size(72, 24);
			this.cmdCancel.TabIndex = 2;
			this.cmdCancel.Text = "Cancel";
			// 
			// AddPlopDialog
			// 
			this.AcceptButton = this.cmdOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
			this.CancelButton = this.cmdCancel;
			this.ClientSize = new System.Drawing.Size(320, 218);
			this.Controls.Add(this.cmdCancel);
			this.Controls.Add(this.cmdOK);
			this.Controls.Add(this.lstPlopTypes);
			this.Controls.Add(this.lblPrompt);
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AddPlopDialog";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Add Plop";
			this.ResumeLayout(false);

		}
		#endregion
	}
}
