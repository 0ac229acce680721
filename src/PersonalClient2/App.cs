/*
 * Serves as the client's static entry point and shared service hub. Main exits when another
 * process of the same name is running and stops at a fixed expiry point. Otherwise it shows a
 * splash screen, reads debug settings from an embedded config, and runs the main form until it
 * closes. If publishes are still pending after that, Main pumps messages until the queue's exit
 * handler sets PublishQueue to null. Settings live under a current-user registry path built by
 * RegKey and are read and written through GetRegSetting and SaveRegSetting. That store also holds
 * the sound paths and the app and user directories, and event sounds are extracted from embedded
 * resources when needed and played through winmm.
 */
namespace Galvirel.Applications.PowerBlog.PersonalClient2 {
	using System;
	using System.Xml;
	using System.Drawing;
	using System.Reflection;
	using System.Resources;
	using System.Diagnostics;
	using System.Collections;
	using System.Configuration;
	using System.IO;
	using System.Windows.Forms;
	using System.Runtime.InteropServices;
	using Microsoft.Win32;

	using Galvirel.Applications.PowerBlog.PersonalClient2;
	using Galvirel.Applications.PowerBlog.BlogObjects;
	using Galvirel.Applications.PowerBlog.BlogObjects.Collections;
	using Galvirel.Applications.PowerBlog.BlogObjects.Publishing;

	/// <summary>
	/// State is static; Main creates one instance only to read its full type name and then drops
	/// it, so the instance Hashtables start empty on any new instance.
	/// </summary>
	public class App {
		#region Constants
			public const string ProjectShortName = "PowerBlog 2";
			public const string FullName = "PowerBlog Personal Client 2";
			public const string Subtitle = "Personal Client";
			public const string Slogan = "The Essential Weblog Publishing Client";
			public const string CompanyName = "Galvirel Information Systems";
			public const string AppKey = "XXXXXXXX-XXXX-XXXX-XXXX-XXXXXXXXXXXX";
			public const string AppPackageName = "PowerBlog.PersonalClient.2";
		#endregion
		#region Publicly Accessible Variables
			/// <summary>
			/// Created at type load; PublishQueue_RequestExit sets it to null, and that is what
			/// ends the wait loop at the end of Main.
			/// </summary>
			public static IPublishQueue PublishQueue = new PublishQueue();
			internal static int NewArticleCount = 0;
			public static FontFamily[] SystemFonts;
			public static string[] StartupArgs;
			public static bool DebugMode = false;
		#endregion

		#region Private Variables
			internal static MainForm fMainForm = null;
			private static SplashScreen fSplash = null;
			private static ArticleEditorCollection EditorWin = null;
			private static ViewConfig viewsettings = new ViewConfig();
			/// <summary>
			/// Empty means not resolved yet: UserDir fills it from the registry on first read, and
			/// Main may overwrite it with the User path from the embedded environment config.
			/// </summary>
			private static string sUserDir = "";
			/// <summary>
			/// Evaluated in the static initializer, so the first use of App already creates the
			/// registry key path through RegKey.
			/// </summary>
			private static bool bAutoSaveBlogs = App.CBln(GetRegSetting("Settings", "AutoSaveBlogs", "True"));
			private static UserConfig userConfig;

			public Hashtable BlogDelegates = new Hashtable();
			public Hashtable ArticleDelegates = new Hashtable();
		#endregion

		#region OS Level Function Utilities
			/// <summary>
			/// ANSI winmm entry used by the file-path PlaySound overload, which builds uFlags.
			/// </summary>
			[System.Runtime.InteropServices.DllImport("winmm.dll" , EntryPoint = "sndPlaySoundA")]  private static extern int sndPlaySoundA(string lpszSoundName, int uFlags);
			/// <summary>
			/// Plays a sound image held in memory; the byte[] overload always includes the memory
			/// flag 4 before calling it.
			/// </summary>
			[DllImport("winmm.dll")] internal static extern int PlaySound(byte[] pszSound, IntPtr hMod, int fdwSound);
			/// <summary>
			/// These fill the buffer and return the path length, or the needed size when the buffer
			/// is too small; GetWinDir and GetWinSysDir compare that return against the buffer.
			/// </summary>
			[DllImport("kernel32", EntryPoint="GetWindowsDirectoryA")] private static extern int GetWindowsDirectoryA(System.Text.StringBuilder lpBuffer, int nSize);
			[DllImport("kernel32", EntryPoint="GetSystemDirectoryA")] private static extern int GetSystemDirectoryA(System.Text.StringBuilder lpBuffer, int nSize); 
			[DllImport("kernel32", EntryPoint="GetTempPathA")] private static extern int GetTempPathA(int nBufferLength, System.Text.StringBuilder lpBuffer); 
			/// <summary>
			/// Used by PrevInstance to bring a running instance's main window forward.
			/// </summary>
			[DllImport("user32.dll")] private static extern int SetForegroundWindow(IntPtr hWnd);

