/*
 * Keeps the user's startup lists in one XML document that the constructor loads and Save writes
 * back. Simple flags are read directly through the App settings helpers. The constructor defaults
 * to powerblog.config under App.UserDir, and the UserConfigFile setting can replace that path. A
 * missing or unreadable file is replaced by a skeleton document. Each list property maps strings
 * to child elements under pbconfig/startup, and each setter rebuilds its element from scratch.
 * Changes stay in memory until Save is called. The static boolean properties never touch the
 * document.
 */
using System;
using System.IO;
using System.Xml;
using System.Windows.Forms;
using System.Collections;
using Galvirel;
using static Galvirel.Applications.PowerBlog.BlogObjects.Util;

namespace Galvirel.Applications.PowerBlog.PersonalClient2
{
	public class UserConfig
	{
		private XmlDocument ConfigDoc = null;

		public UserConfig()
		{
			// When App.UserDir does not exist, the default stays empty, so only a stored
			// UserConfigFile setting supplies a path; File.Exists on an empty path is false, which
			// leads to the skeleton.
			string fileName = "";
			if (Directory.Exists(App.UserDir))
				fileName = App.UserDir + @"\" + "powerblog.config";
			fileName = App.GetRegSetting("Settings", "UserConfigFile", fileName);

			XmlDocument doc = new XmlDocument();
			// Load failures are swallowed; the OuterXml check below decides whether the skeleton
			// is used.
			if (File.Exists(fileName))
			{
				try
				{
					doc.Load(fileName);
				}
				catch
				{
				}
			}

            // An empty document gets a skeleton stamped with the running product version. It has
            // empty blogs, webs, rssSubscriptions and ngSubscriptions elements.
            if (doc.OuterXml == "")
                doc.LoadXml("<?xml version=\"1.0\"?>\n" + 
                            "<pbconfig version=\"" + Application.ProductVersion + "\">" + 
                                "\t<startup>" + 
                                    "\t\t<blogs>" + 
                                    "\t\t</blogs>" + 
                                    "\t\t<webs>" + 
                                    "\t\t</webs>" + 
                                    "\t\t<rssSubscriptions>" + 
                                    "\t\t</rssSubscriptions>" +
                                    "\t\t<ngSubscriptions>" +
                                    "\t\t</ngSubscriptions>" +
                                "\t</startup>" + 
                            "</pbconfig>");

			ConfigDoc = doc;
		}

		/// <summary>
		/// Resolves the path the same way, but its default is always under App.UserDir. It deletes
		/// and recreates the file. A write failure is shown in a warning box instead of thrown, and
		/// the path is stored in the setting afterwards either way.
		/// </summary>
		public void Save()
		{
			string fileName = App.UserDir + @"\powerblog.config";
			fileName = App.GetRegSetting("Settings", "UserConfigFile", fileName);

			try
			{
				if (File.Exists(fileName))
					File.Delete(fileName);

				// The finally block closes the writer even when Write throws, so the file is
				// released before the message box appears.
				StreamWriter outFile = File.CreateText(fileName);
				try
				{
					outFile.Write(ConfigDoc.OuterXml);
					outFile.Flush();
				}
				finally
				{
					outFile.Close();
				}
			}
			catch (Exception x)
			{
				MessageBox.Show("Could not write powerblog.config to \"" + fileName + "\". Check your security settings in " + 
					App.UserDir + ". \n\n(Internal error: " + x.Message + ")", 
					"PowerBlog Error", 
					MessageBoxButtons.OK, 
					MessageBoxIcon.Warning);
			}

			App.SaveRegSetting("Settings", "UserConfigFile", fileName);
		}

		/// <summary>
		/// Returns the InnerText of every child of webs, whatever its element name, in document
		/// order. A missing webs node makes ChildNodes throw on null; that is caught and an empty
		/// array is returned.
		/// </summary>
		public string[] DefaultWebs
		{
			get
			{
				ArrayList retList = new ArrayList();
				XmlNodeList webNodes;
				try
				{
					webNodes = ConfigDoc.SelectSingleNode("/pbconfig/startup/webs").ChildNodes;
				} 
				catch
				{
					return new string[0];
				}
			
				foreach (XmlNode webNode in webNodes)
					retList.Add(webNode.InnerText);
			
				return (string[])retList.ToArray(typeof(string));
			}
			set
			{
				if (ConfigDoc == null)
					return;

				XmlNode webNode = ConfigDoc.SelectSingleNode("pbconfig/startup/webs");
				
				// If the webs node doesn't exist, then create it
				if (webNode == null)
				{
					// Adds startup under the pbconfig root when it is missing, and then adds the
					// list element under startup.
					if (ConfigDoc.SelectSingleNode("pbconfig/startup") == null)
					{
						XmlElement startupNode = ConfigDoc.CreateElement("startup");
						ConfigDoc.SelectSingleNode("pbconfig").AppendChild(startupNode);	
					}

					XmlNode newNode = ConfigDoc.CreateElement("webs");
					ConfigDoc.SelectSingleNode("pbconfig/startup").AppendChild(newNode);
					webNode = ConfigDoc.SelectSingleNode("pbconfig/startup/webs");
				}

				// Clearing InnerXml first makes the setter replace the list instead of appending.
				// Entries that are empty or whitespace only are skipped.
				webNode.InnerXml = "";

				for (int i=0;i<value.Length;i++)
				{
					string webBlog = value[i];
					if (webBlog.Trim() != "")
					{
						XmlNode gNode = ConfigDoc.CreateElement("url");
						gNode.InnerText = webBlog;
						webNode.AppendChild(gNode);
					}
				}
			}
		}

