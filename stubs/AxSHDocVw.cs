// Stand-in for AxSHDocVw, the ActiveX wrapper of the Internet Explorer WebBrowser control: a plain renderer that loads
// about:blank, files and this machine's http pages (after Navigate returns, as the real control does), keeps the
// document, title and history, raises the navigation events and shows the page's text.
using System;
using System.Collections;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace AxSHDocVw
{
	public delegate void DWebBrowserEvents2_NavigateComplete2EventHandler(object sender, DWebBrowserEvents2_NavigateComplete2Event e);
	public delegate void DWebBrowserEvents2_BeforeNavigate2EventHandler(object sender, DWebBrowserEvents2_BeforeNavigate2Event e);
	public delegate void DWebBrowserEvents2_NewWindow2EventHandler(object sender, DWebBrowserEvents2_NewWindow2Event e);
	public delegate void DWebBrowserEvents2_StatusTextChangeEventHandler(object sender, DWebBrowserEvents2_StatusTextChangeEvent e);
	public delegate void DWebBrowserEvents2_TitleChangeEventHandler(object sender, DWebBrowserEvents2_TitleChangeEvent e);
	public delegate void DWebBrowserEvents2_ProgressChangeEventHandler(object sender, DWebBrowserEvents2_ProgressChangeEvent e);

	public class DWebBrowserEvents2_NavigateComplete2Event
	{
		public object pDisp;
		public object uRL;
		public DWebBrowserEvents2_NavigateComplete2Event(object pDisp, object uRL)
		{
			this.pDisp = pDisp;
			this.uRL = uRL;
		}
	}

	public class DWebBrowserEvents2_BeforeNavigate2Event
	{
		public object pDisp, uRL, flags, targetFrameName, postData, headers;
		public bool cancel;
		public DWebBrowserEvents2_BeforeNavigate2Event(object pDisp, object uRL, object flags, object targetFrameName, object postData, object headers, bool cancel)
		{
			this.pDisp = pDisp;
			this.uRL = uRL;
			this.flags = flags;
			this.targetFrameName = targetFrameName;
			this.postData = postData;
			this.headers = headers;
			this.cancel = cancel;
		}
	}

	public class DWebBrowserEvents2_NewWindow2Event
	{
		public object ppDisp;
		public bool cancel;
		public DWebBrowserEvents2_NewWindow2Event(object ppDisp, bool cancel)
		{
			this.ppDisp = ppDisp;
			this.cancel = cancel;
		}
	}

	public class DWebBrowserEvents2_StatusTextChangeEvent
	{
		public string text;
		public DWebBrowserEvents2_StatusTextChangeEvent(string text)
		{
			this.text = text;
		}
	}

	public class DWebBrowserEvents2_TitleChangeEvent
	{
		public string text;
		public DWebBrowserEvents2_TitleChangeEvent(string text)
		{
			this.text = text;
		}
	}

	public class DWebBrowserEvents2_ProgressChangeEvent
	{
		public int progress;
		public int progressMax;
		public DWebBrowserEvents2_ProgressChangeEvent(int progress, int progressMax)
		{
			this.progress = progress;
			this.progressMax = progressMax;
		}
	}

	public class AxWebBrowser : Control, ISupportInitialize
	{
		private RichTextBox view = new RichTextBox();
		private mshtml.HtmlDocumentImpl doc;
		private string location = "";
		private bool busy;
		private ArrayList history = new ArrayList();
		private int current = -1;

		public event DWebBrowserEvents2_NavigateComplete2EventHandler NavigateComplete2;
		public event DWebBrowserEvents2_BeforeNavigate2EventHandler BeforeNavigate2;
#pragma warning disable 67
		/// <summary>
		/// Declared but never raised in this stub, so its handlers never run; the real control
		/// raises NewWindow2 when a page asks to open a new window.
		/// </summary>
		public event DWebBrowserEvents2_NewWindow2EventHandler NewWindow2;
#pragma warning restore 67
		public event DWebBrowserEvents2_StatusTextChangeEventHandler StatusTextChange;
		public event DWebBrowserEvents2_TitleChangeEventHandler TitleChange;
		public event DWebBrowserEvents2_ProgressChangeEventHandler ProgressChange;

		public AxWebBrowser()
		{
			view.ReadOnly = true;
			view.BackColor = System.Drawing.SystemColors.Window;
			view.Dock = DockStyle.Fill;
			Controls.Add(view);
		}

		void ISupportInitialize.BeginInit()
		{
		}

		void ISupportInitialize.EndInit()
		{
		}

		public ContainerControl ContainingControl { get; set; }

		public AxHost.State OcxState { get; set; }

		public object Document
		{
			get { return doc; }
		}

		public string LocationURL
		{
			get { return location; }
		}

		public bool Busy
		{
			get { return busy; }
		}

		public void Navigate(string URL, ref object Flags, ref object TargetFrameName, ref object PostData, ref object Headers)
		{
			if (!Load(URL))
				return;
			history.RemoveRange(current + 1, history.Count - current - 1);
			current = history.Add(URL);
		}

		public void GoBack()
		{
			if (current < 1)
				throw new InvalidOperationException("No page to go back to.");
			if (Load((string)history[current - 1]))
				current--;
		}

		public void GoForward()
		{
			if (current + 1 >= history.Count)
				throw new InvalidOperationException("No page to go forward to.");
			if (Load((string)history[current + 1]))
				current++;
		}

		public void Refresh2(ref object Level)
		{
			if (current >= 0)
				Load((string)history[current]);
		}

		public void Stop()
		{
			// Only clears the flag here: a load already posted by Load still runs Complete and
			// raises its events, whereas the real control's Stop cancels the pending navigation.
			busy = false;
		}

		private bool Load(string url)
		{
			DWebBrowserEvents2_BeforeNavigate2Event before = new DWebBrowserEvents2_BeforeNavigate2Event(null, url, 0, "", null, "", false);
			if (BeforeNavigate2 != null)
				BeforeNavigate2(this, before);
			if (before.cancel)
				return false;
			busy = true;
			// Like the real control, the page loads after Navigate returns, from the message loop.
			System.Threading.SynchronizationContext ui = System.Threading.SynchronizationContext.Current;
			if (ui != null)
				ui.Post(delegate { Complete(url); }, null);
			else
				Complete(url);
			return true;
		}

		private void Complete(string url)
		{
			if (StatusTextChange != null)
				StatusTextChange(this, new DWebBrowserEvents2_StatusTextChangeEvent("Opening page " + url + "..."));
			string html;
			try
			{
				html = Fetch(url);
			}
			catch (Exception x)
			{
				html = "<html><head><title>Cannot open page</title></head><body>" + WebUtility.HtmlEncode(x.Message) + "</body></html>";
			}
			location = url;
			doc = new mshtml.HtmlDocumentImpl(html);
			doc.Changed = Render;
			Render();
			if (ProgressChange != null)
				ProgressChange(this, new DWebBrowserEvents2_ProgressChangeEvent(100, 100));
			Match t = Regex.Match(html, @"(?is)<title[^>]*>(.*?)</title>");
			if (TitleChange != null)
				TitleChange(this, new DWebBrowserEvents2_TitleChangeEvent(t.Success ? WebUtility.HtmlDecode(t.Groups[1].Value).Trim() : url));
			if (NavigateComplete2 != null)
				NavigateComplete2(this, new DWebBrowserEvents2_NavigateComplete2Event(null, url));
			busy = false;
			if (StatusTextChange != null)
				StatusTextChange(this, new DWebBrowserEvents2_StatusTextChangeEvent("Done"));
			if (ProgressChange != null)
				ProgressChange(this, new DWebBrowserEvents2_ProgressChangeEvent(-1, 100));
		}

		private static string Fetch(string url)
		{
			string lower = url.ToLower();
			if (lower.StartsWith("about:"))
				return "<html><body></body></html>";
			if (lower.StartsWith("http:") || lower.StartsWith("https:"))
			{
				// Only loopback hosts load here; any other host throws, and Complete shows the
				// message as an error page, while the real control fetches pages from any host.
				if (!new Uri(url).IsLoopback)
					throw new WebException("This stand-in opens web pages of this machine only.");
				WebClient client = new WebClient();
				client.Encoding = Encoding.UTF8;
				return client.DownloadString(url);
			}
			return File.ReadAllText(lower.StartsWith("file:") ? new Uri(url).LocalPath : url);
		}

		private void Render()
		{
			// Shows plain text only: scripts, styles and the head are removed and block tags
			// become line breaks, whereas the real control lays out and draws the page and runs
			// its scripts.
			string s = Regex.Replace(doc.Html, @"(?is)<(script|style|head)\b.*?</\1\s*>", "");
			s = Regex.Replace(s, @"\s+", " ");
			s = Regex.Replace(s, @"(?i)<(br|/?p|/div|/tr|/li|/h\d|/table)\b[^>]*>", "\n");
			s = WebUtility.HtmlDecode(Regex.Replace(s, "<[^>]*>", "")).Replace('\u00a0', ' ');
			view.Text = Regex.Replace(s, @"[ \t]*\n\s*", "\r\n").Trim();
		}
	}
}
