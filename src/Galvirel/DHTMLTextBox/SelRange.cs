using System;
using System.Drawing;
using System.Windows.Forms;
using Galvirel.Applications.PowerBlog.PersonalClient2;

namespace Galvirel.DHTMLTextBox
{
	/// <summary>
	/// The current selection of a DHTMLTextBox; its formatting commands change the HTML of the selected text.
	/// </summary>
	public class SelRange
	{
		private DHTMLTextBox box;

		internal SelRange(DHTMLTextBox box)
		{
			this.box = box;
		}

		public bool Bold
		{
			get
			{
				return box.Find(" B STRONG TH H1 H2 H3 H4 H5 H6 ", null) != null;
			}
			set
			{
				box.Style(value, "<STRONG>", "</STRONG>", " B STRONG ", null);
			}
		}

		public bool Italic
		{
			get
			{
				return box.Find(" I EM ", null) != null;
			}
			set
			{
				box.Style(value, "<EM>", "</EM>", " I EM ", null);
			}
		}

		public bool Underline
		{
			get
			{
				return box.Find(" U ", null) != null;
			}
			set
			{
				box.Style(value, "<U>", "</U>", " U ", null);
			}
		}

		/// <summary>
		/// The font face at the selection; "" is the default font.
		/// </summary>
		public string FontName
		{
			get
			{
				DHTMLTextBox.Elem f = box.Find(" FONT ", "face");
				return f == null ? "" : DHTMLTextBox.Attr(f, "face");
			}
			set
			{
				box.Style(value != "", "<FONT face=\"" + value + "\">", "</FONT>", " FONT ", "face");
			}
		}

		/// <summary>
		/// The HTML font size 1-7 at the selection, 0 if none is set.
		/// </summary>
		public int FontSize
		{
			get
			{
				DHTMLTextBox.Elem f = box.Find(" FONT ", "size");
				return f == null ? 0 : DHTMLTextBox.HtmlSize(f);
			}
			set
			{
				box.Style(true, "<FONT size=\"" + value + "\">", "</FONT>", null, null);
			}
		}

		public Color ForeColor
		{
			set
			{
				box.Style(true, "<FONT color=\"" + ColorTranslator.ToHtml(Color.FromArgb(value.ToArgb())) + "\">", "</FONT>", null, null);
			}
		}

		/// <summary>
		/// Replaces the selection with HTML.
		/// </summary>
		public string Html
		{
			set
			{
				box.Replace(value);
			}
		}

		public void Cut()
		{
			box.View.Cut();
		}

		public void Copy()
		{
			box.View.Copy();
		}

		public void Paste()
		{
			box.View.Paste(DataFormats.GetFormat(DataFormats.Text));
		}

		public void Delete()
		{
			box.View.SelectedText = "";
		}

		public void Indent()
		{
			box.Wrap(box.LineStart, box.LineEnd, "<BLOCKQUOTE>", "</BLOCKQUOTE>", null, true);
		}

		public void Outdent()
		{
			box.Unwrap(box.SelStart, box.SelEnd, " BLOCKQUOTE ", null);
		}

		public void InsertUnorderedList()
		{
			List("UL");
		}

		public void InsertOrderedList()
		{
			List("OL");
		}

		/// <summary>
		/// Takes the selected lines out of a list of this kind, or makes them one (a line per item).
		/// </summary>
		private void List(string name)
		{
			if (box.Find(" " + name + " ", null) != null)
				box.Unwrap(box.LineStart, box.LineEnd, " " + name + " LI ", null);
			else
				box.Wrap(box.LineStart, box.LineEnd, "<" + name + "><LI>", "</LI></" + name + ">", "</LI><LI>", true);
		}

		public void JustifyLeft()
		{
			Justify("left");
		}

		public void JustifyRight()
		{
			Justify("right");
		}

		public void JustifyCenter()
		{
			Justify("center");
		}

		private void Justify(string align)
		{
			int a = box.LineStart, b = box.LineEnd;
			bool undone = box.Unwrap(a, b, " DIV ", "align");
			box.Wrap(a, b, "<DIV align=\"" + align + "\">", "</DIV>", null, !undone);
		}

		/// <summary>
		/// Asks for a URL; null if cancelled.
		/// </summary>
		private string AskUrl(string title)
		{
			UrlDialog frm = new UrlDialog();
			if (title != null)
				frm.Text = title;
			frm.ShowDialog(box);
			return frm.Cancel || frm.Url == "" ? null : frm.Url;
		}

		public void CreateLink()
		{
			string url = AskUrl(null);
			if (url == null)
				return;
			if (box.SelStart < box.SelEnd)
				box.Wrap(box.SelStart, box.SelEnd, "<A href=\"" + url + "\">", "</A>", null, true);
			else
				box.Replace("<A href=\"" + url + "\">" + url + "</A>");
		}

		public void InsertImage()
		{
			string url = AskUrl("Select Image Source");
			if (url != null)
				box.Replace("<IMG src=\"" + url + "\">");
		}
	}
}
