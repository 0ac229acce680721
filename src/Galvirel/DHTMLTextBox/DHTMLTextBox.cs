/*
 * Keeps an HTML body as the master copy and edits it through a RichTextBox. Parse turns the HTML
 * into the shown text and records, for each character, the HTML span it came from and a snapshot
 * of the elements open there. Show loads that text and formats it run by run. Typing is diffed
 * against the shown text and spliced into the HTML, and formatting commands rewrite tags through
 * Wrap or Unwrap. Each change runs Commit (undo push and reparse) and then Show or Done, and the
 * updating flag keeps Show's own writes from being read as edits.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace Galvirel.DHTMLTextBox
{
	/// <summary>
	/// HTML body editor: shows the body formatted in a rich text box and maps every edit back onto the HTML.
	/// </summary>
	public class DHTMLTextBox : System.Windows.Forms.UserControl
	{
		public delegate void HTMLEventHandler(mshtml.HTMLDocument document, mshtml.IHTMLEventObj e);
		public event HTMLEventHandler HtmlMouseDown;
		public event HTMLEventHandler HtmlChanged;
		public event HTMLEventHandler HtmlMouseUp;
		public event HTMLEventHandler HtmlSelectionChange;

		/// <summary>
		/// An element of the HTML: its name, open tag [OS, OE) and close tag [CS, CE) positions.
		/// </summary>
		internal class Elem
		{
			public string Name;
			public string Tag;
			public int OS, OE, CS = -1, CE = -1, Count;
		}

		/// <summary>
		/// Space-padded name lists for Is. Blocks start a new line, Voids never stay open, and
		/// Skips are dropped together with everything up to their close tag.
		/// </summary>
		private const string Blocks = " P DIV H1 H2 H3 H4 H5 H6 BLOCKQUOTE UL OL LI TABLE TR PRE CENTER HR ";
		private const string Voids = " BR IMG HR INPUT META LINK ";
		private const string Skips = " SCRIPT STYLE HEAD TITLE ";
		private static readonly float[] Sizes = {8, 10, 12, 14, 18, 24, 36};
		/// <summary>
		/// \G anchors the match at the '&lt;' being read. Group 1 holds the slash of a close tag
		/// and group 2 the name; "&lt;!" matches with both groups empty, so it yields no element.
		/// </summary>
		private static readonly Regex TagStart = new Regex(@"\G<(/?)([A-Za-z]\w*)|\G<!");

		private System.Windows.Forms.RichTextBox rtbView;
		private System.ComponentModel.Container components = null;
		private string html = "";
		private bool autoReset, updating;
		private string bodyCss = "";
		private Color borderColor;
		private Stack<string> undo = new Stack<string>(), redo = new Stack<string>();
		// The shown text, the HTML span [spanStart, spanEnd) behind each of its characters and the elements open there;
		// generated characters (line breaks, bullets) have an empty span at the next real character.
		internal string ShownText = "";
		private List<int> spanStart, spanEnd;
		private List<Elem[]> openElems;

		public DHTMLTextBox()
		{
			InitializeComponent();
			Parse();
		}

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

		#region Component Designer generated code
		private void InitializeComponent()
		{
			this.rtbView = new System.Windows.Forms.RichTextBox();
			this.SuspendLayout();
			// 
			// rtbView
			// 
			this.rtbView.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.rtbView.DetectUrls = false;
			this.rtbView.Dock = System.Windows.Forms.DockStyle.Fill;
			this.rtbView.HideSelection = false;
			this.rtbView.Location = new System.Drawing.Point(0, 0);
			this.rtbView.Name = "rtbView";
			this.rtbView.Size = new System.Drawing.Size(150, 150);
			this.rtbView.TabIndex = 0;
			this.rtbView.Text = "";
			this.rtbView.TextChanged += new System.EventHandler(this.rtbView_TextChanged);
			this.rtbView.SelectionChanged += new System.EventHandler(this.rtbView_SelectionChanged);
			this.rtbView.MouseDown += new System.Windows.Forms.MouseEventHandler(this.rtbView_MouseDown);
			this.rtbView.MouseUp += new System.Windows.Forms.MouseEventHandler(this.rtbView_MouseUp);
			// 
			// DHTMLTextBox
			// 
			this.Controls.Add(this.rtbView);
			this.Name = "DHTMLTextBox";
			this.Size = new System.Drawing.Size(150, 150);
			this.ResumeLayout(false);

		}
		#endregion

		#region Properties
		public bool AutoReset
		{
			set
			{
				autoReset = value;
			}
		}

		public string BodyStyleCssText
		{
			set
			{
				bodyCss = value;
			}
		}

		public Color BorderColor
		{
			set
			{
				borderColor = value;
			}
		}

		public int LeftMargin
		{
			set
			{
				Padding = new Padding(value, Padding.Top, Padding.Right, Padding.Bottom);
			}
		}

		public int TopMargin
		{
			set
			{
				Padding = new Padding(Padding.Left, value, Padding.Right, Padding.Bottom);
			}
		}

		public int RightMargin
		{
			set
			{
				Padding = new Padding(Padding.Left, Padding.Top, value, Padding.Bottom);
			}
		}

		public int BottomMargin
		{
			set
			{
				Padding = new Padding(Padding.Left, Padding.Top, Padding.Right, value);
			}
		}

		/// <summary>
		/// The body HTML. Setting it shows the new content (and clears undo when AutoReset is on).
		/// </summary>
		public string Html
		{
			get
			{
				return html;
			}
			set
			{
				html = value == null ? "" : value;
				if (autoReset)
				{
					undo.Clear();
					redo.Clear();
				}
				Parse();
				Show(0, 0);
			}
		}

		/// <summary>
		/// The plain text of the body.
		/// </summary>
		public override string Text
		{
			get
			{
				return ShownText.Replace("\n", "\r\n");
			}
		}

		public SelRange Selection
		{
			get
			{
				return new SelRange(this);
			}
		}
		#endregion

		public void Reset(string html)
		{
			Html = html;
			undo.Clear();
			redo.Clear();
		}

		public void Undo()
		{
			Step(undo, redo);
		}

		public void Redo()
		{
			Step(redo, undo);
		}

		private void Step(Stack<string> from, Stack<string> to)
		{
			// The current HTML goes onto the opposite stack before the popped one replaces it, so
			// Undo and Redo reverse each other. The caret is clamped because the restored text may
			// be shorter.
			if (from.Count == 0)
				return;
			to.Push(html);
			html = from.Pop();
			Parse();
			Done(Math.Min(rtbView.SelectionStart, ShownText.Length), 0);
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			// Mono drops the formatting set before the control is created.
			Show(0, 0);
		}

		protected override void OnGotFocus(EventArgs e)
		{
			base.OnGotFocus(e);
			rtbView.Focus();
		}

		#region HTML mapping
		private static bool Is(string names, string name)
		{
			return names.IndexOf(" " + name + " ") >= 0;
		}

		internal static string Attr(Elem el, string name)
		{
			// Only one of the three groups (double-quoted, single-quoted or bare) takes part in a
			// match, so joining them yields the value. A present but empty quoted value gives ""
			// rather than null.
			Match m = Regex.Match(el.Tag, @"\s" + name + @"\s*=\s*(?:""([^""]*)""|'([^']*)'|([^\s>]+))", RegexOptions.IgnoreCase);
			return m.Success ? m.Groups[1].Value + m.Groups[2].Value + m.Groups[3].Value : null;
		}

		/// <summary>
		/// The HTML size 1-7 of a FONT element, 0 if it has none.
		/// </summary>
		internal static int HtmlSize(Elem el)
		{
			string v = Attr(el, "size");
			int n;
			if (v == null || !int.TryParse(v, out n))
				return 0;
			// Relative sizes count from 3: "+2" parses as 2 and becomes 5, and "-1" becomes 2. The
			// result is clamped, so "9" gives 7.
			if (v.StartsWith("+") || v.StartsWith("-"))
				n += 3;
			return Math.Max(1, Math.Min(7, n));
		}

		private int To(string s, int from)
		{
			int k = html.IndexOf(s, from);
			return k < 0 ? html.Length : k + s.Length;
		}

		/// <summary>
		/// Rebuilds the shown text and its map from the HTML.
		/// </summary>
		private void Parse()
		{
			StringBuilder d = new StringBuilder();
			spanStart = new List<int>();
			spanEnd = new List<int>();
			openElems = new List<Elem[]>();
			List<Elem> open = new List<Elem>();
			Elem[] snap = new Elem[0];
			// pend holds breaks, bullets or tabs owed before the next visible text. They are
			// written only when real text follows, so several block closes in a row yield one line
			// break.
			string pend = "";
			int i = 0;
			while (i < html.Length)
			{
				char c = html[i];
				int j = i + 1;
				string add = null;
				Match m = c == '<' ? TagStart.Match(html, i) : Match.Empty;
				if (m.Success)
				{
					j = m.Value == "<!" && string.CompareOrdinal(html, i, "<!--", 0, 4) == 0 ? To("-->", i) : To(">", i);
					string name = m.Groups[2].Value.ToUpper();
					if (m.Groups[1].Length > 0)
					{
						// Searches from the innermost open element outward and closes only the
						// match; elements opened inside it stay open.
						for (int k = open.Count - 1; k >= 0; k--)
						{
							if (open[k].Name == name)
							{
								open[k].CS = i;
								open[k].CE = j;
								open.RemoveAt(k);
								// Each change to the open list makes a fresh array, so characters
								// under the same elements share one array object. Show uses that
								// reference equality to find formatting runs.
								snap = open.ToArray();
								break;
							}
						}
						if (Is(Blocks, name))
							pend = "\n";
					}
					else if (Is(Skips, name))
					{
						int k = html.IndexOf("</" + name, j, StringComparison.OrdinalIgnoreCase);
						j = k < 0 ? html.Length : To(">", k);
					}
					else if (name != "")
					{
						Elem el = new Elem();
						el.Name = name;
						el.Tag = html.Substring(i, j - i);
						el.OS = i;
						el.OE = j;
						if (name == "BR")
							add = "\n";
						else if (name == "IMG")
							add = "[image]";
						else if (name == "LI")
						{
							Elem list = Array.FindLast(snap, delegate(Elem x) { return x.Name == "UL" || x.Name == "OL"; });
							// Each LI inside an OL bumps that list's Count, giving "1. ", "2. "
							// and so on. An LI in a UL or in no list gets a bullet.
							pend = list != null && list.Name == "OL" ? "\n" + (++list.Count) + ". " : "\n\u2022 ";
						}
						else if (Is(Blocks, name))
							pend = "\n";
						else if ((name == "TD" || name == "TH") && pend == "")
							pend = "\t";
						if (!Is(Voids, name) && !el.Tag.EndsWith("/>"))
						{
							open.Add(el);
							snap = open.ToArray();
						}
					}
				}
				else if (c == '&')
				{
					j = To(";", i);
					string ent = html.Substring(i, j - i);
					// Short entities are decoded, and no-break spaces become plain ones: "&amp;"
					// gives "&" spanning all 5 characters. If decoding changes nothing, or the
					// entity has 10 or more characters, only the '&' is kept as text and parsing
					// resumes right after it.
					add = j - i < 10 ? WebUtility.HtmlDecode(ent).Replace('\u00a0', ' ') : ent;
					if (add == ent)
					{
						j = i + 1;
						add = "&";
					}
				}
				else if (char.IsWhiteSpace(c))
				{
					while (j < html.Length && char.IsWhiteSpace(html[j]))
						j++;
					// A whitespace run collapses to one space. It gives none at the start, after a
					// space, newline or tab, or where a break is pending.
					if (pend == "" && d.Length > 0 && " \n\t".IndexOf(d[d.Length - 1]) < 0)
						add = " ";
				}
				else
					add = c.ToString();
				if (add != null)
				{
					if (pend.StartsWith("\n") && (d.Length == 0 || d[d.Length - 1] == '\n'))
						pend = pend.Substring(1);
					// Pending characters get an empty span at i, which marks them as generated.
					// Added characters span the whole source [i, j), so all seven characters of
					// "[image]" map to one IMG tag.
					foreach (char g in pend)
						Put(d, g, i, i, snap);
					foreach (char g in add)
						Put(d, g, i, j, snap);
					pend = "";
				}
				i = j;
			}
			ShownText = d.ToString();
		}

		private void Put(StringBuilder d, char c, int s, int e, Elem[] snap)
		{
			d.Append(c);
			spanStart.Add(s);
			spanEnd.Add(e);
			openElems.Add(snap);
		}

		/// <summary>
		/// Shows the text formatted, one run per line and set of open elements (Mono fails on some runs
		/// holding a line break), and selects a range.
		/// </summary>
		private void Show(int start, int length)
		{
			updating = true;
			rtbView.Text = ShownText;
			// Example: "ab\ncd" under one snapshot gives runs [0,2) and [3,5), and the line break
			// stays unformatted on its own. Empty text never enters the loop.
			for (int a = 0, k = 1; k <= ShownText.Length; k++)
			{
				if (k == ShownText.Length || openElems[k] != openElems[a] || ShownText[k] == '\n' || ShownText[a] == '\n')
				{
					if (ShownText[a] != '\n')
						Format(a, k - a, openElems[a]);
					a = k;
				}
			}
			rtbView.Select(start, length);
			updating = false;
		}

		private void Format(int start, int length, Elem[] st)
		{
			FontStyle fs = FontStyle.Regular;
			string face = Font.Name;
			float size = Font.Size;
			Color color = ForeColor;
			HorizontalAlignment align = HorizontalAlignment.Left;
			int indent = 0;
			// Snapshots list outer elements first, so inner faces, sizes, colors and alignments
			// override outer ones. Styles and indents add up, each BLOCKQUOTE, UL or OL adding 20.
			// H1 maps to Sizes[5] = 24 points and H6 to Sizes[0] = 8.
			foreach (Elem el in st)
			{
				string n = el.Name;
				if (n == "B" || n == "STRONG" || n == "TH")
					fs |= FontStyle.Bold;
				else if (n.Length == 2 && n[0] == 'H' && char.IsDigit(n[1]) && n[1] <= '6')
				{
					fs |= FontStyle.Bold;
					size = Sizes[Math.Max(0, 6 - (n[1] - '0'))];
				}
				else if (n == "I" || n == "EM")
					fs |= FontStyle.Italic;
				else if (n == "U")
					fs |= FontStyle.Underline;
				else if (n == "A")
				{
					fs |= FontStyle.Underline;
					color = Color.Blue;
				}
				else if (n == "CENTER")
					align = HorizontalAlignment.Center;
				else if (Is(" BLOCKQUOTE UL OL ", n))
					indent += 20;
				else if (n == "FONT")
				{
					string v = Attr(el, "face");
					if (v != null)
						face = v.Split(',')[0].Trim();
					if (HtmlSize(el) > 0)
						size = Sizes[HtmlSize(el) - 1];
					v = Attr(el, "color");
					try
					{
						if (v != null)
							color = ColorTranslator.FromHtml(v);
					}
					catch
					{
					}
				}
				string al = Attr(el, "align");
				if (al != null && Is(" P DIV H1 H2 H3 H4 H5 H6 ", n))
					align = al.ToLower() == "center" ? HorizontalAlignment.Center : al.ToLower() == "right" ? HorizontalAlignment.Right : HorizontalAlignment.Left;
			}
			rtbView.Select(start, length);
			rtbView.SelectionFont = new Font(face, size, fs);
			rtbView.SelectionColor = color;
			rtbView.SelectionAlignment = align;
			rtbView.SelectionIndent = indent;
		}

		/// <summary>
		/// The HTML with the shown range [a, b) replaced by the HTML text ins, placed after the character before a.
		/// </summary>
		private string Splice(int a, int b, string ins)
		{
			StringBuilder h = new StringBuilder(html);
			int lo = html.Length;
			// Spans are removed back to front so earlier indexes stay valid. Generated characters
			// have empty spans and are skipped. Characters whose span was already removed fail the
			// spanEnd <= lo test, so each span goes once.
			for (int k = b - 1; k >= a; k--)
			{
				if (spanEnd[k] > spanStart[k] && spanEnd[k] <= lo)
				{
					h.Remove(spanStart[k], spanEnd[k] - spanStart[k]);
					lo = spanStart[k];
				}
			}
			// The insert goes after the HTML of the character before a. When a is 0 it goes before
			// the first character's HTML, and when nothing is shown it goes at the end.
			h.Insert(a > 0 ? spanEnd[a - 1] : ShownText.Length > 0 ? spanStart[0] : html.Length, ins);
			return h.ToString();
		}

		private void Commit(string h, bool push)
		{
			// A push saves the HTML being replaced and drops redo history. The view still shows
			// the old text until Show or Done runs.
			if (push)
			{
				undo.Push(html);
				redo.Clear();
			}
			html = h;
			Parse();
		}

		private void Done(int start, int length)
		{
			Show(start, length);
			if (HtmlChanged != null)
				HtmlChanged(null, null);
		}
		#endregion

		#region Selection commands
		internal int SelStart
		{
			get
			{
				return rtbView.SelectionStart;
			}
		}

		internal int SelEnd
		{
			get
			{
				return rtbView.SelectionStart + rtbView.SelectedText.Length;
			}
		}

		internal RichTextBox View
		{
			get
			{
				return rtbView;
			}
		}

		/// <summary>
		/// The innermost element at the selection named in names (and having attribute attr), or null.
		/// </summary>
		internal Elem Find(string names, string attr)
		{
			// With an empty selection the character left of the caret decides: a caret at 5 reads
			// character 4. FindLast then returns the innermost match.
			int k = Math.Max(0, SelStart < SelEnd ? SelStart : SelStart - 1);
			if (k >= ShownText.Length)
				return null;
			return Array.FindLast(openElems[k], delegate(Elem x) { return Is(names, x.Name) && (attr == null || Attr(x, attr) != null); });
		}

		/// <summary>
		/// Wraps the shown range [a, b) in open and close tags; br, if given, replaces the line breaks inside.
		/// </summary>
		internal void Wrap(int a, int b, string open, string close, string br, bool push)
		{
			if (a >= b)
				return;
			// Widen [p0, p1) over the elements it cuts through, so the new element nests properly.
			int p0 = spanStart[a], p1 = spanEnd[b - 1];
			// Repeats until nothing moves. An element opening before p0 and closing inside the
			// range pulls p0 back to its open tag. One opening inside and closing after p1 pushes
			// p1 past its close tag. Unclosed elements count as ending at the end of the HTML.
			for (bool moved = true; moved; )
			{
				moved = false;
				foreach (Elem[] st in openElems)
				{
					foreach (Elem el in st)
					{
						int cs = el.CS < 0 ? html.Length : el.CS, ce = el.CS < 0 ? html.Length : el.CE;
						if (el.OS < p0 && cs >= p0 && ce <= p1)
						{
							p0 = el.OS;
							moved = true;
						}
						else if (el.OS >= p0 && el.OS < p1 && cs >= p1)
						{
							p1 = ce;
							moved = true;
						}
					}
				}
			}
			StringBuilder h = new StringBuilder(html);
			// Edits run from the highest index down, close tag first and open tag last, so the
			// lower positions still to be used stay valid. Only line breaks that have HTML behind
			// them get replaced by br.
			h.Insert(p1, close);
			for (int k = b - 1; k >= a && br != null; k--)
			{
				if (ShownText[k] == '\n' && spanEnd[k] > spanStart[k])
				{
					h.Remove(spanStart[k], spanEnd[k] - spanStart[k]);
					h.Insert(spanStart[k], br);
				}
			}
			h.Insert(p0, open);
			Commit(h.ToString(), push);
			Done(a, b - a);
		}

		/// <summary>
		/// Removes the tags of the elements named in names (having attribute attr) that hold any of [a, b).
		/// </summary>
		internal bool Unwrap(int a, int b, string names, string attr)
		{
			List<Elem> els = new List<Elem>();
			for (int k = a; k < Math.Max(b, a + 1) && k < ShownText.Length; k++)
			{
				foreach (Elem el in openElems[k])
				{
					if (Is(names, el.Name) && (attr == null || Attr(el, attr) != null) && !els.Contains(el))
						els.Add(el);
				}
			}
			// Returns false with HTML and undo untouched when nothing matches. Justify uses that
			// to decide whether its Wrap needs its own undo entry.
			if (els.Count == 0)
				return false;
			List<int[]> tags = new List<int[]>();
			foreach (Elem el in els)
			{
				tags.Add(new int[] {el.OS, el.OE});
				if (el.CS >= 0)
					tags.Add(new int[] {el.CS, el.CE});
			}
			// Descending start order keeps the positions of the tags still to be removed valid.
			tags.Sort(delegate(int[] x, int[] y) { return y[0] - x[0]; });
			StringBuilder h = new StringBuilder(html);
			foreach (int[] t in tags)
				h.Remove(t[0], t[1] - t[0]);
			Commit(h.ToString(), true);
			Done(a, b - a);
			return true;
		}

		/// <summary>
		/// Sets or clears a text style: on wraps the selection, off removes the elements named in names.
		/// </summary>
		internal void Style(bool on, string open, string close, string names, string attr)
		{
			if (on)
				Wrap(SelStart, SelEnd, open, close, null, true);
			else
				Unwrap(SelStart, SelEnd, names, attr);
		}

		internal int LineStart
		{
			get
			{
				return SelStart == 0 ? 0 : ShownText.LastIndexOf('\n', SelStart - 1) + 1;
			}
		}

		internal int LineEnd
		{
			get
			{
				int k = SelEnd < ShownText.Length ? ShownText.IndexOf('\n', SelEnd) : -1;
				return k < 0 ? ShownText.Length : k;
			}
		}

		/// <summary>
		/// Replaces the selection with HTML and puts the caret after it.
		/// </summary>
		internal void Replace(string h)
		{
			// Keeps the caret the same distance from the end. With 10 shown characters and [3,5)
			// selected, tail is 5; replacing the selection with "xyz" gives 11 characters and puts
			// the caret at 6, just after the insert.
			int tail = ShownText.Length - SelEnd;
			Commit(Splice(SelStart, SelEnd, h), true);
			Done(Math.Max(0, ShownText.Length - tail), 0);
		}
		#endregion

		private void rtbView_TextChanged(object sender, System.EventArgs e)
		{
			if (updating)
				return;
			string t = rtbView.Text.Replace("\r", "");
			int p = 0, q = 0;
			// p is the unchanged prefix and q the unchanged suffix, capped so they never overlap.
			// Typing X after "ab" in "abc" gives p = 2, q = 1 and an insert of "X" spliced in
			// after the HTML of 'b'.
			while (p < ShownText.Length && p < t.Length && ShownText[p] == t[p])
				p++;
			while (q < ShownText.Length - p && q < t.Length - p && ShownText[ShownText.Length - 1 - q] == t[t.Length - 1 - q])
				q++;
			StringBuilder ins = new StringBuilder();
			// New line breaks become <BR>. A space at the start or after a space or line break
			// becomes &nbsp;, so Parse's collapsing keeps it; <, > and & are escaped.
			for (int k = p; k < t.Length - q; k++)
			{
				char c = t[k];
				if (c == '\n')
					ins.Append("<BR>");
				else if (c == ' ' && (k == 0 || t[k - 1] == ' ' || t[k - 1] == '\n'))
					ins.Append("&nbsp;");
				else
					ins.Append(c == '<' ? "&lt;" : c == '>' ? "&gt;" : c == '&' ? "&amp;" : c.ToString());
			}
			int sel = rtbView.SelectionStart;
			Commit(Splice(p, ShownText.Length - q, ins.ToString()), true);
			// Redraws only when reparsing changed what the box holds, for example a collapsed
			// space, with the caret clamped to the new length.
			if (ShownText != t)
				Show(Math.Min(sel, ShownText.Length), 0);
			if (HtmlChanged != null)
				HtmlChanged(null, null);
		}

		private void rtbView_SelectionChanged(object sender, System.EventArgs e)
		{
			if (!updating && HtmlSelectionChange != null)
				HtmlSelectionChange(null, null);
		}

		private void rtbView_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (HtmlMouseDown != null)
				HtmlMouseDown(null, null);
		}

		private void rtbView_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (HtmlMouseUp != null)
				HtmlMouseUp(null, null);
		}
	}
}