			/// <summary>
			/// GetEmbeddedResource looks up manifest resources here, so resources must be embedded
			/// in the assembly that defines App.
			/// </summary>
			static internal Assembly Assembly { get { return App.ClassType.Assembly; } }
			static internal Type ClassType { get { return typeof(App); } }
        #endregion

        [STAThread]
        public static void Main(string[] args) {
			// PrevInstance(true) brings each same-named process's window forward, and this process
			// then returns at once, so only the first instance starts.
			if (App.PrevInstance(true)) return;

			// Past this fixed expiry point only a message box is shown and Main returns without
			// starting anything.
			DateTime selfdestruct = DateTime.Parse("January 30, 2004");
			if (DateTime.Now > selfdestruct) {
				MessageBox.Show("This pre-release software has expired. Please visit http://www.blogclient.example/ to obtain an update." , "PowerBlog Personal Client has expired");
			} else {
				// The shared library gets the key and user path before any form is built; reading
				// UserDir here may move the per-user data folder, as described at UserDir.
				BlogObjects.Globals.LicenseKey = AppKey;
				BlogObjects.Globals.AppUserPath = UserDir;
				// Recording the startup path lets AppDir answer from the registry in later calls
				// and later runs.
				SaveRegSetting("Settings", "AppPath", Application.StartupPath);

				StartupArgs = args;
				App app = new App();
				string className = app.GetType().FullName;
				app = null;

                fSplash = new SplashScreen();
				// Registered after the splash exists so the handler can close it before building
				// its report.
				AppDomain.CurrentDomain.UnhandledException +=new UnhandledExceptionEventHandler(AppUnhandledException);

				fSplash.ShowingAbout = false;
				fSplash.Show();
				fSplash.Refresh();

				// Returned as a ConfigXmlDocument because of the .config extension, which the cast
				// to XmlDocument accepts.
				XmlDocument XMLSettings = (XmlDocument)App.GetEmbeddedResource("Resources/Debug/environment.config");
				XmlNodeList Nodes = XMLSettings.SelectNodes("/config/paths/path");
				if (Nodes != null) {
					for (int x=0; x < Nodes.Count; x++) {
						// Only a path named User is recognised and others are ignored; this runs
						// after Globals.AppUserPath was set, so only later reads of UserDir see
						// the configured path.
						switch(Nodes[x].Attributes["name"].Value) {
							case "User":
								sUserDir = Nodes[x].InnerText;
								break;
						}
					}
				}
				// DebugMode turns on only when the debug element's text is exactly lowercase true.
				if (XMLSettings.SelectSingleNode("/config/debug") != null) App.DebugMode = XMLSettings.SelectSingleNode("/config/debug").InnerText == "true";

				fMainForm = new MainForm();
				// Load progress from the main form goes to the splash, which fMainForm_OnLoad
				// closes once the form has loaded.
				fMainForm.LoadStatusUpdate += new LoadStatusUpdateEventHandler(fSplash.UpdateLoadStatus);
				// Reading RegKey creates the registry key path if it is missing.
				RegistryKey rk = App.RegKey;

				fMainForm.Load += new EventHandler(fMainForm_OnLoad);
				// Blocks until the main form closes.
				Application.Run(fMainForm);			

				// Pending publishes after the main form closes keep the process alive: the queue
				// window is shown and told to raise RequestExit once its unfinished count reaches
				// zero.
				if (PublishQueue != null && PublishQueue.UnfinishedCount > 0) {
					PublishQueue.RequestExit += new EventHandler(PublishQueue_RequestExit);
					PublishQueue.RaiseRequestExitOnZeroCount = true;
					((BlogObjects.Publishing.PublishQueue)PublishQueue).Show();
					((BlogObjects.Publishing.PublishQueue)PublishQueue).Focus();
					// Pumps messages so the queue window stays responsive; the loop ends only when
					// PublishQueue_RequestExit sets PublishQueue to null.
					while (PublishQueue != null) {
						System.Threading.Thread.Sleep(0);
						Application.DoEvents();
					}
				}

				fMainForm = null;
				// Reached only after all windows are gone, so FirstRun is cleared only when a run
				// gets this far.
				UserConfig.FirstRun = false;
			}
		}