		/// <summary>
		/// Children named file are returned through App.FileUrlEncode, children named url are
		/// returned unchanged, and any other name is skipped.
		/// </summary>
		public string[] DefaultBlogs
		{
			get
			{
				ArrayList retList = new ArrayList();
				XmlNodeList blogNodes;
				try
				{
					blogNodes = ConfigDoc.SelectSingleNode("/pbconfig/startup/blogs").ChildNodes;
				} 
				catch
				{
					return new string[0];
				}
			
				foreach (XmlNode blogNode in blogNodes)
				{
					switch (blogNode.Name)
					{
						case "file":
							retList.Add(App.FileUrlEncode(blogNode.InnerText));
						break;

						case "url":
							retList.Add(blogNode.InnerText);
						break;
					}
				}
			
				return (string[])retList.ToArray(typeof(string));
			}
			set
			{
				if (ConfigDoc == null)
					return;

				XmlNode blogNode = ConfigDoc.SelectSingleNode("pbconfig/startup/blogs");
				
				// If the blogs node doesn't exist, then create it
				if (blogNode == null)
				{
					if (ConfigDoc.SelectSingleNode("pbconfig/startup") == null)
					{
						XmlElement startupNode = ConfigDoc.CreateElement("startup");
						ConfigDoc.SelectSingleNode("pbconfig").AppendChild(startupNode);	
					}

					XmlNode newNode = ConfigDoc.CreateElement("blogs");
					ConfigDoc.SelectSingleNode("pbconfig/startup").AppendChild(newNode);
					blogNode = ConfigDoc.SelectSingleNode("pbconfig/startup/blogs");
				}

				blogNode.InnerXml = "";

				for (int i=0;i<value.Length;i++)
				{
					string currentBlog = value[i];
					if (currentBlog.Trim() != "")
					{
						// Web addresses, and file paths the getter has already encoded as file
						// URLs, are written as url elements, which the getter returns unchanged;
						// plain paths are written as file elements.
						XmlNode gNode = ConfigDoc.CreateElement(currentBlog.IndexOf("://") > 0 ? "url" : "file");
						gNode.InnerText = currentBlog;
						blogNode.AppendChild(gNode);
					}
				}
			}
		}

		public string PrimaryDefaultBlog
		{
			get 
			{
				// A missing blogs node means no primary blog is stored.
				XmlNode blogNode = ConfigDoc.SelectSingleNode("/pbconfig/startup/blogs");
				if (blogNode == null)
					return "";

				// The primary blog is stored as an attribute on the blogs element, not as a child.
				XmlAttribute priAtt = blogNode.Attributes["primary"];
				if (priAtt != null)
					return priAtt.Value;
				else
					return "";
			}
			set
			{
				XmlNode blogNode = ConfigDoc.SelectSingleNode("/pbconfig/startup/blogs");
				// A missing blogs node is first created, empty, by the DefaultBlogs setter.
				if (blogNode == null)
				{
					DefaultBlogs = new string[0];
					blogNode = ConfigDoc.SelectSingleNode("/pbconfig/startup/blogs");
				}
				XmlUtil.SetXmlAttribute(blogNode, "primary", value);
			}
		}

		/// <summary>
		/// Reads children of an rss element under startup, whatever their names; the setter writes
		/// each entry as a src element there.
		/// </summary>
		public string[] DefaultRssSubscriptions
		{
			get
			{
				ArrayList retList = new ArrayList();
				XmlNodeList webNodes;
				try
				{
					webNodes = ConfigDoc.SelectSingleNode("/pbconfig/startup/rss").ChildNodes;
				} 
				catch
				{
					return new string[0];
				}
			
				foreach (XmlNode webNode in webNodes)
					retList.Add(webNode.InnerText);
			
				return (string[])retList.ToArray(typeof(string));
			}
			set
			{
				if (ConfigDoc == null)
					return;

				XmlNode rssNode = ConfigDoc.SelectSingleNode("pbconfig/startup/rss");
				
				// If the rss node doesn't exist, then create it
				if (rssNode == null)
				{
					if (ConfigDoc.SelectSingleNode("pbconfig/startup") == null)
					{
						XmlElement startupNode = ConfigDoc.CreateElement("startup");
						ConfigDoc.SelectSingleNode("pbconfig").AppendChild(startupNode);	
					}

					XmlNode newNode = ConfigDoc.CreateElement("rss");
					ConfigDoc.SelectSingleNode("pbconfig/startup").AppendChild(newNode);
					rssNode = ConfigDoc.SelectSingleNode("pbconfig/startup/rss");
				}

				rssNode.InnerXml = "";

				for (int i=0;i<value.Length;i++)
				{
					string webBlog = value[i];
					if (webBlog.Trim() != "")
					{
						XmlNode gNode = ConfigDoc.CreateElement("src");
						gNode.InnerText = webBlog;
						rssNode.AppendChild(gNode);
					}
				}
			}
		}

