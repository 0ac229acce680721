/*
 * Shows a template in two tabs, each holding a web browser. On load, both browsers go to
 * about:blank, and each NavigateComplete2 handler then writes HTML into its page. The Tags page
 * shows the template markup itself. The Sample Output page shows the template run against up to
 * five of the owning blog's articles. SetTemplate has to run before the form loads, because the
 * handlers read Template and Plop only during that first blank navigation.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using mshtml;
using Microsoft.VisualBasic;
using Microsoft.Win32;
using Galvirel.Applications.PowerBlog.BlogObjects;
using Galvirel.Applications.PowerBlog.BlogObjects.Publishing;
using Galvirel.Applications.PowerBlog.BlogObjects.Collections;


namespace Galvirel.Applications.PowerBlog.PersonalClient2
{
	using Util = Galvirel.Applications.PowerBlog.BlogObjects.Util;
	/// <summary>
	/// Summary description for TemplatePreview.
	/// </summary>
	public class TemplatePreview : System.Windows.Forms.Form
	{
		#region Private Fields

		private Crownwood.Magic.Controls.TabControl Tabs;
		private Crownwood.Magic.Controls.TabPage TagsPage;
		private Crownwood.Magic.Controls.TabPage SampleOutputPage;
		private AxSHDocVw.AxWebBrowser TagsBrowser;
		private AxSHDocVw.AxWebBrowser OutputBrowser;
		
		private System.ComponentModel.Container components = null;
		
		#endregion

		#region Private Properties

		/// <summary>
		/// The template object we're working with.
		/// </summary>
		private Template Template = null;
		/// <summary>
		/// The parent plop.
		/// </summary>
		private Plop Plop = null;
		
		#endregion

		#region Constructors

		public TemplatePreview()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}
		
		#endregion

		#region Destructors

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

		#endregion

		#region Methods

		#region Private Methods

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(TemplatePreview));
			this.Tabs = new Crownwood.Magic.Controls.TabControl();
			this.TagsPage = new Crownwood.Magic.Controls.TabPage();
			this.SampleOutputPage = new Crownwood.Magic.Controls.TabPage();
			this.TagsBrowser = new AxSHDocVw.AxWebBrowser();
			this.OutputBrowser = new AxSHDocVw.AxWebBrowser();
			this.Tabs.SuspendLayout();
			this.TagsPage.SuspendLayout();
			this.SampleOutputPage.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.TagsBrowser)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.OutputBrowser)).BeginInit();
			this.SuspendLayout();
			// 
			// Tabs
			// 
			this.Tabs.Dock = System.Windows.Forms.DockStyle.Fill;
			this.Tabs.IDEPixelArea = true;
			this.Tabs.Location = new System.Drawing.Point(0, 0);
			this.Tabs.Name = "Tabs";
			this.Tabs.SelectedIndex = 0;
			this.Tabs.SelectedTab = this.TagsPage;
			this.Tabs.Size = new System.Drawing.Size(448, 326);
			this.Tabs.TabIndex = 1;
			this.Tabs.TabPages.AddRange(new Crownwood.Magic.Controls.TabPage[] {
					this.TagsPage,
					this.SampleOutputPage});
			// 
			// TagsPage
			// 
			this.TagsPage.Controls.Add(this.TagsBrowser);
			this.TagsPage.Icon = ((System.Drawing.Icon)(resources.GetObject("TagsPage.Icon")));
			this.TagsPage.Location = new System.Drawing.Point(0, 0);
			this.TagsPage.Name = "TagsPage";
			this.TagsPage.Size = new System.Drawing.Size(448, 301);
			this.TagsPage.TabIndex = 3;
			this.TagsPage.Title = "Tags";
			// 
			// SampleOutputPage
			// 
			this.SampleOutputPage.Controls.Add(this.OutputBrowser);
			this.SampleOutputPage.Icon = ((System.Drawing.Icon)(resources.GetObject("SampleOutputPage.Icon")));
			this.SampleOutputPage.Location = new System.Drawing.Point(0, 0);
			this.SampleOutputPage.Name = "SampleOutputPage";
			this.SampleOutputPage.Selected = false;
			this.SampleOutputPage.Size = new System.Drawing.Size(448, 301);
			this.SampleOutputPage.TabIndex = 4;
			this.SampleOutputPage.Title = "Sample Output";
			// 
			// TagsBrowser
			// 
			this.TagsBrowser.ContainingControl = this;
			this.TagsBrowser.Dock = System.Windows.Forms.DockStyle.Fill;
			this.TagsBrowser.Enabled = true;
			this.TagsBrowser.Location = new System.Drawing.Point(0, 0);
			this.TagsBrowser.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("TagsBrowser.OcxState")));
			this.TagsBrowser.Size = new System.Drawing.Size(448, 301);
			this.TagsBrowser.TabIndex = 0;
			this.TagsBrowser.NavigateComplete2 += new AxSHDocVw.DWebBrowserEvents2_NavigateComplete2EventHandler(this.TagsBrowser_NavigateComplete2);
			// 
			// OutputBrowser
			// 
			this.OutputBrowser.ContainingControl = this;
			this.OutputBrowser.Dock = System.Windows.Forms.DockStyle.Fill;
			this.OutputBrowser.Enabled = true;
			this.OutputBrowser.Location = new System.Drawing.Point(0, 0);
			this.OutputBrowser.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("OutputBrowser.OcxState")));
			this.OutputBrowser.Size = new System.Drawing.Size(448, 301);
			this.OutputBrowser.TabIndex = 0;
			this.OutputBrowser.NavigateComplete2 += new AxSHDocVw.DWebBrowserEvents2_NavigateComplete2EventHandler(this.OutputBrowser_NavigateComplete2);
			// 
			// TemplatePreview
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(448, 326);
			this.Controls.Add(this.Tabs);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "TemplatePreview";
			this.Text = "TemplatePreview";
			this.Load += new System.EventHandler(this.TemplatePreview_Load);
			this.Tabs.ResumeLayout(false);
			this.TagsPage.ResumeLayout(false);
			this.SampleOutputPage.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.TagsBrowser)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.OutputBrowser)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		#region Event Handlers

		private void TemplatePreview_Load(object sender, System.EventArgs e)
		{
			//Blank out the browsers
			object dummy = null;
			// Loading about:blank only creates an empty document; its body is filled later, when
			// NavigateComplete2 fires for this address.
			TagsBrowser.Navigate("about:blank",ref dummy,ref dummy,ref dummy,ref dummy);
			OutputBrowser.Navigate("about:blank",ref dummy,ref dummy,ref dummy,ref dummy);
		}
		
		#endregion

		#endregion

		#region Public Methods

		/// <summary>
		/// Used to actually specify the template to work on.
		/// </summary>
		public void SetTemplate(Template tmpl, Plop plop)
		{
			// The handlers read these fields when navigation completes, so set them before showing
			// the form; a null Template leaves both pages blank.
			this.Template = tmpl;
			this.Plop = plop;
		}
		
		/// <summary>
		/// Once the browser has formally navigated, we can put the 
		/// template into the internal html document.
		/// </summary>
		private void TagsBrowser_NavigateComplete2(object sender, AxSHDocVw.DWebBrowserEvents2_NavigateComplete2Event e)
		{
			// The page is filled only when the address is about:blank (ignoring case and spaces),
			// so a navigation to any other address leaves that page alone.
			if (TagsBrowser.LocationURL.ToLower().Trim() == "about:blank")
			{
				//Get the document object from the browser.
				HTMLDocument doc = (HTMLDocument)TagsBrowser.Document;
				HTMLBody body = (HTMLBody)doc.body;

				if (body != null && Template != null)
				{
					string sHTML = Template.Value;
				
					// A SourceFile that is not blank replaces the stored Value, and the markup is
					// fetched from that location; a SourceFile of only whitespace counts as blank.
					if (Template.SourceFile.Trim() != "")
						sHTML = Util.StringFromURL(Template.SourceFile);

					// The template is inserted as it stands, without being executed, so its tags
					// appear as raw HTML.
					body.innerHTML = sHTML;
				}
			}
		}

		/// <summary>
		/// Once the browser has formally navigated, we can put the 
		/// template output an internal html document for display.
		/// </summary>
		private void OutputBrowser_NavigateComplete2(object sender, AxSHDocVw.DWebBrowserEvents2_NavigateComplete2Event e)
		{
			if (OutputBrowser.LocationURL.ToLower().Trim() == "about:blank")
			{
				//Get the document object from the browser.
				HTMLDocument doc = (HTMLDocument)OutputBrowser.Document;
				HTMLBody body = (HTMLBody)doc.body;

				if (body != null && Template != null)
				{
					string sHTML = Template.Value;
				
					if (Template.SourceFile.Trim() != "")
						sHTML = Util.StringFromURL(Template.SourceFile);

					//Get a sample of five articles.
					ArticleSelection sample = new ArticleSelection(Plop.OwnerBlog.Articles.ToTruncatedArray(5));
					// The sample is sorted before the template runs, so the template sees the
					// articles in ArticleSelection's sort order.
					sample.Sort();

					// Plop must be non-null here, because only Template is checked above; the
					// template runs in List context with the Normal publish mode.
					body.innerHTML = Template.ExecTemplate(sHTML, null, Plop.OwnerBlog, Plop, null, Template.TemplateContext.List, sample, Plop.PublishMode.Normal);
				}
			}
		}

		#endregion

		#endregion
	}
}
