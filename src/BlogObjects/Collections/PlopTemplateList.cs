/*
 * Gives live views over the child elements of one name under a list element. Every read re-queries
 * the element, so counts and indexes follow the current document. Each indexer call builds a new
 * Template or PlopScript wrapper around the matched element. Add and AddOrUpdate import the item's
 * element into this document as a deep copy and point the item's Node at the copy, so later edits
 * to the item change the stored element.
 */
using System;
using System.Xml;

namespace Galvirel.Applications.PowerBlog.BlogObjects.Collections
{
	/// <summary>Child elements of one name under a list element (&lt;templates&gt; or &lt;scripts&gt;).</summary>
	public abstract class XmlItemList
	{
		private XmlElement listNode;
		private string itemName;

		internal XmlItemList(XmlNode listNode, string itemName)
		{
			// Accepts a whole XmlDocument by taking its root element. Any other node must be an
			// XmlElement, or the cast throws.
			this.listNode = (XmlElement)(listNode is XmlDocument ? ((XmlDocument)listNode).DocumentElement : listNode);
			this.itemName = itemName;
		}

		/// <summary>
		/// A bare XPath name selects only direct children with that name.
		/// </summary>
		internal XmlNodeList Nodes { get { return listNode.SelectNodes(itemName); } }

		public int Count { get { return Nodes.Count; } }

		internal XmlElement NodeAt(int index)
		{
			XmlNodeList n = Nodes;
			return index < 0 || index >= n.Count ? null : (XmlElement)n[index];
		}

		internal XmlElement NodeById(string id)
		{
			foreach (XmlElement e in Nodes)
			{
				if (e.GetAttribute("id") == id) return e;
			}
			return null;
		}

		internal XmlElement NewNode(string id)
		{
			XmlElement e = listNode.OwnerDocument.CreateElement(itemName);
			// A null id is stored as an empty attribute. The element is appended at once, so
			// Create adds to the list immediately.
			e.SetAttribute("id", id == null ? "" : id);
			listNode.AppendChild(e);
			return e;
		}

		/// <summary>Copies an item's element into this list (replacing the one with the same id if replace) and returns the copy.</summary>
		internal XmlElement Store(XmlElement item, bool replace)
		{
			XmlElement copy = (XmlElement)listNode.OwnerDocument.ImportNode(item, true);
			// With replace, the first child with the same id is overwritten in place and keeps its
			// position. Without replace, or when nothing matches, the copy goes at the end, so
			// duplicate ids can arise.
			XmlElement old = replace ? NodeById(item.GetAttribute("id")) : null;
			if (old != null)
				listNode.ReplaceChild(copy, old);
			else
				listNode.AppendChild(copy);
			return copy;
		}

		public void RemoveAt(int index)
		{
			XmlElement e = NodeAt(index);
			if (e != null) listNode.RemoveChild(e);
		}

		internal void RemoveNode(XmlElement item)
		{
			// Removes an element that is already under this list directly. Otherwise it removes
			// the match by id, so a detached copy can still delete its stored counterpart.
			XmlElement e = item.ParentNode == listNode ? item : NodeById(item.GetAttribute("id"));
			if (e != null) listNode.RemoveChild(e);
		}

		public XmlDocument ToXmlDocument()
		{
			XmlDocument doc = new XmlDocument();
			// Returns a deep copy in a new document, so edits to the result leave this list
			// unchanged.
			doc.AppendChild(doc.ImportNode(listNode, true));
			return doc;
		}
	}

	/// <summary>A plop's templates, backed by a &lt;templates&gt; element.</summary>
	public class PlopTemplateList : XmlItemList
	{
		public PlopTemplateList(XmlNode templatesElement) : base(templatesElement, "template")
		{
		}

		public Template this[int index]
		{
			get { XmlElement e = NodeAt(index); return e == null ? null : new Template(e); }
		}

		public Template this[string id]
		{
			get { XmlElement e = NodeById(id); return e == null ? null : new Template(e); }
		}

		public Template Create(string id)
		{
			return new Template(NewNode(id));
		}

		public void Add(Template template)
		{
			template.Node = Store(template.Node, false);
		}

		public void AddOrUpdate(Template template)
		{
			template.Node = Store(template.Node, true);
		}

		public void Remove(Template template)
		{
			RemoveNode(template.Node);
		}
	}

	/// <summary>A plop's scripts, backed by a &lt;scripts&gt; element.</summary>
	public class PlopScriptList : XmlItemList
	{
		public PlopScriptList(XmlNode scriptsElement) : base(scriptsElement, "script")
		{
		}

		public PlopScript this[int index]
		{
			get { XmlElement e = NodeAt(index); return e == null ? null : new PlopScript(e); }
		}

		public PlopScript this[string id]
		{
			get { XmlElement e = NodeById(id); return e == null ? null : new PlopScript(e); }
		}

		public PlopScript Create(string id)
		{
			return new PlopScript(NewNode(id));
		}

		public void Add(Script script)
		{
			script.Node = Store(script.Node, false);
		}

		public void AddOrUpdate(Script script)
		{
			script.Node = Store(script.Node, true);
		}
	}
}
