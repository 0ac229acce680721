// Stand-in for the PBGrid ActiveX article grid (its AxPBGrid6 control wrapper and PBGrid6 cell objects) and for the OLE
// font interface (stdole): a small working grid on a ListView in details view. Rows and columns are 1-based.
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.VisualBasic.Compatibility.VB6;

namespace stdole
{
	/// <summary>
	/// Only Bold is declared here, while the stdole Font interface also has Name, Size, Italic,
	/// Underline, Strikethrough, Weight and Charset.
	/// </summary>
	public interface Font
	{
		bool Bold { get; set; }
	}
}

namespace PBGrid6
{
	public class cGridCell : stdole.Font
	{
		private AxPBGrid6.AxPBGrid grid;
		private ListViewItem.ListViewSubItem sub;

		internal cGridCell(AxPBGrid6.AxPBGrid grid, ListViewItem.ListViewSubItem sub)
		{
			this.grid = grid;
			this.sub = sub;
		}

		public object Text
		{
			get { return sub.Text; }
			set { sub.Text = Convert.ToString(value); }
		}

		public object Font
		{
			get { return this; }
		}

		bool stdole.Font.Bold
		{
			get { return sub.Font.Bold; }
			set { sub.Font = grid.CellFont(sub.Font.Name, value ? sub.Font.Style | FontStyle.Bold : sub.Font.Style & ~FontStyle.Bold); }
		}

		public uint BackColor
		{
			get { return (uint)ColorTranslator.ToOle(sub.BackColor); }
			set { sub.BackColor = ColorTranslator.FromOle((int)value); }
		}

		public void DefaultBackColor()
		{
			sub.BackColor = grid.List.BackColor;
		}
	}
}

namespace AxPBGrid6
{
	public delegate void __PBGrid_SelectionChangeEventHandler(object sender, __PBGrid_SelectionChangeEvent e);
	public delegate void __PBGrid_KeyDownEventHandler(object sender, __PBGrid_KeyDownEvent e);
	public delegate void __PBGrid_MouseUpEventHandler(object sender, __PBGrid_MouseUpEvent e);
	public delegate void __PBGrid_MouseMoveEventHandler(object sender, __PBGrid_MouseMoveEvent e);
	public delegate void __PBGrid_MouseDownEventHandler(object sender, __PBGrid_MouseDownEvent e);
	public delegate void __PBGrid_AfterMouseDownEventHandler(object sender, __PBGrid_AfterMouseDownEvent e);
	public delegate void __PBGrid_DblClickEventHandler(object sender, __PBGrid_DblClickEvent e);
	public delegate void __PBGrid_ColumnClickEventHandler(object sender, __PBGrid_ColumnClickEvent e);
	public delegate void __PBGrid_ColumnWidthChangingEventHandler(object sender, __PBGrid_ColumnWidthChangingEvent e);
	public delegate void __PBGrid_ColumnWidthChangedEventHandler(object sender, __PBGrid_ColumnWidthChangedEvent e);
	public delegate void __PBGrid_ColumnWidthStartChangeEventHandler(object sender, __PBGrid_ColumnWidthStartChangeEvent e);

	public class __PBGrid_SelectionChangeEvent
	{
		public int lRow, lCol;
		public __PBGrid_SelectionChangeEvent(int lRow, int lCol)
		{
			this.lRow = lRow;
			this.lCol = lCol;
		}
	}

	public class __PBGrid_KeyDownEvent
	{
		public short keyCode, shift;
		public __PBGrid_KeyDownEvent(short keyCode, short shift)
		{
			this.keyCode = keyCode;
			this.shift = shift;
		}
	}

	public class __PBGrid_MouseEvent
	{
		public short button, shift;
		public float x, y;
		public __PBGrid_MouseEvent(short button, short shift, float x, float y)
		{
			this.button = button;
			this.shift = shift;
			this.x = x;
			this.y = y;
		}
	}

	public class __PBGrid_MouseUpEvent : __PBGrid_MouseEvent
	{
		public __PBGrid_MouseUpEvent(short button, short shift, float x, float y) : base(button, shift, x, y)
		{
		}
	}

	public class __PBGrid_MouseMoveEvent : __PBGrid_MouseEvent
	{
		public __PBGrid_MouseMoveEvent(short button, short shift, float x, float y) : base(button, shift, x, y)
		{
		}
	}

	public class __PBGrid_MouseDownEvent : __PBGrid_MouseEvent
	{
		public __PBGrid_MouseDownEvent(short button, short shift, float x, float y) : base(button, shift, x, y)
		{
		}
	}

