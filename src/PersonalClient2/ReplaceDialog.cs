/*
 * Provides a find-and-replace window over the blogs and articles of a MainForm. It reads the
 * selected article, the selected blog and the loaded blogs through the MainForm property, and it
 * enables its inputs only when one of those is present. FindNext checks articles against a filter
 * that matches the find text in either title or body. Its position is kept in ArticleIndex and
 * BlogIndex between calls, so each Find Next or Replace continues after the previous hit.
 * ReplaceAll runs FindNext repeatedly, and ReplaceText rewrites the matched articles in place.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Galvirel.Applications.PowerBlog.BlogObjects;
using Galvirel.Applications.PowerBlog.Controls;

namespace Galvirel.Applications.PowerBlog.PersonalClient2
{
	public class ReplaceDialog : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label lblFindWhat;
		private System.Windows.Forms.Label lblReplaceWith;
		private System.Windows.Forms.ComboBox cboFind;
		private System.Windows.Forms.ComboBox cboReplace;
		private System.Windows.Forms.Button cmdFind;
		private System.Windows.Forms.Button cmdReplaceAll;
		private System.Windows.Forms.Button cmdClose;
		private System.Windows.Forms.CheckBox chkMatchCase;
		private System.Windows.Forms.CheckBox chkMatchWholeWord;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.RadioButton rdoCurrentArticle;
		private System.Windows.Forms.RadioButton rdoCurrentBlog;
		private System.Windows.Forms.RadioButton rdoAllBlogs;
		private System.Windows.Forms.CheckBox chkSearchUp;
		private System.Windows.Forms.Button cmdReplace;
		private System.Windows.Forms.Panel panel1;
		private BlogBrowser ArticleList;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Index of the next article FindNext will examine, kept between calls; ReplaceAll resets
		/// it to 0 to start a fresh pass.
		/// </summary>
		private int ArticleIndex = 0;
		/// <summary>
		/// Index into MainForm.LoadedBlogs used only by the all-blogs search; it advances together
		/// with ArticleIndex.
		/// </summary>
		private int BlogIndex = 0;
		/// <summary>
		/// Source of every search; while it is null, UpdateView disables all search inputs and
		/// scopes.
		/// </summary>
		private MainForm fMainForm = null;

		public ReplaceDialog()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Every search input and scope starts disabled until UpdateView runs, and ArticleList
		/// starts hidden with zero height until Replace All on the current blog reveals it.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ReplaceDialog));
			this.lblFindWhat = new System.Windows.Forms.Label();
			this.lblReplaceWith = new System.Windows.Forms.Label();
			this.cboFind = new System.Windows.Forms.ComboBox();
			this.cboReplace = new System.Windows.Forms.ComboBox();
			this.cmdFind = new System.Windows.Forms.Button();
			this.cmdReplace = new System.Windows.Forms.Button();
			this.cmdReplaceAll = new System.Windows.Forms.Button();
			this.cmdClose = new System.Windows.Forms.Button();
			this.chkMatchCase = new System.Windows.Forms.CheckBox();
			this.chkMatchWholeWord = new System.Windows.Forms.CheckBox();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.rdoAllBlogs = new System.Windows.Forms.RadioButton();
			this.rdoCurrentBlog = new System.Windows.Forms.RadioButton();
			this.rdoCurrentArticle = new System.Windows.Forms.RadioButton();
			this.chkSearchUp = new System.Windows.Forms.CheckBox();
			this.panel1 = new System.Windows.Forms.Panel();
			this.ArticleList = new Galvirel.Applications.PowerBlog.Controls.BlogBrowser();
			this.groupBox1.SuspendLayout();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// lblFindWhat
			// 
			this.lblFindWhat.Location = new System.Drawing.Point(8, 8);
			this.lblFindWhat.Name = "lblFindWhat";
			this.lblFindWhat.Size = new System.Drawing.Size(72, 16);
			this.lblFindWhat.TabIndex = 0;
			this.lblFindWhat.Text = "Fi&nd:";
			// 
			// lblReplaceWith
			// 
			this.lblReplaceWith.Location = new System.Drawing.Point(8, 32);
			this.lblReplaceWith.Name = "lblReplaceWith";
			this.lblReplaceWith.Size = new System.Drawing.Size(72, 16);
			this.lblReplaceWith.TabIndex = 1;
			this.lblReplaceWith.Text = "Re&place with:";
			// 
			// cboFind
			// 
			this.cboFind.Enabled = false;
			this.cboFind.Location = new System.Drawing.Point(96, 8);
			this.cboFind.Name = "cboFind";
			this.cboFind.Size = new System.Drawing.Size(232, 21);
			this.cboFind.TabIndex = 4;
			this.cboFind.Enter += new System.EventHandler(this.cboFind_Enter);
			// 
			// cboReplace
			// 
			this.cboReplace.Enabled = false;
			this.cboReplace.Location = new System.Drawing.Point(96, 32);
			this.cboReplace.Name = "cboReplace";
			this.cboReplace.Size = new System.Drawing.Size(232, 21);
			this.cboReplace.TabIndex = 5;
			this.cboReplace.Enter += new System.EventHandler(this.cboReplace_Enter);
			// 
			// cmdFind
			// 
			this.cmdFind.Enabled = false;
			this.cmdFind.Location = new System.Drawing.Point(336, 8);
			this.cmdFind.Name = "cmdFind";
			this.cmdFind.Size = new System.Drawing.Size(72, 24);
			this.cmdFind.TabIndex = 6;
			this.cmdFind.Text = "&Find Next";
			this.cmdFind.Click += new System.EventHandler(this.cmdFind_Click);
			this.cmdFind.Enter += new System.EventHandler(this.cmdFind_Enter);
			// 
			// cmdReplace
			// 
			this.cmdReplace.Enabled = false;
			this.cmdReplace.Location = new System.Drawing.Point(336, 36);
			this.cmdReplace.Name = "cmdReplace";
			this.cmdReplace.Size = new System.Drawing.Size(72, 24);
			this.cmdReplace.TabIndex = 7;
			this.cmdReplace.Text = "&Replace";
			this.cmdReplace.Click += new System.EventHandler(this.cmdReplace_Click);
			this.cmdReplace.Enter += new System.EventHandler(this.cmdReplace_Enter);
			// 
			// cmdReplaceAll
			// 
			this.cmdReplaceAll.Enabled = false;
			this.cmdReplaceAll.Location = new System.Drawing.Point(336, 64);
			this.cmdReplaceAll.Name = "cmdReplaceAll";
			this.cmdReplaceAll.Size = new System.Drawing.Size(72, 24);
			this.cmdReplaceAll.TabIndex = 8;
			this.cmdReplaceAll.Text = "Replace &All";
			this.cmdReplaceAll.Click += new System.EventHandler(this.cmdReplaceAll_Click);
			this.cmdReplaceAll.Enter += new System.EventHandler(this.cmdReplaceAll_Enter);
			// 
			// cmdClose
			// 
			this.cmdClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cmdClose.Location = new System.Drawing.Point(336, 92);
			this.cmdClose.Name = "cmdClose";
			this.cmdClose.Size = new System.Drawing.Size(72, 24);
			this.cmdClose.TabIndex = 9;
			this.cmdClose.Text = "Close";
			this.cmdClose.Click += new System.EventHandler(this.cmdClose_Click);
			// 
			// chkMatchCase
			// 
			this.chkMatchCase.Checked = true;
			this.chkMatchCase.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chkMatchCase.Enabled = false;
			this.chkMatchCase.Location = new System.Drawing.Point(8, 64);
			this.chkMatchCase.Name = "chkMatchCase";
			this.chkMatchCase.Size = new System.Drawing.Size(144, 16);
			this.chkMatchCase.TabIndex = 10;
			this.chkMatchCase.Text = "Match &case";
			this.chkMatchCase.Enter += new System.EventHandler(this.chkMatchCase_Enter);
			this.chkMatchCase.CheckedChanged += new System.EventHandler(this.chkMatchCase_CheckedChanged);
			// 
			// chkMatchWholeWord
			// 
			this.chkMatchWholeWord.Enabled = false;
			this.chkMatchWholeWord.Location = new System.Drawing.Point(8, 88);
			this.chkMatchWholeWord.Name = "chkMatchWholeWord";
			this.chkMatchWholeWord.Size = new System.Drawing.Size(144, 16);
			this.chkMatchWholeWord.TabIndex = 11;
			this.chkMatchWholeWord.Text = "Match &whole word";
			this.chkMatchWholeWord.Enter += new System.EventHandler(this.chkMatchWholeWord_Enter);
			this.chkMatchWholeWord.CheckedChanged += new System.EventHandler(this.chkMatchWholeWord_CheckedChanged);
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.rdoAllBlogs);
			this.groupBox1.Controls.Add(this.rdoCurrentBlog);
			this.groupBox1.Controls.Add(this.rdoCurrentArticle);
			this.groupBox1.Location = new System.Drawing.Point(152, 64);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(176, 72);
			this.groupBox1.TabIndex = 12;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Search";
			// 
			// rdoAllBlogs
			// 
			this.rdoAllBlogs.Enabled = false;
			this.rdoAllBlogs.Location = new System.Drawing.Point(8, 40);
			this.rdoAllBlogs.Name = "rdoAllBlogs";
			this.rdoAllBlogs.Size = new System.Drawing.Size(160, 16);
			this.rdoAllBlogs.TabIndex = 2;
			this.rdoAllBlogs.Text = "All Blogs";
			this.rdoAllBlogs.Enter += new System.EventHandler(this.rdoAllBlogs_Enter);
			this.rdoAllBlogs.CheckedChanged += new System.EventHandler(this.rdoAllBlogs_CheckedChanged);
			// 
			// rdoCurrentBlog
			// 
			this.rdoCurrentBlog.Checked = true;
			this.rdoCurrentBlog.Enabled = false;
			this.rdoCurrentBlog.Location = new System.Drawing.Point(8, 24);
			this.rdoCurrentBlog.Name = "rdoCurrentBlog";
			this.rdoCurrentBlog.Size = new System.Drawing.Size(160, 16);
			this.rdoCurrentBlog.TabIndex = 1;
			this.rdoCurrentBlog.TabStop = true;
			this.rdoCurrentBlog.Text = "Current Blog";
			this.rdoCurrentBlog.Enter += new System.EventHandler(this.rdoCurrentBlog_Enter);
			this.rdoCurrentBlog.CheckedChanged += new System.EventHandler(this.rdoCurrentBlog_CheckedChanged);
			// 
			// rdoCurrentArticle
			// 
			this.rdoCurrentArticle.Enabled = false;
			this.rdoCurrentArticle.Location = new System.Drawing.Point(8, 16);
			this.rdoCurrentArticle.Name = "rdoCurrentArticle";
			this.rdoCurrentArticle.Size = new System.Drawing.Size(160, 16);
			this.rdoCurrentArticle.TabIndex = 0;
			this.rdoCurrentArticle.Text = "Current Article";
			this.rdoCurrentArticle.Visible = false;
			this.rdoCurrentArticle.Enter += new System.EventHandler(this.rdoCurrentArticle_Enter);
			this.rdoCurrentArticle.CheckedChanged += new System.EventHandler(this.rdoCurrentArticle_CheckedChanged);
			// 
			// chkSearchUp
			// 
			this.chkSearchUp.Enabled = false;
			this.chkSearchUp.Location = new System.Drawing.Point(8, 112);
			this.chkSearchUp.Name = "chkSearchUp";
			this.chkSearchUp.Size = new System.Drawing.Size(136, 16);
			this.chkSearchUp.TabIndex = 13;
			this.chkSearchUp.Text = "Search &up";
			this.chkSearchUp.Enter += new System.EventHandler(this.chkSearchUp_Enter);
			this.chkSearchUp.CheckedChanged += new System.EventHandler(this.chkSearchUp_CheckedChanged);
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.cmdReplace);
			this.panel1.Controls.Add(this.cmdFind);
			this.panel1.Controls.Add(this.cboFind);
			this.panel1.Controls.Add(this.lblReplaceWith);
			this.panel1.Controls.Add(this.lblFindWhat);
			this.panel1.Controls.Add(this.chkSearchUp);
			this.panel1.Controls.Add(this.cmdClose);
			this.panel1.Controls.Add(this.cboReplace);
			this.panel1.Controls.Add(this.groupBox1);
			this.panel1.Controls.Add(this.chkMatchWholeWord);
			this.panel1.Controls.Add(this.chkMatchCase);
			this.panel1.Controls.Add(this.cmdReplaceAll);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel1.Location = new System.Drawing.Point(0, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(414, 144);
			this.panel1.TabIndex = 14;
			this.panel1.Paint += new System.Windows.Forms.PaintEventHandler(this.panel1_Paint);
			// 
			// ArticleList
			// 
			this.ArticleList.AutoPreview = false;
			this.ArticleList.Blog = null;
			this.ArticleList.CurrentArticle = null;
			this.ArticleList.CurrentView = Galvirel.Applications.PowerBlog.Controls.BlogBrowser.BlogBrowserView.Article;
			this.ArticleList.Cursor = System.Windows.Forms.Cursors.WaitCursor;
			this.ArticleList.Dock = System.Windows.Forms.DockStyle.Fill;
			this.ArticleList.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.ArticleList.HoverRows = false;
			this.ArticleList.Location = new System.Drawing.Point(0, 144);
			this.ArticleList.Name = "ArticleList";
			this.ArticleList.SelectedArticle = null;
			this.ArticleList.SelectedPlop = null;
			this.ArticleList.ShowDeleted = false;
			this.ArticleList.ShowPlopsTab = false;
			this.ArticleList.ShowPreviewPane = true;
			this.ArticleList.Size = new System.Drawing.Size(414, 0);
			this.ArticleList.Status = "";
			this.ArticleList.TabIndex = 0;
			this.ArticleList.Visible = false;
			// 
			// ReplaceDialog
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
			this.ClientSize = new System.Drawing.Size(414, 144);
			this.Controls.Add(this.ArticleList);
			this.Controls.Add(this.panel1);
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "ReplaceDialog";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Replace";
			this.TopMost = true;
			this.Load += new System.EventHandler(this.ReplaceDialog_Load);
			this.Activated += new System.EventHandler(this.ReplaceDialog_Activated);
			this.groupBox1.ResumeLayout(false);
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		private void __Close()
		{
			// The reference is dropped before Close, so any UpdateView that runs afterwards sees
			// no main form.
			fMainForm = null;
			Close();
		}

		private void cmdClose_Click(object sender, System.EventArgs e)
		{
			__Close();
		}

		/// <summary>
		/// The enable states are refreshed on activation and on each control's Enter, because the
		/// main form's selection can change while this window stays open.
		/// </summary>
		private void ReplaceDialog_Activated(object sender, System.EventArgs e)
		{
			UpdateView();
		}

		private void cboFind_Enter(object sender, System.EventArgs e)
		{
			UpdateView();
		}

		private void cboReplace_Enter(object sender, System.EventArgs e)
		{
			UpdateView();
		}

		private void chkMatchCase_Enter(object sender, System.EventArgs e)
		{
			UpdateView();
		}

		private void chkMatchWholeWord_Enter(object sender, System.EventArgs e)
		{
			UpdateView();
		}

		private void chkSearchUp_Enter(object sender, System.EventArgs e)
		{
			UpdateView();
		}

		private void rdoCurrentBlog_Enter(object sender, System.EventArgs e)
		{
			UpdateView();
		}

		private void rdoCurrentArticle_Enter(object sender, System.EventArgs e)
		{
			UpdateView();
		}

		private void rdoAllBlogs_Enter(object sender, System.EventArgs e)
		{
			UpdateView();
		}

		private void cmdFind_Enter(object sender, System.EventArgs e)
		{
			UpdateView();
		}

		private void cmdReplace_Enter(object sender, System.EventArgs e)
		{
			UpdateView();
		}

		private void cmdReplaceAll_Enter(object sender, System.EventArgs e)
		{
			UpdateView();
		}

		private void chkMatchCase_CheckedChanged(object sender, System.EventArgs e)
		{
			UpdateView();
			MessageBox.Show(this, "This option is not implemented.");
		}

		private void chkMatchWholeWord_CheckedChanged(object sender, System.EventArgs e)
		{
			UpdateView();
			MessageBox.Show(this, "This option is not implemented.");
		}

		private void chkSearchUp_CheckedChanged(object sender, System.EventArgs e)
		{
			UpdateView();
			MessageBox.Show(this, "This option is not implemented.");
		}

		private void rdoCurrentArticle_CheckedChanged(object sender, System.EventArgs e)
		{
			UpdateView();
		}

		private void rdoCurrentBlog_CheckedChanged(object sender, System.EventArgs e)
		{
			UpdateView();
		}

		private void rdoAllBlogs_CheckedChanged(object sender, System.EventArgs e)
		{
			// The result list is disabled for the whole all-blogs search.
			ArticleList.Enabled = !rdoAllBlogs.Checked;
			UpdateView();
		}

		public MainForm MainForm
		{
			get
			{
				return fMainForm;
			}
			set
			{
				fMainForm = value;
				// Setting the form refreshes the enable states at once, rather than on the next
				// activation.
				UpdateView();
			}
		}

		private void ReplaceDialog_Load(object sender, System.EventArgs e)
		{
			ArticleList.ShowPlopsTab = false;
			ArticleList.ShowPreviewPane = false;
			UpdateView();
		}
	
		void UpdateView()
		{

			bool bIsArticleLoaded;
			bool bIsBlogLoaded;
			bool bAreBlogsLoaded;

			if(fMainForm != null)
			{
				// The three flags decide which scope radio buttons can be chosen; the shared
				// inputs need only one of them to be true.
				bIsArticleLoaded = (fMainForm.SelectedArticle != null);
				bIsBlogLoaded = (fMainForm.SelectedBlog != null);
				bAreBlogsLoaded = fMainForm.LoadedBlogs.Count > 0;
			}
			else
			{
				bIsArticleLoaded = false;
				bIsBlogLoaded = false;
				bAreBlogsLoaded = false;
			}

			rdoCurrentArticle.Enabled = bIsArticleLoaded;
			rdoCurrentBlog.Enabled = bIsBlogLoaded;
			rdoAllBlogs.Enabled = bAreBlogsLoaded;

			// For example, with blogs loaded but no blog or article selected, only All Blogs is
			// enabled, yet the find and replace inputs are still enabled.
			cboFind.Enabled = bIsArticleLoaded | bIsBlogLoaded | bAreBlogsLoaded;
			cboReplace.Enabled = bIsArticleLoaded | bIsBlogLoaded | bAreBlogsLoaded;
			cmdFind.Enabled = bIsArticleLoaded | bIsBlogLoaded | bAreBlogsLoaded;
			cmdReplace.Enabled = bIsArticleLoaded | bIsBlogLoaded | bAreBlogsLoaded;
			cmdReplaceAll.Enabled = bIsArticleLoaded | bIsBlogLoaded | bAreBlogsLoaded;
		}

		private void cmdFind_Click(object sender, System.EventArgs e)
		{
			Article Result = FindNext();

			// A null result means the chosen scope was searched without a hit; any match becomes
			// the main form's selected article instead.
			if(Result == null)
			{
				MessageBox.Show(this,
					"No matches",
					"No matches found.",
					MessageBoxButtons.OK, 
					MessageBoxIcon.Information);
			}
			else
			{
				MainForm.SelectedArticle = Result;
			}
		}

		private void panel1_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
		
		}

		/// <summary>
		/// Both deleted and undeleted articles are searched; an article matches if the text is in
		/// its body or its title.
		/// </summary>
		public ArticleFilter GetFilter()
		{
			ArticleFilter Filter = new ArticleFilter();

			ArticleFilter SubFilter = new ArticleFilter();
			SubFilter.ShowDeleted = true;
			SubFilter.ShowUndeleted = true;
			SubFilter.RequireContains.Add("BodyText", cboFind.Text);
	
			ArticleFilter SubFilter2 = new ArticleFilter();
			SubFilter2.ShowDeleted = true;
			SubFilter2.ShowUndeleted = true;
			SubFilter2.RequireContains.Add("Title", cboFind.Text);

			Filter.ShowDeleted = true;
			Filter.ShowUndeleted = true;
			Filter.SubFilters.Add(SubFilter);
			Filter.SubFilters.Add(SubFilter2);

			Filter.SubFiltersMatchQuality = ArticleFilter.MatchQuality.Any;

			return Filter;
		}

		public Article FindNext()
		{
			ArticleFilter Filter = GetFilter();

			Article CurrentArticle = null;

			if(rdoCurrentArticle.Checked)
			{
			}
			else if(rdoCurrentBlog.Checked)
			{
				if(MainForm.SelectedBlog != null)
				{
					// StartIndex sits one before the resume point, and the loop ends once
					// ArticleIndex comes back round to it after wrapping. For example, resuming at
					// 2 gives StartIndex 1.
					int StartIndex = ArticleIndex - 1;

					while(StartIndex != ArticleIndex)
					{
						if(MainForm.SelectedBlog.Articles.Count <= ArticleIndex)
						{
							MainForm.TempStatusText = "Passed the end of article list.";
							ArticleIndex = -1;
						}

						CurrentArticle = MainForm.SelectedBlog.Articles[ArticleIndex];
						// The index moves past the returned article, so the next call starts on
						// the article after it.
						ArticleIndex++;

						if(StartIndex == -1)
						{
							// To avoid infinite loop
							StartIndex++;
						}

						if(CurrentArticle != null)
						{
							if(Filter.Match(CurrentArticle) == true)
							{
								return CurrentArticle;
							}
						}
					}
				}
			}
			else if(rdoAllBlogs.Checked)
			{
				// The search resumes at the saved blog and article. For example, if it matches
				// blog 1, article 0, it returns with BlogIndex 1 and ArticleIndex 1.
				while(BlogIndex < MainForm.LoadedBlogs.Count)
				{
					while(ArticleIndex < MainForm.LoadedBlogs[BlogIndex].Articles.Count)
					{
						CurrentArticle = MainForm.LoadedBlogs[BlogIndex].Articles[ArticleIndex];
						ArticleIndex++;
						if(CurrentArticle != null && Filter.Match(CurrentArticle)) return CurrentArticle;
					}

					ArticleIndex = 0;
					BlogIndex++;
				}

				// When every blog is exhausted, both indexes go back to 0, so the next call starts
				// again at the first blog.
				MainForm.TempStatusText = "Passed the end of blog list.";
				ArticleIndex = 0;
				BlogIndex = 0;

			}

			return null;
		}

		private void cmdReplaceAll_Click(object sender, System.EventArgs e)
		{
			if(MessageBox.Show(
				this,
				"Replacing is not undoable. Proceed?",
				"Proceed to replace all?",
				MessageBoxButtons.YesNo,
				MessageBoxIcon.Exclamation)
				== DialogResult.Yes)
			{
				// Only the All Blogs and Current Blog scopes trigger any replacement here.
				if(rdoAllBlogs.Checked)
				{
					ReplaceAll();
				}
				else if(rdoCurrentBlog.Checked)
				{
					// The form grows from its 144-pixel height, leaving room below the docked
					// panel for the article list, which is shown and fills the rest.
					this.Height = 400;
					ArticleList.Visible = true;
					this.CenterToScreen();
					ReplaceAll();
				}
			}
		}

		/// <summary>
		/// Restarts at the first article and keeps taking matches from FindNext until it returns
		/// null or an article already changed (FindNext wraps around the current blog), adding
		/// each one to the article list before changing it.
		/// </summary>
		private void ReplaceAll()
		{
			if(rdoAllBlogs.Checked)
			{
				BlogIndex = 0;
			}

			if(rdoAllBlogs.Checked || rdoCurrentBlog.Checked)
			{
				BlogIndex = 0;
				ArticleIndex = 0;
			}

			Article CurrentArticle = null;
			System.Collections.ArrayList Replaced = new System.Collections.ArrayList();

			do
			{
				CurrentArticle = FindNext();
				// A match that is already in Replaced ends the pass, since the current-blog search
				// wraps round and would otherwise return the same articles again.
				if(CurrentArticle != null && Replaced.Contains(CurrentArticle))
					CurrentArticle = null;

				if(CurrentArticle != null)
				{
					Replaced.Add(CurrentArticle);
					ArticleList.AddArticleListRow(CurrentArticle);

					ReplaceText(CurrentArticle, cboFind.Text, cboReplace.Text);
				}
			}
			while(CurrentArticle != null);
		}

		private void ReplaceText(Article art, string find, string replace)
		{
			// The empty find text is skipped because String.Replace throws on an empty search
			// value. Matching is ordinal and case-sensitive, and it replaces every occurrence; for
			// example, the title "cat cat" with "cat" replaced by "dog" becomes "dog dog".
			if(find.Length > 0 && art.Title.IndexOf(find) >= 0)
			{
				art.Title = art.Title.Replace(find, replace);
			}

			if(find.Length > 0 && art.Body.IndexOf(find) >= 0)
			{
				art.Body = art.Body.Replace(find, replace);
			}
		}

		private void ReplaceText(Article art)
		{
			ReplaceText(art, cboFind.Text, cboReplace.Text);
		}
		private void cmdReplace_Click(object sender, System.EventArgs e)
		{
			// If the selected article matches, it is changed and the main form then selects the
			// next match, which may be null. Otherwise the next match is changed without being
			// selected.
			if(MainForm.SelectedArticle != null && GetFilter().Match(MainForm.SelectedArticle) == true)
			{
				ReplaceText(MainForm.SelectedArticle);
				MainForm.SelectedArticle = FindNext();
			}
			else
			{
				Article Result = FindNext();

				if(Result != null)
				{
					ReplaceText(Result);
				}
			}
		}
	}
}
