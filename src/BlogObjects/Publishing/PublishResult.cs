/*
 * Holds the small data types used in publishing: an immutable publish outcome, a plop's password
 * stored Base64-encoded in its settings with an optional session override, a capability flag
 * table, the arguments of a credentials request, and descriptors of the plop types that can be
 * added.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using Galvirel.Applications.PowerBlog.BlogObjects.Collections;

namespace Galvirel.Applications.PowerBlog.BlogObjects.Publishing
{
	public class PublishResult
	{
		/// <summary>
		/// Publishing and posting success are tracked separately; every failure built in Plop sets
		/// both to false.
		/// </summary>
		private bool publishSuccess, postSuccess;
		private string details;

		public PublishResult(bool publishSuccess, bool postSuccess, string details)
		{
			this.publishSuccess = publishSuccess;
			this.postSuccess = postSuccess;
			this.details = details == null ? "" : details;
		}

		public bool PublishSuccess { get { return publishSuccess; } }
		public bool PostSuccess { get { return postSuccess; } }
		public string Details { get { return details; } }
	}

	/// <summary>A plop's password, kept Base64-encoded in the "password" setting.</summary>
	public class PlopPassword
	{
		private SettingsCollection settings;
		/// <summary>
		/// When non-null, DecodedValue returns this instead of the stored password;
		/// Plop.RequestCredentials sets it and the setter clears it.
		/// </summary>
		internal string SessionValue;

		internal PlopPassword(SettingsCollection settings)
		{
			this.settings = settings;
		}

		public string DecodedValue
		{
			get
			{
				if (SessionValue != null) return SessionValue;
				try
				{
					// Decodes the stored text as Base64 and reads the bytes as UTF-8; for example,
					// a password "abc" is stored as "YWJj".
					return Encoding.UTF8.GetString(Convert.FromBase64String(settings["password"]));
				}
				catch (FormatException)
				{
					// Malformed Base64 reads as an empty password instead of throwing.
					return "";
				}
			}
			set
			{
				SessionValue = null;
				// A null password is stored as the encoding of an empty string.
				settings["password"] = Convert.ToBase64String(Encoding.UTF8.GetBytes(value == null ? "" : value));
			}
		}
	}

	/// <summary>Capability flags of a plop type; an unknown key is false.</summary>
	public class PlopSupportList
	{
		private Dictionary<string, bool> flags = new Dictionary<string, bool>();

		public bool this[string capability]
		{
			// A capability never set reads as false; a null key throws ArgumentNullException from
			// the dictionary.
			get { bool b; return flags.TryGetValue(capability, out b) && b; }
			set { flags[capability] = value; }
		}
	}

	public delegate void CredentialsRequestedEventHandler(object sender, CredentialsRequestedEventArgs e);

	public class CredentialsRequestedEventArgs : EventArgs
	{
		private Plop plop;
		private string message, loginId, password;
		private bool cancel;

		public CredentialsRequestedEventArgs(Plop plop, string message, string loginId, string password)
		{
			this.plop = plop;
			this.message = message == null ? "" : message;
			// Assigned through the properties so that a null login or password becomes an empty
			// string.
			LoginId = loginId;
			Password = password;
		}

		public Plop Plop { get { return plop; } }
		public string Message { get { return message; } }
		public bool Cancel { get { return cancel; } set { cancel = value; } }
		public string LoginId { get { return loginId; } set { loginId = value == null ? "" : value; } }
		public string Password { get { return password; } set { password = value == null ? "" : value; } }
	}

	/// <summary>
	/// One plop type the user can add: a Plop subclass of this library, or a scripted plop file
	/// (UsageName "CustomScriptedPlop:&lt;path&gt;", Type null).
	/// </summary>
	public class PlopTypeDescriptor
	{
		/// <summary>
		/// Filled on the first read of PlopTypes and reused afterwards, so the assembly is scanned
		/// only once.
		/// </summary>
		private static PlopTypeDescriptor[] plopTypes;
		private string usageName;
		private Type type;

		public PlopTypeDescriptor(Type type)
		{
			this.type = type;
			usageName = type.Name;
		}

		public PlopTypeDescriptor(string usageName)
		{
			this.usageName = usageName == null ? "" : usageName;
		}

		public string UsageName { get { return usageName; } }
		public Type Type { get { return type; } }

		public override string ToString()
		{
			return usageName;
		}

		/// <summary>Every concrete Plop subclass in this library, found by reflection.</summary>
		public static PlopTypeDescriptor[] PlopTypes
		{
			get
			{
				if (plopTypes == null)
				{
					List<PlopTypeDescriptor> list = new List<PlopTypeDescriptor>();
					foreach (Type t in typeof(Plop).Assembly.GetTypes())
					{
						// Only public, non-abstract subclasses with a parameterless constructor
						// are listed.
						if (t.IsSubclassOf(typeof(Plop)) && !t.IsAbstract && t.IsPublic && t.GetConstructor(Type.EmptyTypes) != null)
							list.Add(new PlopTypeDescriptor(t));
					}
					plopTypes = list.ToArray();
				}
				return plopTypes;
			}
		}

		public static Type FindType(string typeName)
		{
			foreach (PlopTypeDescriptor d in PlopTypes)
			{
				// Matches the simple class name, the same one Plop.Attach writes into the type
				// attribute. Returns the first match, or null for a name no listed type has.
				if (d.Type.Name == typeName) return d.Type;
			}
			return null;
		}
	}
}
