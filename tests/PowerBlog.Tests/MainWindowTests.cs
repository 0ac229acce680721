/*
 * Starts the real main window through ProgramDriver and walks every top-level menu, requiring a
 * Click handler on each leaf command. Then it toggles View > Status Bar twice and checks that both
 * the bar and the saved view setting follow.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using Crownwood.Magic.Menus;
using Galvirel.Applications.PowerBlog.PersonalClient2;
using Xunit;

namespace PowerBlog.Tests
{
	public class MainWindowTests
	{
		[Fact]
		public void StartsWithEveryMenuWiredAndViewStatusBarHidesTheBar()
		{
			MainForm form = ProgramDriver.Start();
			foreach (string top in new string[] { "&File", "&Edit", "&View", "&Blog", "&Plop", "&Article", "&Tools", "&Help" })
			{
				List<MenuCommand> leaves = new List<MenuCommand>();
				Leaves(ProgramDriver.Menu(top), leaves);
				Assert.NotEmpty(leaves);
				// The private Click event field is read by reflection, and null means no handler
				// is attached; the message names the menu path that failed.
				foreach (MenuCommand c in leaves)
					Assert.True(typeof(MenuCommand).GetField("Click", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(c) != null, top + " > " + c.Text);
			}
			StatusBar bar = ProgramDriver.Field<StatusBar>(form, "sbStatusBar");
			Assert.True(ProgramDriver.Ui(() => bar.Visible));
			ProgramDriver.Click("&View", "&Status Bar");
			Assert.False(ProgramDriver.Ui(() => bar.Visible));
			Assert.False(App.UserViewSettings.DisplayStatusBar);
			ProgramDriver.Click("&View", "&Status Bar");
			Assert.True(ProgramDriver.Ui(() => bar.Visible));
		}

		private static void Leaves(MenuCommand cmd, List<MenuCommand> leaves)
		{
			for (int i = 0; i < cmd.MenuCommands.Count; i++)
			{
				MenuCommand c = cmd.MenuCommands[i];
				// Submenus are entered recursively and "-" separators are skipped, so only
				// clickable commands are collected.
				if (c.MenuCommands.Count > 0)
					Leaves(c, leaves);
				else if (c.Text != "-")
					leaves.Add(c);
			}
		}
	}
}