	public class __PBGrid_AfterMouseDownEvent : __PBGrid_MouseEvent
	{
		public __PBGrid_AfterMouseDownEvent(short button, short shift, float x, float y) : base(button, shift, x, y)
		{
		}
	}

	public class __PBGrid_DblClickEvent
	{
		public int lRow, lCol;
		public __PBGrid_DblClickEvent(int lRow, int lCol)
		{
			this.lRow = lRow;
			this.lCol = lCol;
		}
	}

	public class __PBGrid_ColumnClickEvent
	{
		public int lCol;
		public __PBGrid_ColumnClickEvent(int lCol)
		{
			this.lCol = lCol;
		}
	}

	public class __PBGrid_ColumnWidthChangingEvent
	{
		public int lCol, lWidth;
		public __PBGrid_ColumnWidthChangingEvent(int lCol, int lWidth)
		{
			this.lCol = lCol;
			this.lWidth = lWidth;
		}
	}

	public class __PBGrid_ColumnWidthChangedEvent
	{
		public int lCol, lWidth;
		public __PBGrid_ColumnWidthChangedEvent(int lCol, int lWidth)
		{
			this.lCol = lCol;
			this.lWidth = lWidth;
		}
	}

	public class __PBGrid_ColumnWidthStartChangeEvent
	{
		public int lCol;
		public __PBGrid_ColumnWidthStartChangeEvent(int lCol)
		{
			this.lCol = lCol;
		}
	}

	/// <summary>
	/// This stub derives from Control rather than AxHost, as ActiveX importer wrappers do, so it
	/// hosts no COM control and instead draws its own ListView.
	/// </summary>
	public class AxPBGrid : Control, ISupportInitialize
	{
		private static readonly string[] ColumnKeys = { "COL_KEY", "COL_BLOGKEY", "COL_SIGNIFICANCE", "COL_PUBLISH", "COL_TITLE", "COL_AUTHOR", "COL_CREATEDATE", "COL_PUBLISHDATE", "COL_MODIFYDATE", "COL_CATEGORY", "COL_BODY" };
		private static readonly string[] Captions = { "", "", "!", "Status", "Title", "Author", "Created", "Published", "Modified", "Category", "Preview" };
		private static readonly int[] Widths = { 0, 0, 20, 70, 220, 110, 130, 130, 130, 100, 0 };
		internal ListView List = new ListView();
		private Hashtable fonts = new Hashtable();
		private ListViewItem selected;
		private bool redraw = true, selecting, resizing, sortDesc = true;
		private int sortCol = 7; // COL_CREATEDATE, newest first

		public event __PBGrid_KeyDownEventHandler KeyDownEvent;
		public event __PBGrid_MouseDownEventHandler MouseDownEvent;
		public event __PBGrid_ColumnWidthStartChangeEventHandler ColumnWidthStartChange;
		public event __PBGrid_DblClickEventHandler DblClick;
		public event EventHandler ColumnOrderChanged;
		public event __PBGrid_ColumnWidthChangingEventHandler ColumnWidthChanging;
		public event __PBGrid_ColumnWidthChangedEventHandler ColumnWidthChanged;
		public event __PBGrid_ColumnClickEventHandler ColumnClick;
		public event __PBGrid_SelectionChangeEventHandler SelectionChange;
		public event __PBGrid_MouseMoveEventHandler MouseMoveEvent;
		public event __PBGrid_MouseUpEventHandler MouseUpEvent;
		public event __PBGrid_AfterMouseDownEventHandler AfterMouseDown;