		private static void fMainForm_OnLoad(object sender, EventArgs e) {
			fSplash.Close();
		}

		static public void OpenExternalBrowser(string URL) {
			// The URL is handed to the system's opener, and this does not wait for it.
			Process p = System.Diagnostics.Process.Start("xdg-open", URL);
		}
		/// <summary>
		/// The overload with no argument opens a fixed home page URL.
		/// </summary>
		static public void OpenExternalBrowser() { App.OpenExternalBrowser("http://www.blogclient.example/"); }

		#region Logging
            /// <summary>
            /// Defaults to the major-events level and informational severity.
            /// </summary>
            static public void Log(string Text) { App.Log(Text, BlogObjects.Util.LogLevel.MajorEvents, BlogObjects.Util.LogEventSeverity.Informational); }
			static public void Log(string Text, BlogObjects.Util.LogLevel Level) { App.Log(Text, Level, BlogObjects.Util.LogEventSeverity.Informational); }
			/// <summary>
			/// Messages reach only the main form's log; before the form exists or after Main clears
			/// fMainForm they are dropped.
			/// </summary>
			static public void Log(string Text, BlogObjects.Util.LogLevel Level, BlogObjects.Util.LogEventSeverity Severity) {
				if (App.fMainForm != null) {
					fMainForm.Log(Text, Level, Severity);
					switch(Severity) {
						case BlogObjects.Util.LogEventSeverity.Error:
							Text = "Error: " + Text;
							break;
						case BlogObjects.Util.LogEventSeverity.MajorError:
							Text = "Major Error: " + Text;
							break;
						case BlogObjects.Util.LogEventSeverity.CriticalError:
							Text = "CRITICAL ERROR: " + Text;
							break;
					}
				}
			}
		#endregion

		static public void Beep() {
			// Uses the Visual Basic runtime, so that assembly must be referenced.
			Microsoft.VisualBasic.Interaction.Beep();
		}

		#region Registry Values

			/// <summary>
			/// Each read walks Software, then CompanyName, then ProjectShortName under the current
			/// user, creating any missing key, and returns a writable handle.
			/// </summary>
			static internal RegistryKey RegKey {
				get {
					RegistryKey rk = Registry.CurrentUser.CreateSubKey("Software");
					rk = rk.CreateSubKey(App.CompanyName);
					rk = rk.CreateSubKey(App.ProjectShortName);
					return rk;
				}
			}

			static public string GetRegSetting(string Section, string KeyValue, string Default) {
				// A missing section returns Default without being created, e.g.
				// GetRegSetting("Sounds", "Startup", "Resources/Sounds/thunder.wav") with no
				// Sounds key returns that default; past this check CreateSubKey only opens the
				// existing section.
				if (RegKey.OpenSubKey(Section) == null) return Default;

				RegistryKey rk = RegKey.CreateSubKey(Section);
				Object result = rk.GetValue(KeyValue);
				if (result == null) {
					return Default;
				} else {
					// Non-string registry values come back through ToString, so a DWORD 1 is
					// returned as "1".
					return result.ToString();
				}
			}

			/// <summary>
			/// Creates the section on first save and always writes the value as a string.
			/// </summary>
			static public void SaveRegSetting(string Section, string ValueName, string NewValue) {
				RegistryKey rk = RegKey.CreateSubKey(Section);
				rk.SetValue(ValueName, NewValue);
			}

		#endregion

		#region Static properties

