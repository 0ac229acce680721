using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using Crownwood.Magic.Menus;
using Galvirel.Applications;
using Galvirel.Applications.PowerBlog.BlogObjects;
using Galvirel.Applications.PowerBlog.PersonalClient2;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PowerBlog.Tests
{
	/// <summary>
	/// Starts the program behind the expiry check, as App.Main does after it, on one UI thread that all the
	/// program tests share, and drives it as a user would: menu commands, buttons and dialog answers.
	/// </summary>
	public static class ProgramDriver
	{
		private static Control invoker;
		private static Process services;
		public static MainForm Form;
		/// <summary>Exceptions that reached the UI thread's handler; a job's test asserts there are none.</summary>
		public static System.Collections.Generic.List<Exception> Errors = new System.Collections.Generic.List<Exception>();
		public static string Dir = Path.Combine(Path.GetTempPath(), "pbtests-" + Process.GetCurrentProcess().Id);

		/// <summary>The running main window; starts one when none is open.</summary>
		public static MainForm Start(params string[] args)
		{
			return Start(true, args);
		}

		/// <summary>Starts the program; with wait false it returns while MainForm_Load may still show a dialog.</summary>
		public static MainForm Start(bool wait, params string[] args)
		{
			if (Form != null && !Ui(() => Form.IsDisposed))
				return Form;
			if (Form != null && Field<FileStream>(Form, "LogFile") != null)
				Field<FileStream>(Form, "LogFile").Close(); // as the ending process would
			if (invoker == null)
			{
				Directory.CreateDirectory(Dir);
				services = StartScript("services.py", "0.0.0.0 http://127.0.0.1/download " + Path.Combine(Dir, "bugs"));
				// The service ends with the test process (vstest does not run ProcessExit handlers).
				Process.Start("sh", "-c \"while kill -0 " + Process.GetCurrentProcess().Id + "; do sleep 1; done; kill " + services.Id + "\"");
				ManualResetEvent ready = new ManualResetEvent(false);
				Thread t = new Thread(() =>
				{
					Application.ThreadException += (s, e) => { Errors.Add(e.Exception); Console.WriteLine(e.Exception); };
					invoker = new Control();
					invoker.CreateControl();
					ready.Set();
					Application.Run();
				});
				t.SetApartmentState(ApartmentState.STA);
				t.IsBackground = true;
				t.Start();
				ready.WaitOne();
			}
			ManualResetEvent loaded = new ManualResetEvent(false);
			ManualResetEvent created = new ManualResetEvent(false);
			Post(() =>
			{
				// App.Main after the expiry check
				Globals.LicenseKey = App.AppKey;
				Globals.AppUserPath = App.UserDir;
				App.SaveRegSetting("Settings", "AppPath", Application.StartupPath);
				App.StartupArgs = args;
				SplashScreen splash = new SplashScreen();
				typeof(App).GetField("fSplash", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, splash);
				splash.ShowingAbout = false;
				splash.Show();
				splash.Refresh();
				XmlDocument settings = (XmlDocument)App.GetEmbeddedResource("Resources/Debug/environment.config");
				if (Form != null)
					App.PublishQueue = new Galvirel.Applications.PowerBlog.BlogObjects.Publishing.PublishQueue(); // a new process has a fresh queue
				App.fMainForm = new MainForm();
				App.fMainForm.LoadStatusUpdate += new LoadStatusUpdateEventHandler(splash.UpdateLoadStatus);
				App.fMainForm.Load += (s, e) => { splash.Close(); loaded.Set(); };
				Form = App.fMainForm;
				created.Set();
				Form.Show();
			});
			created.WaitOne();
			if (!wait)
				return Form;
			loaded.WaitOne(60000);
			Idle();
			return Form;
		}

		/// <summary>Runs f on the UI thread and returns its result.</summary>
		public static T Ui<T>(Func<T> f)
		{
			return (T)invoker.Invoke(f);
		}

		public static void Ui(Action a)
		{
			invoker.Invoke(a);
		}

		/// <summary>Queues a on the UI thread without waiting: for actions that open a modal dialog.
		/// Mono keeps an exception of a BeginInvoke call for EndInvoke, so it is added to Errors here.</summary>
		public static void Post(Action a)
		{
			invoker.BeginInvoke((Action)(() =>
			{
				try
				{
					a();
				}
				catch (Exception e)
				{
					Errors.Add(e);
					Console.WriteLine(e);
				}
			}));
		}

		/// <summary>Waits until the UI thread has handled everything queued so far.</summary>
		public static void Idle()
		{
			for (int i = 0; i < 3; i++)
			{
				Ui(() => Application.DoEvents());
				Thread.Sleep(20);
			}
		}

		/// <summary>The menu command at a caption path such as "&amp;View", "&amp;Status Bar".</summary>
		public static MenuCommand Menu(params string[] path)
		{
			return Ui(() =>
			{
				MenuControl menu = (MenuControl)typeof(MainForm).GetField("MainMenu", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Form);
				MenuCommand cmd = menu.MenuCommands[path[0]];
				for (int i = 1; i < path.Length; i++)
					cmd = cmd.MenuCommands[path[i]];
				return cmd;
			});
		}

		/// <summary>Clicks a menu command; a dialog it opens is answered with Answer or Dialog.</summary>
		public static void Click(params string[] path)
		{
			MenuCommand cmd = Menu(path);
			Post(() => cmd.PerformClick());
			Idle();
		}

		/// <summary>Waits for an open window of type T other than the main window.</summary>
		public static T Dialog<T>(int seconds = 20) where T : Form
		{
			DateTime end = DateTime.Now.AddSeconds(seconds);
			while (DateTime.Now < end)
			{
				T f = Ui(() =>
				{
					foreach (Form o in Application.OpenForms)
						if (o is T && o != Form && o.Visible)
							return (T)o;
					return null;
				});
				if (f != null)
					return f;
				Thread.Sleep(50);
			}
			throw new TimeoutException("No " + typeof(T).Name + " opened.");
		}

		/// <summary>Answers the next message box or dialog by pressing the button with that caption; returns its text.</summary>
		public static string Answer(string button)
		{
			Form box = Dialog<Form>();
			string text = "";
			Ui(() =>
			{
				foreach (Control c in All(box))
				{
					if (c is Label)
						text += c.Text + "\n";
				}
				// Mono's message box draws its text itself
				FieldInfo m = box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
				if (m != null)
					text += m.GetValue(box) + "\n";
				Press(box, button);
			});
			Idle();
			return text;
		}

		/// <summary>Answers the next open or save file dialog with a full path, as a user types it and presses Open/Save.</summary>
		public static void FileDialog(string path)
		{
			Form box = Dialog<Form>();
			Ui(() =>
			{
				foreach (Control c in All(box))
				{
					if (c is ComboBox && ((ComboBox)c).DropDownStyle != ComboBoxStyle.DropDownList)
					{
						c.Text = path;
						break;
					}
				}
			});
			Press(box, Ui(() =>
			{
				foreach (Control c in All(box))
					if (c is Button && c.Text == "Save")
						return "Save";
				return "Open";
			}));
		}

		/// <summary>Presses the button of f with that caption (ignoring &amp;), on the UI thread.</summary>
		public static void Press(Form f, string button)
		{
			Ui(() =>
			{
				foreach (Control c in All(f))
				{
					if (c is Button && c.Text.Replace("&", "") == button)
					{
						((Button)c).PerformClick();
						return;
					}
				}
				throw new InvalidOperationException("No button " + button + " on " + f.Text);
			});
			Idle();
		}

		private static System.Collections.Generic.IEnumerable<Control> All(Control parent)
		{
			foreach (Control c in parent.Controls)
			{
				yield return c;
				foreach (Control d in All(c))
					yield return d;
			}
		}

		/// <summary>A private or internal field of the main window (or another object).</summary>
		public static T Field<T>(object owner, string name)
		{
			return Ui(() => (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).GetValue(owner));
		}

		/// <summary>Starts stubs/NAME (python3) on a free 127.0.0.1 port given as its first argument.</summary>
		public static Process StartScript(string name, string args)
		{
			return StartScript(name, args, out int port);
		}

		public static Process StartScript(string name, string args, out int port)
		{
			TcpListener l = new TcpListener(IPAddress.Loopback, 0);
			l.Start();
			port = ((IPEndPoint)l.LocalEndpoint).Port;
			l.Stop();
			ProcessStartInfo psi = new ProcessStartInfo("python3", "\"" + Stub(name) + "\" " + port + " " + args);
			psi.UseShellExecute = false;
			Process p = Process.Start(psi);
			for (int i = 0; i < 100; i++)
			{
				try
				{
					new TcpClient("127.0.0.1", port).Close();
					break;
				}
				catch (SocketException)
				{
					Thread.Sleep(100);
				}
			}
			if (name == "services.py")
				Environment.SetEnvironmentVariable("POWERBLOG_SERVICES_URL", "http://127.0.0.1:" + port + "/");
			return p;
		}

		/// <summary>The path of stubs/NAME in this source tree.</summary>
		public static string Stub(string name, [CallerFilePath] string source = "")
		{
			return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(source), "../../stubs", name));
		}
	}
}
