// Stand-in for the Magic UI library (Crownwood.Magic.Collections): the menu command and tab page lists.
using System;
using System.Collections;
using Crownwood.Magic.Controls;
using Crownwood.Magic.Menus;

namespace Crownwood.Magic.Collections
{
	public class MenuCommandCollection
	{
		private ArrayList list = new ArrayList();
		internal event Action<MenuCommand> Added;

		public int Count { get { return list.Count; } }

		public MenuCommand this[int index] { get { return (MenuCommand)list[index]; } }

		public MenuCommand this[string text]
		{
			get
			{
				foreach (MenuCommand c in list)
					if (c.Text == text)
						return c;
				return null;
			}
		}

		public int Add(MenuCommand value)
		{
			int i = list.Add(value);
			if (Added != null)
				Added(value);
			return i;
		}

		public void AddRange(MenuCommand[] values)
		{
			foreach (MenuCommand c in values)
				Add(c);
		}
	}

	public class TabPageCollection : CollectionBase
	{
		private TabControl owner;

		internal TabPageCollection(TabControl owner)
		{
			this.owner = owner;
		}

		public TabPage this[int index] { get { return (TabPage)List[index]; } }

		public int Add(TabPage page)
		{
			return List.Add(page);
		}

		public void AddRange(TabPage[] pages)
		{
			foreach (TabPage p in pages)
				Add(p);
		}

		public void Remove(TabPage page)
		{
			List.Remove(page);
		}

		internal int IndexOf(TabPage page)
		{
			return List.IndexOf(page);
		}

		protected override void OnInsertComplete(int index, object value)
		{
			owner.Attach((TabPage)value);
		}

		protected override void OnRemoveComplete(int index, object value)
		{
			owner.Detach(index, (TabPage)value);
		}
	}
}