			/// <summary>
			/// Built lazily; the setter can replace it or set it to null, and the next read then
			/// starts a new empty collection.
			/// </summary>
			static public ArticleEditorCollection EditorWindows {
				get {
					if (EditorWin == null) App.EditorWin = new ArticleEditorCollection();
					return App.EditorWin;
				}
				set {EditorWin = value;}
			}

			/// <summary>
			/// Created on first read and shared for the life of the process.
			/// </summary>
			public static UserConfig UserConfig {
				get {
					if (userConfig == null) userConfig = new UserConfig();
					return userConfig;
				}
			}

			static public ViewConfig UserViewSettings {
				get {return viewsettings;}
			}

        #endregion
                
		#region Static events
				
			/// <summary>
			/// PlayEventSound maps each member to one registry-backed sound path.
			/// </summary>
			public enum SoundEvent {BlogPublishSuccess, BlogPublishSemiSuccess , BlogPublishFail , ArticlePublishSuccess , ArticlePublishSemiSuccess , ArticlePublishFail, ImportComplete, Startup}
			static public void PlayEventSound(App.SoundEvent context) {
				// A path left empty, such as a registry value saved as empty, plays nothing.
				string sPath = "";
				switch(context) {
					case SoundEvent.Startup:
						sPath = StartupSound;
						break;
					case SoundEvent.BlogPublishSuccess:
						sPath = BlogPublishSuccessSound;
						break;
					case SoundEvent.BlogPublishSemiSuccess:
						sPath = BlogPublishSemiSuccessSound;
						break;
					case SoundEvent.BlogPublishFail:
						sPath = BlogPublishFailSound;
						break;
					case SoundEvent.ArticlePublishSuccess:
						sPath = ArticlePublishSuccessSound;
						break;
					case SoundEvent.ArticlePublishSemiSuccess:
						sPath = ArticlePublishSemiSuccessSound;
						break;
					case SoundEvent.ImportComplete:
						sPath = ImportSuccessSound;
						break;
					case SoundEvent.ArticlePublishFail:
						sPath = ArticlePublishFailSound;
						break;
				}

				if (sPath != "") {
					if (File.Exists(sPath)) {
						// An existing file is played asynchronously with errors ignored.
						App.PlaySound(sPath, false, true);
					} else {
						// Only paths starting with Resources/ count as built-in sounds; any other
						// missing file is skipped silently.
						if (sPath.IndexOf("Resources/") == 0) {
							// With an AppDir of C:\App, Resources/Sounds/Fail.wav maps to
							// C:\App\Resources\Sounds\Fail.wav.
							string sTempPath = App.AppDir + "\\" + sPath.Replace("/" , "\\");

							if (!Directory.Exists(MiscUtil.GetFileDir(sTempPath))) MiscUtil.CreatePath(MiscUtil.GetFileDir(sTempPath));

							// The resource is extracted only once; an existing copy on disk is
							// never overwritten, so a replaced file there is what plays.
							if (!File.Exists(sTempPath)) {
								// A .wav name matches none of GetEmbeddedResource's typed
								// extensions and comes back as the raw Stream; null means no
								// resource has that name.
								Stream sw = (Stream)App.GetEmbeddedResource(sPath);
								if (sw == null) return;
								BinaryReader br = new BinaryReader(sw);
								// Reads the whole stream in one call, so the resource length must
								// fit in an int.
								byte[] bytes = br.ReadBytes((int)br.BaseStream.Length);
								br.Close();
								// An empty resource writes no file.
								if (bytes != null && bytes.Length > 0) {
									FileStream fw = File.Create(sTempPath);
									try {
										fw.Write(bytes , 0 , bytes.Length);
									} finally {
										fw.Close();
									}
								}
							}

							// Plays the relative sPath; the string overload finds it under
							// Application.StartupPath, which Main also records as AppPath.
							App.PlaySound(sPath, false, true);
						}
					}
				}

			}

