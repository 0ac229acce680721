/*
 * Helpers that read and write attributes and child-element text on an XmlNode, creating the
 * attribute or child element when it is missing. Setters store null as an empty string, and
 * getters return "" when the item is absent.
 */
using System;
using System.Xml;

namespace Galvirel
{
	public class XmlUtil
	{
		private XmlUtil()
		{
		}

		public static void SetXmlAttribute(XmlNode node, string name, string value)
		{
			XmlAttribute a = node.Attributes[name];
			if (a == null)
			{
				XmlDocument doc = node is XmlDocument ? (XmlDocument)node : node.OwnerDocument;
				a = doc.CreateAttribute(name);
				node.Attributes.Append(a);
			}
			a.Value = value == null ? "" : value;
		}

		/// <summary>Text of the named child element, "" if missing.</summary>
		internal static string GetChildText(XmlNode node, string name)
		{
			// name is an XPath expression relative to node, so the first match wins.
			XmlNode c = node.SelectSingleNode(name);
			return c == null ? "" : c.InnerText;
		}

		internal static void SetChildText(XmlNode node, string name, string value)
		{
			XmlNode c = node.SelectSingleNode(name);
			if (c == null)
			{
				c = node.OwnerDocument.CreateElement(name);
				node.AppendChild(c);
			}
			c.InnerText = value == null ? "" : value;
		}

		internal static string GetAttribute(XmlNode node, string name)
		{
			XmlAttribute a = node.Attributes[name];
			return a == null ? "" : a.Value;
		}
	}
}
