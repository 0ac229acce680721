/*
 * Options dialog that edits four UserConfig flags and nine App sound paths. The constructor copies
 * the current values into the controls, reading each sound through reflection on a static App
 * property. The sound combo box picks which path the shared text box shows, and edits to the box
 * go into soundFiles. Only cmdOK_Click writes anything back, again by reflection, so Cancel
 * discards every change.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Galvirel.Applications.PowerBlog.PersonalClient2
{
	/// <summary>
	/// Tools > Options: the UserConfig start-up and saving flags and the App sound files. OK saves
	/// them; Cancel changes nothing.
	/// </summary>
	public class OptionsDialog : System.Windows.Forms.Form
	{
		private System.Windows.Forms.CheckBox chkAutoSaveBlogs;
		private System.Windows.Forms.CheckBox chkAutoUpdate;
		private System.Windows.Forms.CheckBox chkAutoInstallPlopUpdates;
		private System.Windows.Forms.CheckBox chkPlayStartupSound;
		private System.Windows.Forms.GroupBox grpSounds;
		private System.Windows.Forms.Label lblSoundEvent;
		private System.Windows.Forms.Label lblSoundFile;
		private System.Windows.Forms.ComboBox cboSound;
		private System.Windows.Forms.TextBox txtSoundFile;
		private System.Windows.Forms.Button cmdBrowseSound;
		private System.Windows.Forms.Button cmdOK;
		private System.Windows.Forms.Button cmdCancel;
		/// <summary>
		/// Each name N is the App property "N" + "Sound"; soundFiles holds the edited paths.
		/// </summary>
		private static readonly string[] SoundNames = {"Startup", "BeginPublish", "ArticlePublishSuccess", "ArticlePublishSemiSuccess", "ArticlePublishFail", "BlogPublishSuccess", "BlogPublishSemiSuccess", "BlogPublishFail", "ImportSuccess"};
		/// <summary>
		/// Indexed like SoundNames and the cboSound items; holds each edited path until OK writes
		/// them all.
		/// </summary>
		private string[] soundFiles = new string[SoundNames.Length];
		private System.ComponentModel.Container components = null;

		public OptionsDialog()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			chkAutoSaveBlogs.Checked = UserConfig.AutoSaveBlogs;
			chkAutoUpdate.Checked = UserConfig.AutoUpdate;
			chkAutoInstallPlopUpdates.Checked = UserConfig.AutoInstallPlopUpdates;
			chkPlayStartupSound.Checked = UserConfig.PlayStartupSound;
			for (int i = 0; i < SoundNames.Length; i++)
			{
				// For example, "Startup" reads App.StartupSound. The name must match a public
				// static App property. If it doesn't, GetProperty returns null and this line
				// throws.
				soundFiles[i] = (string)typeof(App).GetProperty(SoundNames[i] + "Sound").GetValue(null, null);
				cboSound.Items.Add(SoundNames[i]);
			}
			// Selecting index 0 raises SelectedIndexChanged, which loads the first path into
			// txtSoundFile. That may raise TextChanged, which stores the same path back.
			cboSound.SelectedIndex = 0;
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
			this.chkAutoSaveBlogs = new System.Windows.Forms.CheckBox();
			this.chkAutoUpdate = new System.Windows.Forms.CheckBox();
			this.chkAutoInstallPlopUpdates = new System.Windows.Forms.CheckBox();
			this.chkPlayStartupSound = new System.Windows.Forms.CheckBox();
			this.grpSounds = new System.Windows.Forms.GroupBox();
			this.lblSoundEvent = new System.Windows.Forms.Label();
			this.lblSoundFile = new System.Windows.Forms.Label();
			this.cboSound = new System.Windows.Forms.ComboBox();
			this.txtSoundFile = new System.Windows.Forms.TextBox();
			this.cmdBrowseSound = new System.Windows.Forms.Button();
			this.cmdOK = new System.Windows.Forms.Button();
			this.cmdCancel = new System.Windows.Forms.Button();
			this.grpSounds.SuspendLayout();
			this.SuspendLayout();
			// 
			// chkAutoSaveBlogs
			// 
			this.chkAutoSaveBlogs.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkAutoSaveBlogs.Location = new System.Drawing.Point(12, 8);
			this.chkAutoSaveBlogs.Name = "chkAutoSaveBlogs";
			this.chkAutoSaveBlogs.Size = new System.Drawing.Size(372, 20);
			this.chkAutoSaveBlogs.TabIndex = 0;
			this.chkAutoSaveBlogs.Text = "Save changed blogs automatically";
			// 
			// chkAutoUpdate
			// 
			this.chkAutoUpdate.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkAutoUpdate.Location = new System.Drawing.Point(12, 30);
			this.chkAutoUpdate.Name = "chkAutoUpdate";
			this.chkAutoUpdate.Size = new System.Drawing.Size(372, 20);
			this.chkAutoUpdate.TabIndex = 1;
			this.chkAutoUpdate.Text = "Check for PowerBlog updates at start-up";
			// 
			// chkAutoInstallPlopUpdates
			// 
			this.chkAutoInstallPlopUpdates.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkAutoInstallPlopUpdates.Location = new System.Drawing.Point(12, 52);
			this.chkAutoInstallPlopUpdates.Name = "chkAutoInstallPlopUpdates";
			this.chkAutoInstallPlopUpdates.Size = new System.Drawing.Size(372, 20);
			this.chkAutoInstallPlopUpdates.TabIndex = 2;
			this.chkAutoInstallPlopUpdates.Text = "Install plop updates automatically";
			// 
			// chkPlayStartupSound
			// 
			this.chkPlayStartupSound.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkPlayStartupSound.Location = new System.Drawing.Point(12, 74);
			this.chkPlayStartupSound.Name = "chkPlayStartupSound";
			this.chkPlayStartupSound.Size = new System.Drawing.Size(372, 20);
			this.chkPlayStartupSound.TabIndex = 3;
			this.chkPlayStartupSound.Text = "Play the start-up sound";
			// 
			// grpSounds
			// 
			this.grpSounds.Controls.Add(this.cmdBrowseSound);
			this.grpSounds.Controls.Add(this.txtSoundFile);
			this.grpSounds.Controls.Add(this.cboSound);
			this.grpSounds.Controls.Add(this.lblSoundFile);
			this.grpSounds.Controls.Add(this.lblSoundEvent);
			this.grpSounds.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.grpSounds.Location = new System.Drawing.Point(8, 102);
			this.grpSounds.Name = "grpSounds";
			this.grpSounds.Size = new System.Drawing.Size(384, 80);
			this.grpSounds.TabIndex = 4;
			this.grpSounds.TabStop = false;
			this.grpSounds.Text = "Sounds";
			// 
			// lblSoundEvent
			// 
			this.lblSoundEvent.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lblSoundEvent.Location = new System.Drawing.Point(8, 23);
			this.lblSoundEvent.Name = "lblSoundEvent";
			this.lblSoundEvent.Size = new System.Drawing.Size(48, 16);
			this.lblSoundEvent.TabIndex = 3;
			this.lblSoundEvent.Text = "Event:";
			// 
			// lblSoundFile
			// 
			this.lblSoundFile.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lblSoundFile.Location = new System.Drawing.Point(8, 51);
			this.lblSoundFile.Name = "lblSoundFile";
			this.lblSoundFile.Size = new System.Drawing.Size(48, 16);
			this.lblSoundFile.TabIndex = 4;
			this.lblSoundFile.Text = "File:";
			// 
			// cboSound
			// 
			this.cboSound.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboSound.Location = new System.Drawing.Point(64, 20);
			this.cboSound.Name = "cboSound";
			this.cboSound.Size = new System.Drawing.Size(312, 21);
			this.cboSound.TabIndex = 0;
			this.cboSound.SelectedIndexChanged += new System.EventHandler(this.cboSound_SelectedIndexChanged);
			// 
			// txtSoundFile
			// 
			this.txtSoundFile.Location = new System.Drawing.Point(64, 48);
			this.txtSoundFile.Name = "txtSoundFile";
			this.txtSoundFile.Size = new System.Drawing.Size(240, 21);
			this.txtSoundFile.TabIndex = 1;
			this.txtSoundFile.Text = "";
			this.txtSoundFile.TextChanged += new System.EventHandler(this.txtSoundFile_TextChanged);
			// 
			// cmdBrowseSound
			// 
			this.cmdBrowseSound.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.cmdBrowseSound.Location = new System.Drawing.Point(312, 47);
			this.cmdBrowseSound.Name = "cmdBrowseSound";
			this.cmdBrowseSound.Size = new System.Drawing.Size(64, 24);
			this.cmdBrowseSound.TabIndex = 2;
			this.cmdBrowseSound.Text = "Browse...";
			this.cmdBrowseSound.Click += new System.EventHandler(this.cmdBrowseSound_Click);
			// 
			// cmdOK
			// 
			this.cmdOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.cmdOK.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.cmdOK.Location = new System.Drawing.Point(240, 192);
			this.cmdOK.Name = "cmdOK";
			this.cmdOK.Size = new System.Drawing.Size(72, 24);
			this.cmdOK.TabIndex = 5;
			this.cmdOK.Text = "OK";
			this.cmdOK.Click += new System.EventHandler(this.cmdOK_Click);
			// 
			// cmdCancel
			// 
			this.cmdCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cmdCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.cmdCancel.Location = new System.Drawing.Point(320, 192);
			this.cmdCancel.Name = "cmdCancel";
			this.cmdCancel.Size = new System.Drawing.Size(72, 24);
			this.cmdCancel.TabIndex = 6;
			this.cmdCancel.Text = "Cancel";
			// 
			// OptionsDialog
			// 
			this.AcceptButton = this.cmdOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
			this.CancelButton = this.cmdCancel;
			this.ClientSize = new System.Drawing.Size(400, 224);
			this.Controls.Add(this.cmdCancel);
			this.Controls.Add(this.cmdOK);
			this.Controls.Add(this.grpSounds);
			this.Controls.Add(this.chkPlayStartupSound);
			this.Controls.Add(this.chkAutoInstallPlopUpdates);
			this.Controls.Add(this.chkAutoUpdate);
			this.Controls.Add(this.chkAutoSaveBlogs);
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "OptionsDialog";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Options";
			this.grpSounds.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private void cboSound_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Assigning Text raises TextChanged when the text differs, which stores the shown path
			// back under the new index, so switching events loses no edits.
			txtSoundFile.Text = soundFiles[cboSound.SelectedIndex];
		}

		private void txtSoundFile_TextChanged(object sender, System.EventArgs e)
		{
			// SelectedIndex is -1 until the constructor selects item 0, and there is no slot to
			// write then.
			if (cboSound.SelectedIndex >= 0)
				soundFiles[cboSound.SelectedIndex] = txtSoundFile.Text;
		}

		private void cmdBrowseSound_Click(object sender, System.EventArgs e)
		{
			OpenFileDialog oDialog = new OpenFileDialog();
			oDialog.Filter = "Sound files (*.wav)|*.wav|All files (*.*)|*.*";
			// Any result other than Cancel takes the chosen file name. The text change then
			// updates soundFiles through TextChanged.
			if (oDialog.ShowDialog(this) != DialogResult.Cancel)
				txtSoundFile.Text = oDialog.FileName;
		}

		private void cmdOK_Click(object sender, System.EventArgs e)
		{
			UserConfig.AutoSaveBlogs = chkAutoSaveBlogs.Checked;
			UserConfig.AutoUpdate = chkAutoUpdate.Checked;
			UserConfig.AutoInstallPlopUpdates = chkAutoInstallPlopUpdates.Checked;
			UserConfig.PlayStartupSound = chkPlayStartupSound.Checked;
			// Writes all nine paths, changed or not, through the same reflected properties, which
			// must therefore have setters.
			for (int i = 0; i < SoundNames.Length; i++)
				typeof(App).GetProperty(SoundNames[i] + "Sound").SetValue(null, soundFiles[i], null);
		}
	}
}