		public AxPBGrid()
		{
			List.View = View.Details;
			List.FullRowSelect = true;
			List.MultiSelect = false;
			List.HideSelection = false;
			List.AllowColumnReorder = true;
			List.BackColor = SystemColors.Window;
			List.Dock = DockStyle.Fill;
			List.ItemSelectionChanged += (s, e) =>
			{
				if (selecting || e.IsSelected == (e.Item == selected))
					return;
				selected = e.IsSelected ? e.Item : null;
				if (selected != null) OnSelectionChange(e.ItemIndex + 1);
			};
			List.DoubleClick += (s, e) => { if (DblClick != null) DblClick(this, new __PBGrid_DblClickEvent(SelectedRow, 1)); };
			List.KeyDown += (s, e) => { if (KeyDownEvent != null) KeyDownEvent(this, new __PBGrid_KeyDownEvent((short)e.KeyValue, (short)((int)e.Modifiers >> 16))); };
			List.MouseDown += (s, e) =>
			{
				if (MouseDownEvent != null) MouseDownEvent(this, new __PBGrid_MouseDownEvent(Button(e), Shift(), TwipsX(e), TwipsY(e)));
				if (AfterMouseDown != null) AfterMouseDown(this, new __PBGrid_AfterMouseDownEvent(Button(e), Shift(), TwipsX(e), TwipsY(e)));
			};
			List.MouseUp += (s, e) => { if (MouseUpEvent != null) MouseUpEvent(this, new __PBGrid_MouseUpEvent(Button(e), Shift(), TwipsX(e), TwipsY(e))); };
			List.MouseMove += (s, e) => { if (MouseMoveEvent != null) MouseMoveEvent(this, new __PBGrid_MouseMoveEvent(Button(e), Shift(), TwipsX(e), TwipsY(e))); };
			List.ColumnClick += (s, e) =>
			{
				if (PB_HandleSorting)
				{
					sortDesc = sortCol == e.Column + 1 && !sortDesc;
					sortCol = e.Column + 1;
					Sort();
				}
				if (ColumnClick != null) ColumnClick(this, new __PBGrid_ColumnClickEvent(e.Column + 1));
			};
			List.ColumnWidthChanging += (s, e) =>
			{
				if (!resizing && ColumnWidthStartChange != null) ColumnWidthStartChange(this, new __PBGrid_ColumnWidthStartChangeEvent(e.ColumnIndex + 1));
				resizing = true;
				if (ColumnWidthChanging != null) ColumnWidthChanging(this, new __PBGrid_ColumnWidthChangingEvent(e.ColumnIndex + 1, e.NewWidth));
			};
			List.ColumnWidthChanged += (s, e) =>
			{
				resizing = false;
				if (ColumnWidthChanged != null) ColumnWidthChanged(this, new __PBGrid_ColumnWidthChangedEvent(e.ColumnIndex + 1, List.Columns[e.ColumnIndex].Width));
			};
			List.ColumnReordered += (s, e) => { if (ColumnOrderChanged != null) ColumnOrderChanged(this, EventArgs.Empty); };
			Controls.Add(List);
			Clear(true);
		}

		void ISupportInitialize.BeginInit()
		{
		}

		void ISupportInitialize.EndInit()
		{
		}

		public ContainerControl ContainingControl { get; set; }

		/// <summary>
		/// On a real AxHost, setting OcxState loads the control from the saved state; here the
		/// value is only stored and nothing reads it.
		/// </summary>
		public AxHost.State OcxState { get; set; }

		public bool PB_HandleSorting { get; set; }

		public bool PB_Resetting { get; set; }

		public bool Redraw
		{
			get { return redraw; }
			set
			{
				if (value == redraw)
					return;
				redraw = value;
				if (value)
					List.EndUpdate();
				else
					List.BeginUpdate();
			}
		}

		public int Rows
		{
			get { return List.Items.Count; }
		}

		public int Columns
		{
			get { return List.Columns.Count; }
		}

		public int SelectedRow
		{
			get { return selected != null && selected.ListView == List ? selected.Index + 1 : 0; }
			set
			{
				ListViewItem old = selected;
				selected = value > 0 ? List.Items[value - 1] : null;
				ShowSelection();
				if (selected != null && selected != old)
					OnSelectionChange(value);
			}
		}

		public void PB_Setup(short style, string appName, string layoutKey)
		{
			Clear(true);
		}

		public void Clear(bool resetColumns)
		{
			List.Items.Clear();
			for (int i = 0; resetColumns && i < ColumnKeys.Length; i++)
			{
				if (List.Columns.Count == i)
					List.Columns.Add(Captions[i]);
				List.Columns[i].Width = Widths[i];
				List.Columns[i].DisplayIndex = i;
			}
		}

		public void PB_SetMousePointer(int pointer)
		{
			Cursor = pointer == 11 ? Cursors.WaitCursor : Cursors.Default;
		}

		public PBGrid6.cGridCell get_Cell(int row, int col)
		{
			return new PBGrid6.cGridCell(this, Sub(row, col));
		}

		public object get_ColumnIndex(string key)
		{
			return Array.IndexOf(ColumnKeys, key) + 1;
		}

		public string get_ColumnKey(int col)
		{
			return ColumnKeys[col - 1];
		}