			static internal int PlaySound(byte[] audio, bool bSynchronous, bool bIgnoreErrors) {return App.PlaySound(audio, bSynchronous, bIgnoreErrors, false, false, false);}
			static internal int PlaySound(byte[] audio, bool bSynchronous, bool bIgnoreErrors, bool bNoDefault, bool bLoop, bool bNoStop) {
				// Starts at 4, the memory flag; for example asynchronous with looping gives 4 + 1
				// + 8 = 13.
				int i = 4;
				// sndAsync 0x0001: play asynchronously
				// sndNoDefault 0x0002: silence not default if sound not found
				// sndMemory 0x0004: pszSound points to a memory file
				// sndLoop 0x0008: loop the sound until next sndPlaySound
				// sndNoStop 0x0010: don't stop any currently playing sound
				if (!bSynchronous) i = i + 1;
				if (bNoDefault) i = i + 2;
				if (bLoop) i = i + 8;
				if (bNoStop) i = i + 16;
				try {
					return App.PlaySound(audio, IntPtr.Zero, i);
				}
				catch (Exception e) {
					// With bIgnoreErrors set, any exception from the native call yields 0 instead.
					if (!bIgnoreErrors) throw e;
					return 0;
				}
			}
			static internal int PlaySound(string sSoundFile, bool bSynchronous, bool bIgnoreErrors) {return App.PlaySound(sSoundFile, bSynchronous, bIgnoreErrors, false, false, false);}
			static internal int PlaySound(string sSoundFile, bool bSynchronous, bool bIgnoreErrors, bool bNoDefault, bool bLoop, bool bNoStop) {
				string sPrefix;
				// Search order for a missing path: the startup directory, then the media folder
				// beside the system directory, then the same name with .wav added; with a system
				// directory of C:\Windows\System32, ding tries C:\Windows\media\ding and then
				// C:\Windows\media\ding.wav.
				if (!File.Exists(sSoundFile)) {
					sPrefix = Directory.GetParent(Environment.SystemDirectory).FullName;
					// Ensures one trailing backslash before media is appended.
					if (sPrefix.Substring(sPrefix.Length - 1 , 1) != "\\") sPrefix += "\\";
					if (File.Exists(Application.StartupPath + "\\" + sSoundFile)) {
						sSoundFile = Application.StartupPath + "\\" + sSoundFile;
					} else if (File.Exists(sPrefix + "media\\" + sSoundFile)) {
						sSoundFile = sPrefix + "media\\" + sSoundFile;
					} else if (File.Exists(sPrefix + "media\\" + sSoundFile + ".wav")) {
						sSoundFile = sPrefix + "media\\" + sSoundFile + ".wav";
					} else if (!bIgnoreErrors) {
						throw new FileNotFoundException("Sound file doesn't exist.");
					}
				}
				// Same bits as the byte[] overload but without the memory flag; asynchronous plus
				// no-stop gives 1 + 16 = 17.
				int i = 0;
				if (!bSynchronous) i = 1;
				if (bNoDefault) i = i + 2;
				if (bLoop) i = i + 8;
				if (bNoStop) i = i + 16;
				try {
					return sndPlaySoundA(sSoundFile, i);
				}
				catch (Exception e) {
					if (!bIgnoreErrors) throw e;
					return 0;
				}
			}
		#endregion

		#region Individual sound file path registry values
			/// <summary>
			/// Each getter reads the Sounds section on every call, and its Resources/ default is
			/// one that PlayEventSound extracts from embedded resources; setters write back at
			/// once.
			/// </summary>
			static public string StartupSound {
				get {return App.GetRegSetting("Sounds", "Startup", "Resources/Sounds/thunder.wav");}
				set {SaveRegSetting("Sounds", "Startup", value);}
			}
			static public string BeginPublishSound {
				// Defaults to empty, so this event stays silent until a path is saved.
				get {return App.GetRegSetting("Sounds", "BeginPublish", "");}
				set {SaveRegSetting("Sounds", "BeginPublish", value);}
			}
			static public string ArticlePublishSuccessSound {
				get {return App.GetRegSetting("Sounds", "ArticlePublishSuccess", "Resources/Sounds/Success.wav");}
				set {SaveRegSetting("Sounds", "ArticlePublishSuccess", value);}
			}
			static public string ArticlePublishSemiSuccessSound {
				get {return App.GetRegSetting("Sounds", "ArticlePublishSemiSuccess", "Resources/Sounds/BackgroundDing.wav");}
				set {SaveRegSetting("Sounds", "ArticlePublishSemiSuccess", value);}
			}
			static public string ArticlePublishFailSound {
				get {return App.GetRegSetting("Sounds", "ArticlePublishFail", "Resources/Sounds/Fail.wav");}
				set {SaveRegSetting("Sounds", "ArticlePublishFail", value);}
			}
			static public string BlogPublishSuccessSound {
				get {return App.GetRegSetting("Sounds", "BlogPublishSuccess", "Resources/Sounds/Success.wav");}
				set {SaveRegSetting("Sounds", "BlogPublishSuccess", value);}
			}
			static public string BlogPublishSemiSuccessSound {
				get {return App.GetRegSetting("Sounds", "BlogPublishSemiSuccess", "Resources/Sounds/BackgroundDing.wav");}
				set {SaveRegSetting("Sounds", "BlogPublishSemiSuccess", value);}
			}
			static public string BlogPublishFailSound {
				get {return App.GetRegSetting("Sounds", "BlogPublishFail", "Resources/Sounds/Fail.wav");}
				set {SaveRegSetting("Sounds", "BlogPublishFail", value);}
			}
			static public string ImportSuccessSound {
				get {return App.GetRegSetting("Sounds", "ImportSuccess", "Resources/Sounds/SomethingNew.wav");}
				set {SaveRegSetting("Sounds", "ImportSuccess", value);}
			}
		#endregion

