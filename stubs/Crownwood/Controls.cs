// Stand-in for the Magic UI library (Crownwood.Magic.Controls): a tab control (a ToolStrip of page buttons above or
// below the shown page, with a close button) and its tab pages.
using System;
using System.Drawing;
using System.Windows.Forms;
using Crownwood.Magic.Collections;
using Crownwood.Magic.Common;

namespace Crownwood.Magic.Controls
{
	public class TabControl : System.Windows.Forms.Control
	{
		public enum VisualAppearance
		{
			MultiDocument,
			MultiForm,
			MultiBox
		}

		private ToolStrip header = new ToolStrip();
		private Panel body = new Panel();
		private TabPageCollection pages;
		private TabPage selected;
		private bool showClose;
		private ImageList imageList;
		public event EventHandler SelectionChanged;
		public event EventHandler ClosePressed;

		public TabControl()
		{
			pages = new TabPageCollection(this);
			header.GripStyle = ToolStripGripStyle.Hidden;
			header.Dock = DockStyle.Bottom;
			body.Dock = DockStyle.Fill;
			Controls.Add(body);
			Controls.Add(header);
		}

		public TabPageCollection TabPages { get { return pages; } }
		/// <summary>
		/// ShowArrows, IDEPixelArea, InsetPlain, Style and Appearance are only stored in this stub
		/// and change nothing on screen, unlike the Magic library, whose tab drawing follows them.
		/// </summary>
		public bool ShowArrows { get; set; }
		public bool IDEPixelArea { get; set; }
		public bool InsetPlain { get; set; }
		public VisualStyle Style { get; set; }
		public VisualAppearance Appearance { get; set; }
		public bool ShowClose { get { return showClose; } set { showClose = value; UpdateHeader(); } }
		public ImageList ImageList { get { return imageList; } set { imageList = value; UpdateHeader(); } }

		public bool PositionTop
		{
			get { return header.Dock == DockStyle.Top; }
			set { header.Dock = value ? DockStyle.Top : DockStyle.Bottom; }
		}

		public bool Multiline
		{
			get { return header.LayoutStyle == ToolStripLayoutStyle.Flow; }
			set { header.LayoutStyle = value ? ToolStripLayoutStyle.Flow : ToolStripLayoutStyle.HorizontalStackWithOverflow; }
		}

		public TabPage SelectedTab
		{
			get { return selected; }
			set
			{
				if (value != selected && (value == null || pages.IndexOf(value) >= 0))
					ShowPage(value);
			}
		}

		public int SelectedIndex
		{
			get { return pages.IndexOf(selected); }
			set
			{
				if (value >= 0 && value < pages.Count)
					SelectedTab = pages[value];
			}
		}

		internal void Attach(TabPage page)
		{
			page.Owner = this;
			page.Dock = DockStyle.Fill;
			((System.Windows.Forms.Control)page).Visible = false;
			body.Controls.Add(page);
			if (selected == null)
				ShowPage(page);
			else
				UpdateHeader();
		}

		internal void Detach(int index, TabPage page)
		{
			body.Controls.Remove(page);
			page.Owner = null;
			if (page != selected)
				UpdateHeader();
			else
			{
				selected = null;
				ShowPage(pages.Count == 0 ? null : pages[Math.Min(index, pages.Count - 1)]);
			}
		}

		private void ShowPage(TabPage page)
		{
			if (selected != null)
				((System.Windows.Forms.Control)selected).Visible = false;
			selected = page;
			if (page != null)
				((System.Windows.Forms.Control)page).Visible = true;
			UpdateHeader();
			if (SelectionChanged != null)
				SelectionChanged(this, EventArgs.Empty);
		}

		internal void UpdateHeader()
		{
			header.Items.Clear();
			foreach (TabPage p in pages)
				if (!p.Hidden)
				{
					TabPage page = p;
					ToolStripButton b = new ToolStripButton(p.Title, p.HeaderImage(imageList), delegate { SelectedTab = page; });
					b.Checked = p == selected;
					header.Items.Add(b);
				}
			if (showClose)
			{
				ToolStripButton close = new ToolStripButton("x", null, delegate { if (ClosePressed != null) ClosePressed(this, EventArgs.Empty); });
				close.Alignment = ToolStripItemAlignment.Right;
				header.Items.Add(close);
			}
			header.PerformLayout();
		}
	}

	public class TabPage : Panel
	{
		private string title = "";
		private System.Windows.Forms.Control control;
		private Icon icon;
		private Image iconImage;
		private ImageList imageList;
		private int imageIndex = -1;
		internal TabControl Owner;
		internal bool Hidden;

		public TabPage()
		{
		}

		public TabPage(string title)
		{
			this.title = title;
		}

		public TabPage(string title, System.Windows.Forms.Control control, Icon icon)
		{
			this.title = title;
			Control = control;
			Icon = icon;
		}

		public string Title { get { return title; } set { title = value; Changed(); } }
		public ImageList ImageList { get { return imageList; } set { imageList = value; Changed(); } }
		public int ImageIndex { get { return imageIndex; } set { imageIndex = value; Changed(); } }

		public Icon Icon
		{
			get { return icon; }
			set
			{
				icon = value;
				iconImage = value == null ? null : value.ToBitmap();
				Changed();
			}
		}

		public bool Selected
		{
			get { return Owner != null && Owner.SelectedTab == this; }
			set
			{
				if (value && Owner != null)
					Owner.SelectedTab = this;
			}
		}

		public System.Windows.Forms.Control Control
		{
			get { return control; }
			set
			{
				if (control != null && control.Parent == this)
					Controls.Remove(control);
				control = value;
				if (value != null)
				{
					value.Dock = DockStyle.Fill;
					Controls.Add(value);
				}
			}
		}

		internal Image HeaderImage(ImageList ownerList)
		{
			ImageList list = imageList != null ? imageList : ownerList;
			if (iconImage == null && list != null && imageIndex >= 0 && imageIndex < list.Images.Count)
				return list.Images[imageIndex];
			return iconImage;
		}

		public new bool Visible
		{
			get { return base.Visible; }
			set
			{
				Hidden = !value;
				Changed();
			}
		}

		private void Changed()
		{
			if (Owner != null)
				Owner.UpdateHeader();
		}
	}
}