		public void AddRow(int rowBefore, string key, bool visible, int height, bool groupRow, int itemData)
		{
			ListViewItem item = new ListViewItem();
			item.UseItemStyleForSubItems = false;
			item.Tag = key;
			for (int i = 1; i < List.Columns.Count; i++)
				item.SubItems.Add("");
			selecting = true;
			if (rowBefore >= 1 && rowBefore <= List.Items.Count)
				List.Items.Insert(rowBefore - 1, item);
			else
				List.Items.Add(item);
			selecting = false;
		}

		public void RemoveRow(int row)
		{
			List.Items.RemoveAt(row - 1);
		}

		public void PB_ReSort()
		{
			Sort();
		}

		/// <summary>Sorts the rows on the sort column (dates as dates), keeping the selected row selected.</summary>
		public void Sort()
		{
			ListViewItem[] items = new ListViewItem[List.Items.Count];
			List.Items.CopyTo(items, 0);
			Array.Sort(items, (a, b) =>
			{
				string x = a.SubItems[sortCol - 1].Text, y = b.SubItems[sortCol - 1].Text;
				DateTime dx, dy;
				int r = DateTime.TryParse(x, out dx) && DateTime.TryParse(y, out dy) ? dx.CompareTo(dy) : string.Compare(x, y, StringComparison.CurrentCultureIgnoreCase);
				return sortDesc ? -r : r;
			});
			selecting = true;
			List.Items.Clear();
			List.Items.AddRange(items);
			selecting = false;
			ShowSelection();
		}

		public void PB_SetArticleHdrColumn(int row, int col, string text, string fontName, bool bold)
		{
			ListViewItem.ListViewSubItem s = Sub(row, col);
			s.Text = text;
			s.Font = CellFont(fontName, bold ? FontStyle.Bold : FontStyle.Regular);
		}

		public void PB_SetArticleSigColumn(int row, int col, string significance)
		{
			Sub(row, col).Text = significance == "High" ? "!" : significance == "Low" ? "\u2193" : "";
		}

		public void PB_SetArticlePubColumn(int row, int col, string publishDate, bool modified, bool deleted)
		{
			Sub(row, col).Text = deleted ? "Deleted" : publishDate == "" ? "" : modified ? "Modified" : "Published";
		}

		public void PB_SetArticleBdyColumn(int row, int col, string text, bool visible, string fontName, bool bold, bool italic, int win32Color)
		{
			ListViewItem.ListViewSubItem s = Sub(row, col);
			s.Text = text;
			s.Font = CellFont(fontName, (bold ? FontStyle.Bold : FontStyle.Regular) | (italic ? FontStyle.Italic : FontStyle.Regular));
			s.ForeColor = ColorTranslator.FromWin32(win32Color);
			ColumnHeader h = List.Columns[col - 1];
			if (visible == (h.Width == 0))
				h.Width = visible ? 250 : 0;
		}

		public void CellFromPoint(int xPixels, int yPixels, ref int row, ref int col)
		{
			ListViewHitTestInfo hit = List.HitTest(xPixels, yPixels);
			row = hit.Item == null ? 0 : hit.Item.Index + 1;
			col = hit.SubItem == null ? 0 : hit.Item.SubItems.IndexOf(hit.SubItem) + 1;
		}

		internal System.Drawing.Font CellFont(string name, FontStyle style)
		{
			string key = name + "/" + style;
			if (fonts[key] == null)
				fonts[key] = new System.Drawing.Font(name, Font.Size, style);
			return (System.Drawing.Font)fonts[key];
		}

		private ListViewItem.ListViewSubItem Sub(int row, int col)
		{
			return List.Items[row - 1].SubItems[col - 1];
		}

		private void ShowSelection()
		{
			selecting = true;
			List.SelectedItems.Clear();
			if (selected != null && selected.ListView == List)
			{
				selected.Selected = selected.Focused = true;
				selected.EnsureVisible();
			}
			selecting = false;
		}

		private void OnSelectionChange(int row)
		{
			if (SelectionChange != null)
				SelectionChange(this, new __PBGrid_SelectionChangeEvent(row, 1));
		}

		private static short Button(MouseEventArgs e)
		{
			return (short)(((int)e.Button >> 20) & 7);
		}

		private static short Shift()
		{
			return (short)((int)ModifierKeys >> 16);
		}

		private static float TwipsX(MouseEventArgs e)
		{
			return e.X * Support.TwipsPerPixelX();
		}

		private static float TwipsY(MouseEventArgs e)
		{
			return e.Y * Support.TwipsPerPixelY();
		}
	}
}