		#region File System Stuff

				static public string UserDir {
					get {
    					// Resolved once and then served from sUserDir.
    					if (sUserDir == "") {
							string fromreg = GetRegSetting("Settings", "UserAppDataPath", Application.UserAppDataPath);

							string sDir = "";
							// When the registry still holds, or defaults to,
							// Application.UserAppDataPath, which ends in a version folder, the
							// parent folder is saved to the registry and used instead. The version
							// folder is deleted, and Directory.Delete throws if it is not empty.
							if (fromreg == Application.UserAppDataPath) {
								sDir = Directory.GetParent(fromreg).FullName;
								App.SaveRegSetting("Settings", "UserAppDataPath", sDir);
								System.IO.Directory.Delete(fromreg);
								sUserDir = sDir;
							} else {
								sUserDir = fromreg;
							}
						}

						return sUserDir;
					}
				}

				static public string AppDir {
					get {
    					// Prefers the AppPath that Main saved; otherwise it cuts the executable
    					// path at its last backslash, so C:\App\client.exe gives C:\App.
    					string appdir = GetRegSetting("Settings", "AppPath", "");
						if (appdir != "") return appdir;
						else {
							if (Directory.Exists(Application.ExecutablePath)) {
								return Application.ExecutablePath;
							} else {
								return Application.ExecutablePath.Substring(0, Application.ExecutablePath.LastIndexOf("\\"));
							}
						}
					}
				}

			#region OS Directory Getters		
				static internal string GetWinDir() {
					// Pads the builder with spaces up to its capacity before the call; if the
					// returned length exceeds the trimmed text, a buffer of result + 1 is tried.
					// The text is cut to the returned length, and 0 gives an empty string.
					System.Text.StringBuilder sb = new System.Text.StringBuilder(255);
					int x;
					for (x=0; x < sb.Capacity; x++) sb.Append(" ");
					int result = GetWindowsDirectoryA(sb, 255);
					if (result > sb.ToString().Trim().Length) {
						sb = new System.Text.StringBuilder(result + 1);
						for (int y=0; y < sb.Capacity; y++) sb.Append(" ");
						result = GetWindowsDirectoryA(sb, 255);
					}
					if (result > 0) return sb.ToString().Substring(0, result); else return "";
				}
		
				/// <summary>
				/// Uses the same buffer handling as GetWinDir, for the system directory.
				/// </summary>
				static internal string GetWinSysDir() {
					System.Text.StringBuilder sb = new System.Text.StringBuilder(255);
					int x;
					for (x=0; x < sb.Capacity; x++) sb.Append(" ");
					int result = GetSystemDirectoryA(sb, 255);
					if (result > sb.ToString().Trim().Length) {
						sb = new System.Text.StringBuilder(result + 1);
						for (int y=0; y < sb.Capacity; y++) sb.Append(" ");
						result = GetSystemDirectoryA(sb, 255);
					}
					if (result > 0) return sb.ToString().Substring(0, result); else return "";
				}
		
				static internal string GetTempPath() {
					// Uses the managed call rather than GetTempPathA.
					return System.IO.Path.GetTempPath();
				}
			#endregion
                   