		/// <summary>
		/// Same layout as the RSS list, under an ng element, with src children.
		/// </summary>
		public string[] DefaultNewsgroupSubscriptions
		{
			get
			{
				ArrayList retList = new ArrayList();
				XmlNodeList ngNodes;
				try
				{
					ngNodes = ConfigDoc.SelectSingleNode("/pbconfig/startup/ng").ChildNodes;
				} 
				catch
				{
					return new string[0];
				}
			
				foreach (XmlNode ngNode in ngNodes)
					retList.Add(ngNode.InnerText);
			
				return (string[])retList.ToArray(typeof(string));
			}
			set
			{
				if (ConfigDoc == null)
					return;

				XmlNode ngNode = ConfigDoc.SelectSingleNode("pbconfig/startup/ng");
				
				// If the ng node doesn't exist, then create it
				if (ngNode == null)
				{
					if (ConfigDoc.SelectSingleNode("pbconfig/startup") == null)
					{
						XmlElement startupNode = ConfigDoc.CreateElement("startup");
						ConfigDoc.SelectSingleNode("pbconfig").AppendChild(startupNode);	
					}

					XmlNode newNode = ConfigDoc.CreateElement("ng");
					ConfigDoc.SelectSingleNode("pbconfig/startup").AppendChild(newNode);
					ngNode = ConfigDoc.SelectSingleNode("pbconfig/startup/ng");
				}

				ngNode.InnerXml = "";

				for (int i=0;i<value.Length;i++)
				{
					string curNg = value[i];
					if (curNg.Trim() != "")
					{
						XmlNode gNode = ConfigDoc.CreateElement("src");
						gNode.InnerText = curNg;
						ngNode.AppendChild(gNode);
					}
				}
			}
		}

		/// <summary>
		/// Hashtable returns null for a missing key, so a key stored with a null value also counts
		/// as not loaded.
		/// </summary>
		public bool BlogFileLoaded(Hashtable ht, object key)
		{
			// Check whether it is already loaded
			if (ht[key] != null)
				return true;
			else
				return false;
		}

		/// <summary>
		/// Applies App.CBln to the stored text, using "True" when unset. Any exception yields
		/// false. Setters store bool.ToString, which is "True" or "False".
		/// </summary>
		public static bool AutoSaveBlogs
		{
			get 
			{
				try
				{
					return App.CBln(App.GetRegSetting("Settings", "AutoSaveBlogs", "True"));
				} 
				catch
				{
					return false;
				}
			}
			set
			{
				App.SaveRegSetting("Settings", "AutoSaveBlogs", value.ToString());
			}
		}

		public static bool AutoInstallPlopUpdates
		{
			get 
			{
				try
				{
					return App.CBln(App.GetRegSetting("Settings", "AutoInstallPlopUpdates", "True"));
				} 
				catch
				{
					return false;
				}
			}
			set
			{
				App.SaveRegSetting("Settings", "AutoInstallPlopUpdates", value.ToString());
			}
		}

		public static bool AutoUpdate
		{
			get 
			{
				try
				{
					return App.CBln(App.GetRegSetting("Settings", "AutoUpdate", "True"));
				} 
				catch
				{
					return false;
				}
			}
			set
			{
				App.SaveRegSetting("Settings", "AutoUpdate", value.ToString());
			}
		}

		public static bool FirstRun
		{
			get 
			{
				try
				{
					return App.CBln(App.GetRegSetting("Settings", "FirstRun", "True"));
				} 
				catch
				{
					return false;
				}
			}
			set
			{
				App.SaveRegSetting("Settings", "FirstRun", value.ToString());
			}
		}

		/// <summary>
		/// The only static flag whose default is "False".
		/// </summary>
		public static bool PlayStartupSound
		{
			get 
			{
				try
				{
					return App.CBln(App.GetRegSetting("Settings", "PlayStartupSound", "False"));
				} 
				catch
				{
					return false;
				}
			}
			set
			{
				App.SaveRegSetting("Settings", "PlayStartupSound", value.ToString());
			}
		}
	}
}
