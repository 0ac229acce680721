// Stand-in for the Magic UI library (Crownwood.Magic.Menus): a menu bar (a MenuStrip inside), menu commands and
// popup menus (a modal WinForms ContextMenu).
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Crownwood.Magic.Collections;
using Crownwood.Magic.Common;

namespace Crownwood.Magic.Menus
{
	public enum Animation
	{
		System
	}

	public delegate void CommandHandler(MenuCommand item);

	public class MenuCommand : Component
	{
		private string text = "";
		private bool isChecked;
		private bool enabled = true;
		private bool visible = true;
		private MenuCommandCollection commands = new MenuCommandCollection();
		internal event EventHandler Changed;
		public event EventHandler Click;

		public MenuCommand()
		{
		}

		public MenuCommand(string text)
		{
			this.text = text;
		}

		public string Text { get { return text; } set { text = value; OnChanged(); } }
		public bool Checked { get { return isChecked; } set { isChecked = value; OnChanged(); } }
		public bool Enabled { get { return enabled; } set { enabled = value; OnChanged(); } }
		public bool Visible { get { return visible; } set { visible = value; OnChanged(); } }
		public string Description { get; set; } = "";
		public bool Break { get; set; }
		public bool RadioCheck { get; set; }
		public Shortcut Shortcut { get; set; }
		public Image Image { get; set; }
		public ImageList ImageList { get; set; }
		public int ImageIndex { get; set; } = -1;
		public MenuCommandCollection MenuCommands { get { return commands; } }

		internal Image ShownImage
		{
			get
			{
				if (Image == null && ImageList != null && ImageIndex >= 0 && ImageIndex < ImageList.Images.Count)
					return ImageList.Images[ImageIndex];
				return Image;
			}
		}

		public void PerformClick()
		{
			if (Click != null)
				Click(this, EventArgs.Empty);
		}

		private void OnChanged()
		{
			if (Changed != null)
				Changed(this, EventArgs.Empty);
		}
	}

	public class MenuControl : Control
	{
		private MenuStrip strip = new MenuStrip();
		private MenuCommandCollection commands = new MenuCommandCollection();
		public event CommandHandler Selected;

		public MenuControl()
		{
			strip.Dock = DockStyle.Fill;
			Controls.Add(strip);
			commands.Added += delegate(MenuCommand c) { strip.Items.Add(MakeItem(c)); };
		}

		/// <summary>
		/// AnimateStyle, AnimateTime, Direction, HighlightTextColor and Style are only stored here;
		/// the MenuStrip inside ignores them, unlike the Magic library's menu bar, which draws by
		/// them.
		/// </summary>
		public Animation AnimateStyle { get; set; }
		public int AnimateTime { get; set; }
		public Direction Direction { get; set; }
		public Color HighlightTextColor { get; set; }
		public VisualStyle Style { get; set; }
		public MenuCommandCollection MenuCommands { get { return commands; } }

		private ToolStripItem MakeItem(MenuCommand c)
		{
			if (c.Text != "-")
				return new CommandItem(this, c);
			ToolStripSeparator s = new ToolStripSeparator();
			s.Visible = c.Visible;
			return s;
		}

		private class CommandItem : ToolStripMenuItem
		{
			private MenuControl menuControl;
			private MenuCommand command;

			public CommandItem(MenuControl menuControl, MenuCommand command)
			{
				this.menuControl = menuControl;
				this.command = command;
				Image = command.ShownImage;
				ShortcutKeys = (Keys)command.Shortcut;
				Sync(null, null);
				command.Changed += Sync;
				DropDownOpening += RefreshImages;
				for (int i = 0; i < command.MenuCommands.Count; i++)
					DropDownItems.Add(menuControl.MakeItem(command.MenuCommands[i]));
				command.MenuCommands.Added += delegate(MenuCommand c) { DropDownItems.Add(menuControl.MakeItem(c)); };
			}

			private void Sync(object sender, EventArgs e)
			{
				if (command.Text == "-" && Owner != null)
				{
					command.Changed -= Sync;
					Owner.Items.Insert(Owner.Items.IndexOf(this), menuControl.MakeItem(command));
					Owner.Items.Remove(this);
					return;
				}
				Text = command.Text;
				Checked = command.Checked;
				Enabled = command.Enabled;
				Visible = command.Visible;
			}

			private void RefreshImages(object sender, EventArgs e)
			{
				foreach (ToolStripItem item in DropDownItems)
					if (item is CommandItem)
						item.Image = ((CommandItem)item).command.ShownImage;
			}

			protected override void OnClick(EventArgs e)
			{
				base.OnClick(e);
				if (DropDownItems.Count == 0)
					command.PerformClick();
			}

			protected override void OnMouseEnter(EventArgs e)
			{
				base.OnMouseEnter(e);
				if (menuControl.Selected != null)
					menuControl.Selected(command);
			}
		}
	}

	public class PopupMenu
	{
		private MenuCommandCollection commands = new MenuCommandCollection();
		private MenuCommand chosen;

		public MenuCommandCollection MenuCommands { get { return commands; } }

		public MenuCommand TrackPopup(Point screenPos)
		{
			Form form = Form.ActiveForm;
			if (form == null && Application.OpenForms.Count > 0)
				form = Application.OpenForms[Application.OpenForms.Count - 1];
			if (form == null)
				return null;
			chosen = null;
			using (ContextMenu menu = new ContextMenu())
			{
				Fill(menu.MenuItems, commands);
				menu.Show(form, form.PointToClient(screenPos));
			}
			if (chosen != null)
				chosen.PerformClick();
			return chosen;
		}

		private void Fill(Menu.MenuItemCollection items, MenuCommandCollection cmds)
		{
			for (int i = 0; i < cmds.Count; i++)
			{
				MenuCommand c = cmds[i];
				MenuItem item = items.Add(c.Text, delegate { chosen = c; });
				item.Checked = c.Checked;
				item.RadioCheck = c.RadioCheck;
				item.Enabled = c.Enabled;
				item.Visible = c.Visible;
				item.Break = c.Break;
				item.Shortcut = c.Shortcut;
				Fill(item.MenuItems, c.MenuCommands);
			}
		}
	}
}