			#region Embedded Resource loader

				/// <summary>
				/// Slashes become dots and the namespace is prefixed when missing. For example,
				/// "Resources/Sounds/Fail.wav" becomes
				/// "Galvirel.Applications.PowerBlog.PersonalClient2.Resources.Sounds.Fail.wav". The
				/// extension decides the return type: string, XmlDocument, Icon, Bitmap or the raw
				/// Stream. It returns null when no resource has that name.
				/// </summary>
				static public object GetEmbeddedResource(string resName) {
					resName = resName.Replace("/" , ".");
					resName = resName.Replace("\\" , ".");
					if (resName.IndexOf(App.ClassType.Namespace) != 0) resName = App.ClassType.Namespace + "." + resName;
					Stream rs = App.Assembly.GetManifestResourceStream(resName);
					if (rs != null) {
						// The text after the last dot picks the return type, compared
						// case-insensitively.
						string ext = resName.Substring(resName.LastIndexOf(".") + 1);
						switch (ext.ToLower()) {
							case ("txt"): case ("htm") : case ("html"):
								StreamReader sr = new StreamReader(rs);
								return sr.ReadToEnd();
							case ("xml"):
								StreamReader sr2 = new StreamReader(rs);
								XmlDocument XMLRes = new XmlDocument();
								XMLRes.LoadXml(sr2.ReadToEnd());
								return XMLRes;
							case ("config"):
								StreamReader sr3 = new StreamReader(rs);
								// ConfigXmlDocument derives from XmlDocument, which is why Main
								// can cast the .config result to XmlDocument.
								ConfigXmlDocument XMLDocument = new ConfigXmlDocument();
								XMLDocument.LoadXml(sr3.ReadToEnd());
								return XMLDocument;
							case ("ico"):
								return new Icon(rs);
							case ("bmp") : case ("gif") : case ("jpg") : case ("jpeg") : case ("exif") : case ("wmf") : case ("emf") : case ("png") : case ("tif") : case ("tiff"):
								return new Bitmap(rs);
							default:
								// Unknown extensions such as wav return the open Stream, which the
								// caller reads and closes, as PlayEventSound does through its
								// BinaryReader.
								return rs;
						}
					} else {
						return null;
					}
				}
			#endregion
		#endregion

		static public void ShowErrorMessage(Exception ex) {
			// Shows the message and stack trace, then rethrows the same exception so callers still
			// see it.
			MessageBox.Show(ex.Message + " " + ex.StackTrace , "Error" , MessageBoxButtons.OK,MessageBoxIcon.Error);
			throw ex;
		}

		static private void AppUnhandledException(object sender, UnhandledExceptionEventArgs e) {
			// The splash is closed first so it does not cover anything shown next; failures while
			// closing it or reading the log are ignored.
			if (fSplash != null) {
				try {
					if (fSplash.Visible) fSplash.Close();
				} catch {}
			}

			System.Text.StringBuilder SB = new System.Text.StringBuilder();
			SB.Append(Application.ProductName + " " + Application.ProductVersion + "\r\n\r\n");
			// Exception objects contribute their full text plus the main form's log; any other
			// thrown object is described by type and string.
			if (e.ExceptionObject is Exception) {
				SB.Append(((Exception)e.ExceptionObject).ToString());
				if (fMainForm != null) {
					try {
						SB.Append("\r\n\r\n");
						SB.Append(fMainForm.txtLog.Text);
					} catch {}
				}
			} else {
				SB.Append(String.Format("Non-CLS-Compliant exception: Type={0}, String={1}" , e.ExceptionObject.GetType() , e.ExceptionObject.ToString()));
			}

			string ErrMsg = SB.ToString();

			// A non-terminating error only launches the debugger; a terminating one also rethrows
			// the exception object.
			if (!e.IsTerminating) {
				Debugger.Launch();
			} else {
				System.Diagnostics.Debugger.Launch();
				throw (Exception)e.ExceptionObject;
			}          
		}

		#region Ext. Func Wrappers
			/// <summary>
			/// These forward to the shared library so that callers can reach them through App.
			/// </summary>
			static public string FileUrlEncode(string filePath) {return BlogObjects.Util.FileUrlEncode(filePath);}
			static public string FileUrlDecode(string url) {return BlogObjects.Util.FileUrlDecode(url);}
			static public bool CBln(object value) {return MiscUtil.CBln(value);}
		#endregion

