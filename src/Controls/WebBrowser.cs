/*
 * Wraps a hosted ActiveX browser control under a small toolbar holding a back button, an address
 * combo box and a go button. Browser events for title, status text, progress and completed
 * navigation are raised again as this control's own events. Each completed navigation writes its
 * address into the combo box and adds it to the dropdown list. Navigate can block the caller by
 * pumping messages until the page stops being busy. Unload disposes the control and then sets the
 * browser reference to null.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Drawing;
using System.ComponentModel;
using Galvirel;
using Galvirel.Applications;
using Galvirel.Applications.PowerBlog.PersonalClient2;

using mshtml;
using AxSHDocVw;

namespace Galvirel.Applications.PowerBlog.Controls
{
	/// <summary>
	/// Summary description for WebBrowser.
	/// </summary>
	/// 
	public class WebBrowser : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// Most members read or drive this control; after Unload it is null, and Browser returns
		/// null.
		/// </summary>
		private AxSHDocVw.AxWebBrowser IE;

		/// <summary>
		/// InitializeComponent sets its interval to 50 ms. Synchronous Navigate enables it, and its
		/// first tick disables it, which caps how long Navigate waits for Busy to turn true.
		/// </summary>
		private System.Windows.Forms.Timer BrowserNavStartTimeout;
		private System.Windows.Forms.Panel NavToolbar;
		private System.Windows.Forms.Button cmdGo;
		private System.Windows.Forms.Button cmdBack;
		private System.Windows.Forms.ComboBox txtNavigation;
		private System.ComponentModel.IContainer components;

		public event StringModifiedEventHandler TitleChanged;
		public event AxSHDocVw.DWebBrowserEvents2_NavigateComplete2EventHandler NavigateComplete;
		public event DescribedEventHandler StatusTextChanged;
		public event AxSHDocVw.DWebBrowserEvents2_ProgressChangeEventHandler ProgressChange;
		System.Guid cmdGuid;

		public object Container;
		
		/// <summary>
		/// Empty until the first TitleChange event; it supplies the old value in TitleChanged
		/// arguments.
		/// </summary>
		private string CurrentTitle = "";

		public WebBrowser()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Skips about:blank so a blank load leaves the address box as it is. Any other address is
		/// shown and added to the list unless an item already has exactly the same string.
		/// </summary>
		private void IE_NavigateComplete(object sender, AxSHDocVw.DWebBrowserEvents2_NavigateComplete2Event e)
		{
			if ((string)e.uRL != "about:blank")
			{
				txtNavigation.Text = (string)e.uRL;

				bool alreadyExists = false;
				for (int i=0;i<txtNavigation.Items.Count;i++)
					if ((string)txtNavigation.Items[i] == (string)e.uRL)
						alreadyExists = true;
				
				if (!alreadyExists)
					txtNavigation.Items.Add(txtNavigation.Text);
			}

			// Raised for every completion, about:blank included.
			if (NavigateComplete != null)
				NavigateComplete(this, e);
		}
		
		private void IE_TitleChanged(object sender, AxSHDocVw.DWebBrowserEvents2_TitleChangeEvent e)
		{
			// The arguments are built before CurrentTitle is updated, so they carry the previous
			// title: going from "A" to "B" gives old "A" and new "B".
			StringModifiedEventArgs titleArgs = new StringModifiedEventArgs("Title", this.CurrentTitle, e.text);
			CurrentTitle = e.text;
			
			if (TitleChanged != null)
				TitleChanged(this, titleArgs);
		}

		public string Title
		{
			get
			{
				return CurrentTitle;
			}
		}

		public AxSHDocVw.AxWebBrowser Browser
		{
			get
			{
				return IE;
			}
		}

		/// <summary>
		/// Disabling the timer here means each enabling yields a single tick; Navigate's first loop
		/// polls Enabled to detect it.
		/// </summary>
		private void BrowserNavStartTimeout_Tick(object sender, EventArgs e)
		{
			BrowserNavStartTimeout.Enabled = false;
		}

		public void Navigate(string destination)
		{
			Navigate(destination, false);
		}

		/// <summary>
		/// When synchronous is set, this pumps messages while waiting. The first loop waits up to
		/// one timer tick for Busy to become true; the second spins until the page stops being
		/// busy.
		/// </summary>
		public void Navigate(string destination, bool synchronous)
		{
			// The COM Navigate signature takes these as object references, so locals are passed by
			// ref.
			object flags=0;
			object target="";
			object post="";
			object headers="";

			IE.Navigate(destination, ref flags, ref target, ref post, ref headers);

			// DoEvents lets the timer tick. If Busy has not turned true by the first tick (about
			// 50 ms), the first loop gives up, and the second loop then ends at once because Busy
			// is false.
			if (synchronous)
			{
				this.BrowserNavStartTimeout.Enabled = true;
				while (IE.Busy == false)
				{
					if (BrowserNavStartTimeout.Enabled == false)
					{
						break;
					}
					System.Windows.Forms.Application.DoEvents();
					// Sleep(0) yields the rest of the time slice between pumps.
					System.Threading.Thread.Sleep(0);
				}
				while (IE.Busy == true)
				{
					System.Windows.Forms.Application.DoEvents();
					System.Threading.Thread.Sleep(0);
				}
			}
		}

		/// <summary>
		/// Stretches the combo box from its left edge to the Go button and puts Go right after it.
		/// With toolbar width 296, combo left 32 and Go width 24, the combo becomes 240 wide and Go
		/// moves to 272.
		/// </summary>
		private void NavToolbar_Resize(object sender, System.EventArgs e)
		{
			this.txtNavigation.Width = NavToolbar.Width - txtNavigation.Left - cmdGo.Width;
			cmdGo.Left = txtNavigation.Left + txtNavigation.Width;
		}

		/// <summary>
		/// Enter acts as a Go click; selecting the text first means the next typing replaces the
		/// address.
		/// </summary>
		private void txtNavigation_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Enter)
			{
				txtNavigation.SelectAll();
				cmdGo_Click(sender, new System.EventArgs());
				e.Handled = true;
			}
		}

		/// <summary>
		/// Marks line feed and carriage return key presses as handled so the combo box does not
		/// process them; KeyDown has already acted on Enter.
		/// </summary>
		private void txtNavigation_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			if (e.KeyChar == '\n'.ToString().ToCharArray()[0])
				e.Handled = true;
			else if(e.KeyChar == '\x000D')
				e.Handled = true;
		}

		private void cmdGo_Click(object sender, System.EventArgs e)
		{
			IE.Focus();
			
			// A typed address is opened. With the current page's address left in the box, Go
			// moves forward instead; GoForward throws when there is no forward history, and that
			// failure reloads the address.
			if (this.txtNavigation.Text != this.CurrentUrl)
			{
				this.Navigate(this.txtNavigation.Text);
				return;
			}
			try
			{
				IE.GoForward();
			}
			catch
			{
				this.Navigate(this.txtNavigation.Text);
			}
		}

		/// <summary>
		/// GoBack throws when there is no back history; the exception is discarded, so the button
		/// then does nothing.
		/// </summary>
		private void cmdBack_Click(object sender, System.EventArgs e)
		{
			try
			{
				IE.GoBack();
				IE.Focus();
			}
			catch{};
		}

		/// <summary>
		/// Disposes the designer container, which owns the timer; any exception from disposal is
		/// swallowed.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			try
			{
				if( disposing )
				{
					if(components != null)
					{
						components.Dispose();
					}
				}
				base.Dispose( disposing );
			}

			catch{};
		}

		//
		// OleCommandTarget
		//
		private enum MiscCommandTarget
		{
			Find = 1,
			ViewSource = 2,
			Options = 3,

		};

		/// <summary>
		/// Selects the whole address whenever the box gains focus.
		/// </summary>
		private void txtNavigation_Enter(object sender, System.EventArgs e)
		{
			txtNavigation.SelectAll();
		}

		public string WindowId
		{
			get	{ return winId; }
			set	{ winId = value; }
		}
		private string winId;

		
		/// <summary>
		/// Read live from the browser, not from the combo box; cmdGo_Click compares the typed text
		/// against it.
		/// </summary>
		public string CurrentUrl
		{
			get	{ return IE.LocationURL; }
		}

		public mshtml.HTMLDocument Document
		{
			get	{ return (mshtml.HTMLDocument)(IE.Document); }
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(WebBrowser));
			this.BrowserNavStartTimeout = new System.Windows.Forms.Timer(this.components);
			this.NavToolbar = new System.Windows.Forms.Panel();
			this.txtNavigation = new System.Windows.Forms.ComboBox();
			this.cmdBack = new System.Windows.Forms.Button();
			this.cmdGo = new System.Windows.Forms.Button();
			this.IE = new AxSHDocVw.AxWebBrowser();
			this.NavToolbar.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.IE)).BeginInit();
			this.SuspendLayout();
			// 
			// BrowserNavStartTimeout
			// 
			this.BrowserNavStartTimeout.Interval = 50;
			this.BrowserNavStartTimeout.Tick += new System.EventHandler(this.BrowserNavStartTimeout_Tick);
			// 
			// NavToolbar
			// 
			this.NavToolbar.Controls.Add(this.txtNavigation);
			this.NavToolbar.Controls.Add(this.cmdBack);
			this.NavToolbar.Controls.Add(this.cmdGo);
			this.NavToolbar.Dock = System.Windows.Forms.DockStyle.Top;
			this.NavToolbar.Location = new System.Drawing.Point(0, 0);
			this.NavToolbar.Name = "NavToolbar";
			this.NavToolbar.Size = new System.Drawing.Size(296, 32);
			this.NavToolbar.TabIndex = 1;
			this.NavToolbar.Resize += new System.EventHandler(this.NavToolbar_Resize);
			// 
			// txtNavigation
			// 
			this.txtNavigation.Location = new System.Drawing.Point(32, 4);
			this.txtNavigation.Name = "txtNavigation";
			this.txtNavigation.Size = new System.Drawing.Size(216, 21);
			this.txtNavigation.TabIndex = 3;
			this.txtNavigation.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtNavigation_KeyDown);
			this.txtNavigation.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtNavigation_KeyPress);
			this.txtNavigation.Enter += new System.EventHandler(this.txtNavigation_Enter);
			// 
			// cmdBack
			// 
			this.cmdBack.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.cmdBack.Image = ((System.Drawing.Image)(resources.GetObject("cmdBack.Image")));
			this.cmdBack.Location = new System.Drawing.Point(4, 4);
			this.cmdBack.Name = "cmdBack";
			this.cmdBack.Size = new System.Drawing.Size(24, 20);
			this.cmdBack.TabIndex = 2;
			this.cmdBack.TabStop = false;
			this.cmdBack.Click += new System.EventHandler(this.cmdBack_Click);
			// 
			// cmdGo
			// 
			this.cmdGo.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.cmdGo.Image = ((System.Drawing.Image)(resources.GetObject("cmdGo.Image")));
			this.cmdGo.Location = new System.Drawing.Point(256, 4);
			this.cmdGo.Name = "cmdGo";
			this.cmdGo.Size = new System.Drawing.Size(24, 20);
			this.cmdGo.TabIndex = 1;
			this.cmdGo.TabStop = false;
			this.cmdGo.Click += new System.EventHandler(this.cmdGo_Click);
			// 
			// IE
			// 
			this.IE.Enabled = true;
			this.IE.Location = new System.Drawing.Point(8, 40);
			this.IE.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("IE.OcxState")));
			this.IE.Size = new System.Drawing.Size(300, 150);
			this.IE.Dock = System.Windows.Forms.DockStyle.Fill;
			this.IE.TabIndex = 2;
			this.IE.StatusTextChange += new AxSHDocVw.DWebBrowserEvents2_StatusTextChangeEventHandler(IE_StatusTextChange);
			this.IE.TitleChange += new AxSHDocVw.DWebBrowserEvents2_TitleChangeEventHandler(IE_TitleChanged);
			this.IE.NavigateComplete2 += new AxSHDocVw.DWebBrowserEvents2_NavigateComplete2EventHandler(IE_NavigateComplete);
			this.IE.ProgressChange += new AxSHDocVw.DWebBrowserEvents2_ProgressChangeEventHandler(IE_ProgressChange);
			// 
			// WebBrowser
			// 
			this.Controls.Add(this.IE);
			this.Controls.Add(this.NavToolbar);
			this.Name = "WebBrowser";
			this.Size = new System.Drawing.Size(296, 152);
			this.NavToolbar.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.IE)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Wraps the new status text in DescribedEventArgs.
		/// </summary>
		private void IE_StatusTextChange(object sender, AxSHDocVw.DWebBrowserEvents2_StatusTextChangeEvent e)
		{
			if (StatusTextChanged != null)
				StatusTextChanged(this, new DescribedEventArgs(e.text));
		}

		/// <summary>
		/// Disposes first, then sets Visible on the browser with any failure ignored, and finally
		/// drops the reference.
		/// </summary>
		public void Unload()
		{
			Dispose(true);
			try
			{
				IE.Visible = true;
			}
			catch
			{}
			IE = null;
		}

		/// <summary>
		/// Forwards the browser's progress arguments unchanged.
		/// </summary>
		private void IE_ProgressChange(object sender, AxSHDocVw.DWebBrowserEvents2_ProgressChangeEvent e)
		{
			if (ProgressChange != null)
				ProgressChange(this, e);
		}
	}
}
