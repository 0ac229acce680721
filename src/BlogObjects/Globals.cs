/*
 * Holds process-wide static settings, storing null writes as "". Also defines a few types whose
 * properties return fixed values: empty media data, and log arguments with empty text, NONE level
 * and Normal severity. PlopTypesLoaded is computed on each read from the descriptor registry
 * rather than stored. BasicBlogEventArgs carries a blog with a named value for
 * BasicBlogEventHandler.
 */
using System;
using Galvirel.Applications.PowerBlog.BlogObjects.Publishing;

namespace Galvirel.Applications.PowerBlog.BlogObjects
{
	/// <summary>Library-wide settings.</summary>
	public class Globals
	{
		private static string licenseKey = "";
		private static string appUserPath = "";
		private static bool autoLoadRemotePlopTypes;

		/// <summary>
		/// The private constructor prevents instances, so only the static members are reachable.
		/// </summary>
		private Globals()
		{
		}

		public static string LicenseKey
		{
			get { return licenseKey; }
			set { licenseKey = value == null ? "" : value; }
		}

		public static string AppUserPath
		{
			get { return appUserPath; }
			set { appUserPath = value == null ? "" : value; }
		}

		public static bool PlopTypesLoaded
		{
			// Becomes true once PlopTypeDescriptor.PlopTypes has any entry, with no separate flag
			// to keep in step.
			get { return PlopTypeDescriptor.PlopTypes.Length > 0; }
		}

		public static bool AutoLoadRemotePlopTypes
		{
			get { return autoLoadRemotePlopTypes; }
			set { autoLoadRemotePlopTypes = value; }
		}
	}

	/// <summary>Windows Media Player "now playing" data; no player exists here, so all are "".</summary>
	public class WMP
	{
		private WMP()
		{
		}

		public static string Author { get { return ""; } }
		public static string Album { get { return ""; } }
		public static string Title { get { return ""; } }
		public static string DurationString { get { return ""; } }
	}

	public delegate void BasicBlogEventHandler(object sender, BasicBlogEventArgs e);

	public class BasicBlogEventArgs : EventArgs
	{
		private Blog blog;
		private string name;
		private object value;

		public BasicBlogEventArgs(Blog blog, string name, object value)
		{
			this.blog = blog;
			this.name = name == null ? "" : name;
			// Value is kept as given and may be null, unlike Name.
			this.value = value;
		}

		public Blog Blog { get { return blog; } }
		public string Name { get { return name; } }
		public object Value { get { return value; } }
	}

	public class LogEventArgs : EventArgs
	{
		public string Message { get { return ""; } }
		public string Function { get { return ""; } }
		public Util.LogLevel LogLevel { get { return Util.LogLevel.NONE; } }
		public Util.LogEventSeverity LogEventSeverity { get { return Util.LogEventSeverity.Normal; } }
	}
}
