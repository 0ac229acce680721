/*
 * Exposes XML attributes as string settings, and an article's <plopRef> children as plop
 * references. Each write or removal reports the key, old value and new value through an optional
 * callback. That callback is passed down from the creator, so a PlopReference's settings notify
 * the same callback as its list. Wrappers hold only the element, so several wrappers for one
 * element see each other's changes.
 */
using System;
using System.Xml;

namespace Galvirel.Applications.PowerBlog.BlogObjects.Collections
{
	internal delegate void SettingChangedCallback(string key, string oldValue, string newValue);

	/// <summary>A string map stored as attributes of its owner's element; a missing key gives "".</summary>
	public class SettingsCollection
	{
		private XmlElement element;
		private SettingChangedCallback changed;

		internal SettingsCollection(XmlElement element, SettingChangedCallback changed)
		{
			this.element = element;
			this.changed = changed;
		}

		public string this[string key]
		{
			get { return element.GetAttribute(key); }
			set
			{
				string old = element.GetAttribute(key);
				string v = value == null ? "" : value;
				// Skips an unchanged value only when the attribute exists. Setting "" on a missing
				// key still creates it and fires the callback with old and new both "".
				if (old == v && element.HasAttribute(key)) return;
				element.SetAttribute(key, v);
				if (changed != null) changed(key, old, v);
			}
		}

		public bool Contains(string key)
		{
			return element.HasAttribute(key);
		}

		public void Remove(string key)
		{
			if (!element.HasAttribute(key)) return;
			string old = element.GetAttribute(key);
			element.RemoveAttribute(key);
			// Reports "" as the new value of a removed key, matching what the getter now returns.
			if (changed != null) changed(key, old, "");
		}
	}

	/// <summary>One article's record of a plop it was posted to: a &lt;plopRef plopId publishDate postId/&gt; element.</summary>
	public class PlopReference
	{
		private XmlElement element;
		private SettingsCollection settings;

		internal PlopReference(XmlElement element, SettingChangedCallback changed)
		{
			this.element = element;
			settings = new SettingsCollection(element, changed);
		}

		public SettingsCollection Settings { get { return settings; } }
		public string PlopId { get { return settings["plopId"]; } }
		internal XmlElement Element { get { return element; } }
	}

	public class PlopReferenceList
	{
		private XmlElement articleNode;
		private SettingChangedCallback changed;

		internal PlopReferenceList(XmlElement articleNode, SettingChangedCallback changed)
		{
			this.articleNode = articleNode;
			this.changed = changed;
		}

		private XmlNodeList Nodes { get { return articleNode.SelectNodes("plopRef"); } }

		public int Count { get { return Nodes.Count; } }

		public PlopReference this[int index]
		{
			get
			{
				XmlNodeList n = Nodes;
				return index < 0 || index >= n.Count ? null : new PlopReference((XmlElement)n[index], changed);
			}
		}

		public PlopReference this[string plopId]
		{
			get
			{
				foreach (XmlElement e in Nodes)
				{
					// Returns the first <plopRef> with a matching plopId, building a new wrapper
					// on each lookup.
					if (e.GetAttribute("plopId") == plopId) return new PlopReference(e, changed);
				}
				return null;
			}
		}

		public PlopReference GetOrCreate(Publishing.Plop plop)
		{
			// Creates a reference only when none carries the plop's id.
			PlopReference r = this[plop.Id];
			if (r != null) return r;
			XmlElement e = articleNode.OwnerDocument.CreateElement("plopRef");
			// Sets the attribute directly on the element, so the change callback is not called for
			// a new reference.
			e.SetAttribute("plopId", plop.Id);
			articleNode.AppendChild(e);
			return new PlopReference(e, changed);
		}

		public void Remove(PlopReference reference)
		{
			// Removes a reference only if its element is a direct child of this article. Others
			// are ignored.
			if (reference.Element.ParentNode == articleNode) articleNode.RemoveChild(reference.Element);
		}
	}
}
