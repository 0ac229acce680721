/*
 * Builds Magic menu command trees from XML: each item element under a menu element becomes a
 * MenuCommand whose Click is bound by reflection to a method on the form, or on an object reached
 * through its public fields or properties. The string overloads parse the XML, either inline or
 * from a "file:" path, and pass the root menu element to the node overload, which recurses into
 * nested menu elements. A handler name is built from the root menu's id or name plus the chain of
 * item ids or names, cleaned and suffixed with "_Click", unless fullId or call overrides it.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using System.Text;
using System.Reflection;
using Crownwood.Magic.Menus;
using Crownwood.Magic.Collections;
using System.Web;

namespace Galvirel.Applications.Util.Menuing
{
	/// <summary>
	/// Loads Magic library menus from an XML description.
	/// </summary>
	internal class MagicMenuLoader
	{

		/// <summary>
		/// Loads the items of a menu node, including their submenus.
		/// This function assumes the outer tag is recognized.
		/// </summary>
		public static void LoadMenu(Form FormContext, ImageList imageList, MenuCommandCollection cmdCol, XmlNode xmlMenuNode)
		{
			// Only direct item children are read; nested items are reached through the recursion
			// below.
			XmlNodeList itemNodeList = xmlMenuNode.SelectNodes("item");
			if (itemNodeList != null)
			{
				for (int i = 0; i < itemNodeList.Count; i++)
				{
					XmlNode node = itemNodeList[i];
					string nodetext = node.Attributes["name"].Value;
					MenuCommand menu = new MenuCommand(nodetext);

					string mc = "";

					// if there's an id, use it preferentially over name.
					if (node.Attributes["id"] != null)
						mc = node.Attributes["id"].Value;
					else
						mc = node.Attributes["name"].Value;

					// Walks all ancestors and prepends each enclosing item's id or name, so with
					// root menu "Main", item "Save As" inside item "File" gives "FileSave As",
					// which becomes "MainFileSave_As_Click".
					XmlNode parent = node.ParentNode;
					do
					{
						if (parent.Name == "item")
							if (parent.Attributes["id"] != null)
								mc = parent.Attributes["id"].Value + mc;
							else
								mc = parent.Attributes["name"].Value + mc;

						parent = parent.ParentNode;
					}
					while (parent != null);

					// "/menu" is an absolute path, so nested levels still take the prefix from the
					// document's root menu, not from xmlMenuNode.
					if (xmlMenuNode.SelectSingleNode("/menu").Attributes["id"] != null)
						mc = xmlMenuNode.SelectSingleNode("/menu").Attributes["id"].Value + CleanMethodName(mc) + "_Click";
					else
						mc = xmlMenuNode.SelectSingleNode("/menu").Attributes["name"].Value + CleanMethodName(mc) + "_Click";

					// fullId replaces the ancestor chain but keeps the root prefix and the
					// "_Click" suffix.
					if (node.Attributes["fullId"] != null)
						if (xmlMenuNode.SelectSingleNode("/menu").Attributes["id"] != null)
							mc = xmlMenuNode.SelectSingleNode("/menu").Attributes["id"].Value + CleanMethodName(node.Attributes["fullId"].Value) + "_Click";
						else
							mc = xmlMenuNode.SelectSingleNode("/menu").Attributes["name"].Value + CleanMethodName(node.Attributes["fullId"].Value) + "_Click";

					// call is used as written, with no prefix or cleaning, and may be a dotted
					// path such as "field.Method".
					if (node.Attributes["call"] != null)
						mc = node.Attributes["call"].Value;

					OwnedMethodInfo m = null;
					// Without a dot the name is looked up as a public method on the form; if none
					// matches, Method is null and the item gets no Click handler.
					if (mc.IndexOf(".") == -1)
					{
						m = new OwnedMethodInfo(FormContext.GetType().GetMethod(mc), FormContext);
					}
					else
						m = GetMenuCall(mc, FormContext);

					if (m != null && m.Method != null)
					{
						ParameterInfo[] prms = m.Method.GetParameters();
						// Only two signatures are wired: (object, EventArgs) is bound directly,
						// and a parameterless method goes through ParamlessMethodInvoker; any
						// other signature leaves the item without a handler.
						if (prms.Length == 2 && prms[0].ParameterType == typeof(object) && prms[1].ParameterType == typeof(EventArgs))
						{
							menu.Click += (EventHandler)Delegate.CreateDelegate(typeof(EventHandler), m.Owner, m.Method.Name);
						}
						else if (prms.Length == 0)
						{
							menu.Click += new EventHandler(new ParamlessMethodInvoker(m).Invoke);
						}
					}
					if (node.Attributes["picture"] != null)
					{
						Image img = null;

						string fileName = node.Attributes["picture"].Value;
						// Both branches throw, so a picture attribute naming a missing file stops
						// loading the whole menu.
						if (!File.Exists(fileName))
						{
							if (node.Attributes["id"] != null)
								throw new FileNotFoundException("Invalid picture identifier for menu item \"" + ((node.Attributes["id"] != null) ? node.Attributes["id"].Value : node.Attributes["name"].Value) + "\". File not found.", fileName);
							
							throw new FileNotFoundException("Invalid picture identifier for menu item \"" + node.Attributes["name"].Value + "\". File not found.", fileName);
						}

						// The extension is the last four characters, lowercased, so "a.jpeg"
						// yields "jpeg" and falls to the default case.
						string fileext = fileName.Substring(fileName.Length - 4).ToLower();
						switch (fileext)
						{
							case ".ico":
								System.IO.Stream myStream = File.Open(fileName, FileMode.Open);
								// The icon is read at 16x16 and copied to a bitmap, so the stream
								// and icon can be released at once.
								Icon myIcon = new Icon(myStream, 16, 16);
								myStream.Close();
								img = myIcon.ToBitmap();
								myIcon.Dispose();
								break;
							case ".bmp":
							case ".png":
							case ".gif":
							case ".jpg":
							case ".tif":

								img = new Bitmap(fileName);
								break;
							default:
								throw new Exception("Invalid picture identifier for menu item \"" + node.Attributes["name"].Value + "\". Only GIF, JPG, BMP, PNG, TIF, ICO files allowed.");
						}


						if (img != null)
							menu.Image = img;
					}
					else if (node.Attributes["imageIndex"] != null)
					{
						// imageIndex is only consulted when there is no picture attribute.
						menu.ImageList = imageList;
						menu.ImageIndex = int.Parse(node.Attributes["imageIndex"].Value);
					}
					// Flags are changed only when their attribute is present; CBln turns
					// unrecognised text into false.
					if (node.Attributes["visible"] != null) menu.Visible = CBln(node.Attributes["visible"].Value);
					if (node.Attributes["checked"] != null) menu.Checked = CBln(node.Attributes["checked"].Value);
					if (node.Attributes["break"] != null) menu.Break = CBln(node.Attributes["break"].Value);
					if (node.Attributes["enabled"] != null) menu.Enabled = CBln(node.Attributes["enabled"].Value);
					if (node.Attributes["radioCheck"] != null) menu.RadioCheck = CBln(node.Attributes["radioCheck"].Value);
					if (node.Attributes["shortcut"] != null)
					{
						// "Ctrl+S" becomes "CtrlS" and parses case-insensitively to
						// Shortcut.CtrlS; a name not in the enum makes Enum.Parse throw.
						string shortcutStr = node.Attributes["shortcut"].Value.Replace("-", "").Replace(" ", "").Replace("+", "");
						menu.Shortcut = (Shortcut) Enum.Parse(typeof(Shortcut), shortcutStr, true);
					}

					// The fallback strips mnemonic ampersands but keeps escaped ones, so "Save &&
					// &Exit" becomes "Save & Exit".
					if (node.Attributes["description"] != null)
						menu.Description = node.Attributes["description"].Value;
					else if (node.SelectSingleNode("description") != null)
						menu.Description = node.SelectSingleNode("description").InnerText;
					else
						menu.Description = menu.Text.Replace("&&", "^_^").Replace("&", "").Replace("^_^", "&");

					// Only the first menu child is loaded into this item's submenu.
					if (node.SelectNodes("menu").Count > 0)
						LoadMenu(FormContext, imageList, menu.MenuCommands, node.SelectSingleNode("menu"));

					// The item is added after its submenu is filled.
					cmdCol.Add(menu);
				}
			}
		}

		public static void LoadMenu(Form FormContext, ImageList imageList, MenuCommandCollection cmdCol, string xml)
		{
			XmlDocument xmlDoc = new XmlDocument();
			// With no resolver, external DTDs and entities are not fetched.
			xmlDoc.XmlResolver = null;
			if (xml.Substring(0, 5) == "file:")
			{
				string fn = xml.Substring(5);
				xmlDoc.Load(fn);
			}
			else
			{
				xmlDoc.LoadXml(xml);
			}
			// The document root must be a menu element for any items to load.
			XmlNode mnode = xmlDoc.SelectSingleNode("/menu");
			LoadMenu(FormContext, imageList, cmdCol, mnode);
		}

		public static void LoadMenu(Form FormContext, ImageList imageList, MenuCommand cmd, string xml)
		{
			LoadMenu(FormContext, imageList, cmd.MenuCommands, xml);
		}
		public static void LoadMenu(Form FormContext, ImageList imageList, MenuControl ctrl, string xml)
		{
			LoadMenu(FormContext, imageList, ctrl.MenuCommands, xml);
		}

		/// <summary>
		/// Case and surrounding whitespace are ignored; "true", "1", "-1", "yes" and "on" give
		/// true, anything else false.
		/// </summary>
		private static bool CBln(string val)
		{
			bool rVal = false;


			val = val.ToLower().Trim();

			try
			{
				rVal = bool.Parse(val);
			}
			catch
			{
			}
			
			if (!rVal)
				if (val == "true" || val == "1" || val == "yes" || val == "1" || val == "-1" || val == "on")
					rVal = true;

			return rVal;
		}

		/// <summary>
		/// Spaces become underscores and every other character outside ASCII letters, digits and
		/// underscore is dropped, so "Save As..." becomes "Save_As".
		/// </summary>
		internal static string CleanMethodName(string str)
		{
			str = str.Replace(" ", "_");
			string OKChars = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789_";
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < str.Length; i++)
				if (OKChars.IndexOf(str.Substring(i, 1)) > -1)
					sb.Append(str, i, 1);

			return sb.ToString();
		}

		/// <summary>
		/// Splits at the first dot and follows a public field, or else a public property, of that
		/// name, recursing on its value; if neither exists it returns null.
		/// </summary>
		private static OwnedMethodInfo GetMenuCall(string method, object obj)
		{
			Type t = obj.GetType();

			if (method.IndexOf(".") == -1)
			{
				return new OwnedMethodInfo(t.GetMethod(method), obj);
			}
			else
			{
				string sub = method.Substring(0, method.IndexOf("."));
				method = method.Substring(method.IndexOf(".") + 1);

				FieldInfo field = t.GetField(sub);
				PropertyInfo prop = t.GetProperty(sub);

				if (field != null)
				{
					object o2 = field.GetValue(obj);
					
					return GetMenuCall(method, o2);
				}
				else if (prop != null)
				{
					object o2 = prop.GetValue(obj, new object[] { });
					return GetMenuCall(method, o2);
				}
				else return null;
			}
		}
		
		/// <summary>
		/// Adapts a parameterless method to EventHandler, dropping the sender and event arguments.
		/// </summary>
		class ParamlessMethodInvoker
		{
			private MethodInfo Method = null;
			private object Owner = null;

			public ParamlessMethodInvoker(MethodInfo mi, object owner)
			{
				this.Method = mi;
				this.Owner = owner;
			}

			public ParamlessMethodInvoker(OwnedMethodInfo omi)
			{
				this.Method = omi.Method;
				this.Owner = omi.Owner;
			}
			
			public void Invoke(object sender, EventArgs e)
			{
				Method.Invoke(Owner, new object[] { });
			}
		}

		/// <summary>
		/// Pairs a method with the instance it must be invoked on, which may be an object reached
		/// from the form rather than the form itself.
		/// </summary>
		class OwnedMethodInfo
		{
			public MethodInfo Method = null;
			public object Owner = null;

			public OwnedMethodInfo(MethodInfo mi, object obj)
			{
				this.Method = mi;
				this.Owner = obj;
			}
		}
	}
}