		#region Misc externally accessible properties
			/// <summary>
			/// Stored in UserConfig.
			/// </summary>
			static public bool AutoSaveBlogs {
				get {return UserConfig.AutoSaveBlogs;}
				set {UserConfig.AutoSaveBlogs = value;}
			}
		#endregion

		static public void OpenNewsgroup(string url) {
			// The group's host is the setting POWERBLOG_NEWS_HOST (default 127.0.0.1).
			url = System.Text.RegularExpressions.Regex.Replace(url, "//[^/]*/", "//" + (Environment.GetEnvironmentVariable("POWERBLOG_NEWS_HOST") ?? "127.0.0.1") + "/");
			if (MessageBox.Show("If you have a newsreader on your system, clicking OK will open the URL. Otherwise, clicking Cancel will open a simple read-only NNTP newsgroup reader within PowerBlog." , "Open External Newsreader?" , MessageBoxButtons.OKCancel , MessageBoxIcon.Question) == DialogResult.OK) {
				OpenExternalBrowser(url);
			} else {
				if (fMainForm != null) fMainForm.OpenNntpBlog(url, true, true);
			}
		}

		static private bool PrevInstance(bool activate) {
			Process currentApp = Process.GetCurrentProcess();
			string targetProcess = currentApp.ProcessName;
			// The list includes this process, so a length above one means another instance with
			// the same process name is running.
			Process[] instancesOfApp = Process.GetProcessesByName(targetProcess);

			if (instancesOfApp.Length > 1) {
				// There is more than one running! Get out of here!
				// user wants us to activate the current one if found?
				if (activate) {
					// The loop also covers this process.
					foreach(Process p in instancesOfApp) {
						App.SetForegroundWindow(p.MainWindowHandle);
					}
				}
				return true;
			} else  {
				// phew! No previous instance . . . press on with loading the app
				return false;
			}
		}



		static public Blog PrimaryBlog {
			get {
				// With the main form running, its loaded primary blog is returned; otherwise each
				// read builds a fresh collection from UserConfig.DefaultBlogs.
				if (fMainForm != null) return fMainForm.LoadedBlogs.PrimaryBlog;
				BlogCollection Blogs = new BlogCollection();

				string[] sDefBlogs = UserConfig.DefaultBlogs;

				for (int x=0; x < sDefBlogs.Length; x++) {
					string sBlog = sDefBlogs[x];
					try {
						Blog OpenedBlog = null;
						bool bOpen = false;
						// file: URLs are decoded to paths; an entry shorter than five characters
						// throws in Substring and is skipped by the catch below.
						if (sBlog.Substring(0,5) == "file:") sBlog = App.FileUrlDecode(sBlog);
						if (File.Exists(sBlog)) {
							// A path already in the collection is not opened again, so duplicate
							// list entries open once.
							for (int i=0; i < Blogs.Count; i++) {
								if (Blogs[i].SourceFile == sBlog) {
									bOpen = true;
									break;
								}
							}
							if (!bOpen) OpenedBlog = new Blog(sBlog);
						}
						
						if (OpenedBlog != null) Blogs.Add(OpenedBlog);
					}
					catch(Exception e) {
						// A blog that fails to open is logged and skipped, and the rest of the
						// list still loads.
						App.Log(e.Message + " : " + sBlog, BlogObjects.Util.LogLevel.MajorEvents , BlogObjects.Util.LogEventSeverity.MajorError);
					}
				}

				string sPrimary = UserConfig.PrimaryDefaultBlog;

				// The first blog whose Id equals PrimaryDefaultBlog becomes primary.
				foreach(Blog b in Blogs) {
					if (b.Id == sPrimary) {
						Blogs.PrimaryBlog = b;
						break;
					}
				}

                return Blogs.PrimaryBlog;
			}
		}

		/// <summary>
		/// Subscribed in Main for when the queue finishes; clearing the field ends Main's wait
		/// loop.
		/// </summary>
		static private void PublishQueue_RequestExit(object sender, EventArgs e) {
			PublishQueue.Close();
			PublishQueue = null;
		}

    }
}
