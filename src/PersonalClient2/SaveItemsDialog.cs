/*
 * Asks which items to save: Value fills a checked list with every entry ticked, and the caller
 * reads SelectedIndices after the form closes. OK returns DialogResult.OK. The Cancel button, or
 * Esc through CancelButton, returns DialogResult.Cancel and also sets Cancel, but the title-bar
 * close box leaves Cancel false.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Galvirel.Applications.PowerBlog.PersonalClient2
{
	/// <summary>
	/// "Save changes to the following items?": one ticked row per item; the caller saves the
	/// items at SelectedIndices.
	/// </summary>
	public class SaveItemsDialog : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label lblPrompt;
		private System.Windows.Forms.CheckedListBox lstItems;
		private System.Windows.Forms.Button cmdOK;
		private System.Windows.Forms.Button cmdCancel;
		/// <summary>
		/// Only cmdCancel_Click sets this.
		/// </summary>
		public bool Cancel = false;
		private System.ComponentModel.Container components = null;

		public SaveItemsDialog()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Replaces all rows, one per string in array order, so duplicates give separate rows and
		/// an empty array gives an empty list.
		/// </summary>
		public string[] Value
		{
			set
			{
				lstItems.Items.Clear();
				foreach (string s in value)
					lstItems.Items.Add(s, true);
			}
		}

		/// <summary>
		/// Gives zero-based positions into the array last given to Value, read live from the list.
		/// For example, with {"a","b","c"} and b unticked, it holds 0 and 2.
		/// </summary>
		public CheckedListBox.CheckedIndexCollection SelectedIndices
		{
			get
			{
				return lstItems.CheckedIndices;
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
			this.lstItems = new System.Windows.Forms.CheckedListBox();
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
			this.lblPrompt.Text = "Save changes to the following items?";
			// 
			// lstItems
			// 
			this.lstItems.CheckOnClick = true;
			this.lstItems.Location = new System.Drawing.Point(8, 28);
			this.lstItems.Name = "lstItems";
			this.lstItems.Size = new System.Drawing.Size(304, 132);
			this.lstItems.TabIndex = 0;
			// 
			// cmdOK
			// 
			this.cmdOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.cmdOK.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.cmdOK.Location = new System.Drawing.Point(160, 170);
			this.cmdOK.Name = "cmdOK";
			this.cmdOK.Size = new System.Drawing.Size(72, 24);
			this.cmdOK.TabIndex = 1;
			this.cmdOK.Text = "OK";
			// 
			// cmdCancel
			// 
			this.cmdCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cmdCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.cmdCancel.Location = new System.Drawing.Point(240, 170);
			this.cmdCancel.Name = "cmdCancel";
			this.cmdCancel.Size = new System.Drawing.Size(72, 24);
			this.cmdCancel.TabIndex = 2;
			this.cmdCancel.Text = "Cancel";
			this.cmdCancel.Click += new System.EventHandler(this.cmdCancel_Click);
			// 
			// SaveItemsDialog
			// 
			this.AcceptButton = this.cmdOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
			this.CancelButton = this.cmdCancel;
			this.ClientSize = new System.Drawing.Size(320, 202);
			this.Controls.Add(this.cmdCancel);
			this.Controls.Add(this.cmdOK);
			this.Controls.Add(this.lstItems);
			this.Controls.Add(this.lblPrompt);
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SaveItemsDialog";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "PowerBlog";
			this.ResumeLayout(false);

		}
		#endregion

		private void cmdCancel_Click(object sender, System.EventArgs e)
		{
			Cancel = true;
		}
	}
}
