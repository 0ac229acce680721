/*
 * Exposes view and window-layout preferences as properties that read or write a named entry under
 * "Settings" on every access, with nothing cached. Booleans are stored as bool.ToString text and
 * read through App.CBln; integers go through int.Parse, and IconSize is stored as its number. Only
 * AutoPreview catches conversion failures; the other getters let parse exceptions reach the
 * caller.
 */
using System;
using static Galvirel.Applications.PowerBlog.BlogObjects.Util;

namespace Galvirel.Applications.PowerBlog.PersonalClient2
{
	/// <summary>
	/// These numbers are the values MainToolbarIconSize stores and reads back.
	/// </summary>
	public enum IconSize {
		Small = 16,
		Large = 32
	};

	public class ViewConfig
	{
		public ViewConfig()
		{
		}
	
		/// <summary>
		/// Any exception while reading or converting gives false, the same as the default.
		/// </summary>
		public bool AutoPreview
		{
			get
			{
				try
				{
					return App.CBln(App.GetRegSetting("Settings", "ViewAutoPreview", "False"));
				} 
				catch
				{
					return false;
				}
			}
			set
			{
				App.SaveRegSetting("Settings", "ViewAutoPreview", value.ToString());
			}
		}

		public bool LogToFile
		{
			get { return App.CBln(App.GetRegSetting("Settings", "LogToFile", "True")); }
			set { App.SaveRegSetting("Settings", "LogToFile", value.ToString()); }
		}

		public bool DisplayLog
		{
			get { 
				return App.CBln(App.GetRegSetting("Settings", "ShowLog", "True"));
			}
			set { 
				App.SaveRegSetting("Settings", "ShowLog", value.ToString());
			}
		}

		public bool DisplayPreviewPane
		{
			get { 
				return App.CBln(App.GetRegSetting("Settings", "ViewPreviewPane", "True"));
			}
			set { 
				App.SaveRegSetting("Settings", "ViewPreviewPane", value.ToString());
			}
		}

		public bool DisplayTitlePanel
		{
			get { 
				return App.CBln(App.GetRegSetting("Settings", "ViewTitlePanel", "True"));
			}
			set { 
				App.SaveRegSetting("Settings", "ViewTitlePanel", value.ToString());
			}
		}
	
		public IconSize MainToolbarIconSize
		{
			// The default "16" gives Small. A stored number other than 16 or 32 still casts,
			// producing an IconSize that is neither named value.
			get { return (IconSize)Int32.Parse(App.GetRegSetting("Settings", "MainToolbarIconSize", "16"));}
			// Format "d" writes the decimal number, so Large is stored as "32".
			set { App.SaveRegSetting("Settings", "MainToolbarIconSize", ((int)value).ToString("d"));}
		}

		public bool DisplayStatusBar
		{
			get { return App.CBln(App.GetRegSetting("Settings", "ViewStatusBar", "True")); }
			set { App.SaveRegSetting("Settings", "ViewStatusBar", value.ToString()); }
		}

		public bool DisplayMainToolbarCaptions
		{
			get { return App.CBln(App.GetRegSetting("Settings", "ShowMainToolbarCaptions", "True"));}
			set { App.SaveRegSetting("Settings", "ShowMainToolbarCaptions", value.ToString());}
		}

		public bool DisplayMainToolbar
		{
			get { return App.CBln(App.GetRegSetting("Settings", "ShowMainToolbar", "True"));}
			set { App.SaveRegSetting("Settings", "ShowMainToolbar", value.ToString());}
		}
		
		public LogLevel LogLevel
		{
			// Parses the stored name case-insensitively, with "UserDetail" as the default; a name
			// that LogLevel does not define makes Enum.Parse throw ArgumentException.
			get { return (LogLevel)Enum.Parse(typeof(LogLevel), App.GetRegSetting("Settings", "LogLevel", "UserDetail"), true); }
			set { App.SaveRegSetting("Settings", "LogLevel", value.ToString()); }
		}
		public bool FocusLogWindow
		{
			get { 
				return App.CBln(App.GetRegSetting("Settings", "FocusLogWindow", "True"));
			}
			set { 
				App.SaveRegSetting("Settings", "FocusLogWindow", value.ToString());
			}
		}

		/// <summary>
		/// Window position and size default to 0 when unset; int.Parse throws on non-numeric text.
		/// </summary>
		public int MainForm_Top
		{
			get { return int.Parse(App.GetRegSetting("Settings", "MainForm_Top", "0")); }
			set { App.SaveRegSetting("Settings", "MainForm_Top", value.ToString()); }
		}

		public int MainForm_Left
		{
			get { return int.Parse(App.GetRegSetting("Settings", "MainForm_Left", "0")); }
			set { App.SaveRegSetting("Settings", "MainForm_Left", value.ToString()); }
		}

		public int MainForm_Height
		{
			get { return int.Parse(App.GetRegSetting("Settings", "MainForm_Height", "0")); }
			set { App.SaveRegSetting("Settings", "MainForm_Height", value.ToString()); }
		}

		public int MainForm_Width
		{
			get { return int.Parse(App.GetRegSetting("Settings", "MainForm_Width", "0")); }
			set { App.SaveRegSetting("Settings", "MainForm_Width", value.ToString()); }
		}

		public bool MainForm_Maximize
		{
			get { return App.CBln(App.GetRegSetting("Settings", "MainForm_Maximize", "True")); }
			set { App.SaveRegSetting("Settings", "MainForm_Maximize", value.ToString()); }
		}

		public bool ArticleListHoverRows
		{
			get 
			{ 
				return App.CBln(App.GetRegSetting("Settings", "HoverRows", "True")); 
			}
			set 
			{ 
				App.SaveRegSetting("Settings", "HoverRows", value.ToString()); 
			}
		}
	
		/// <summary>
		/// Defaults to 160 when no height is stored.
		/// </summary>
		public int ArticleListHeight
		{
			get { return int.Parse(App.GetRegSetting("Settings", "ArticleList_Height", "160")); }
			set { App.SaveRegSetting("Settings", "ArticleList_Height", value.ToString()); }
 		}
	}
}
