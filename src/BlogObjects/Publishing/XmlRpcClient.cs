/*
 * Serializes a method call to XML-RPC, POSTs it to one fixed URL and turns the reply back into
 * .NET values. Call writes each argument through WriteValue and sends the body as UTF-8 text/xml.
 * It loads the response into an XmlDocument and then either throws XmlRpcFault built from the
 * fault struct or decodes the first result parameter with ReadValue. WriteValue and ReadValue
 * recurse into structs and arrays: a struct maps to a Hashtable and an array to an object[].
 */
namespace Galvirel.Applications.PowerBlog.BlogObjects.Publishing
{
	using System;
	using System.Collections;
	using System.Globalization;
	using System.IO;
	using System.Net;
	using System.Text;
	using System.Xml;

	/// <summary>
	/// A fault returned by an XML-RPC server.
	/// </summary>
	internal class XmlRpcFault : Exception
	{
		/// <summary>
		/// Numeric code taken from the fault struct's faultCode member.
		/// </summary>
		public int FaultCode;

		public XmlRpcFault(int code, string message) : base(message)
		{
			FaultCode = code;
		}
	}

	/// <summary>
	/// A minimal XML-RPC client: strings, ints, booleans, doubles, dateTime.iso8601, structs (Hashtable) and arrays (object[]).
	/// </summary>
	internal class XmlRpcClient
	{
		private string url;

		public XmlRpcClient(string url)
		{
			this.url = url;
		}

		/// <summary>
		/// Blocking round trip. Network errors, error HTTP statuses and malformed XML surface as
		/// the exceptions thrown by HttpWebRequest and XmlDocument; only a well-formed fault
		/// response becomes XmlRpcFault.
		/// </summary>
		public object Call(string method, params object[] args)
		{
			StringBuilder sb = new StringBuilder();
			XmlTextWriter w = new XmlTextWriter(new StringWriter(sb));
			w.WriteStartElement("methodCall");
			w.WriteElementString("methodName", method);
			w.WriteStartElement("params");
			foreach (object arg in args)
			{
				w.WriteStartElement("param");
				WriteValue(w, arg);
				w.WriteEndElement();
			}
			w.WriteEndElement();
			w.WriteEndElement();
			w.Flush();

			// The writer never emitted a declaration, so one is prepended here; ContentLength is
			// set from the UTF-8 byte count, not the character count.
			byte[] body = Encoding.UTF8.GetBytes("<?xml version=\"1.0\"?>" + sb.ToString());
			HttpWebRequest req = (HttpWebRequest)WebRequest.Create(url);
			req.Method = "POST";
			req.ContentType = "text/xml";
			req.ContentLength = body.Length;
			using (Stream s = req.GetRequestStream())
				s.Write(body, 0, body.Length);
			XmlDocument doc = new XmlDocument();
			using (WebResponse resp = req.GetResponse())
			using (Stream s = resp.GetResponseStream())
				doc.Load(s);

			XmlNode fault = doc.SelectSingleNode("/methodResponse/fault/value");
			if (fault != null)
			{
				Hashtable f = (Hashtable)ReadValue(fault);
				throw new XmlRpcFault(Convert.ToInt32(f["faultCode"]), Convert.ToString(f["faultString"]));
			}
			// Only the first param is decoded; if the response has none, ReadValue receives null
			// and throws.
			return ReadValue(doc.SelectSingleNode("/methodResponse/params/param/value"));
		}

		private static void WriteValue(XmlTextWriter w, object v)
		{
			w.WriteStartElement("value");
			// Type tests run in this order, so a Hashtable is written as a struct before the
			// ICollection test is reached. Anything unmatched, null included, is sent as a string
			// through Convert.ToString. A DateTime carries no time zone: 5 March 2004 14:07:09 is
			// sent as 20040305T14:07:09.
			if (v is int)
				w.WriteElementString("int", v.ToString());
			else if (v is bool)
				w.WriteElementString("boolean", (bool)v ? "1" : "0");
			else if (v is double)
				w.WriteElementString("double", ((double)v).ToString(CultureInfo.InvariantCulture));
			else if (v is DateTime)
				w.WriteElementString("dateTime.iso8601", ((DateTime)v).ToString("yyyyMMdd'T'HH':'mm':'ss", CultureInfo.InvariantCulture));
			else if (v is IDictionary)
			{
				w.WriteStartElement("struct");
				foreach (DictionaryEntry e in (IDictionary)v)
				{
					w.WriteStartElement("member");
					w.WriteElementString("name", e.Key.ToString());
					WriteValue(w, e.Value);
					w.WriteEndElement();
				}
				w.WriteEndElement();
			}
			else if (v is ICollection)
			{
				w.WriteStartElement("array");
				w.WriteStartElement("data");
				foreach (object o in (ICollection)v)
					WriteValue(w, o);
				w.WriteEndElement();
				w.WriteEndElement();
			}
			else
				w.WriteElementString("string", Convert.ToString(v));
			w.WriteEndElement();
		}

		private static object ReadValue(XmlNode value)
		{
			// A value with no type child is an untyped string in XML-RPC, so its text is returned
			// as is.
			XmlElement t = value.SelectSingleNode("*") as XmlElement;
			if (t == null)
				return value.InnerText;
			switch (t.Name)
			{
				case "int":
				case "i4":
					return int.Parse(t.InnerText.Trim(), CultureInfo.InvariantCulture);
				case "boolean":
					return t.InnerText.Trim() == "1";
				case "double":
					return double.Parse(t.InnerText.Trim(), CultureInfo.InvariantCulture);
				case "dateTime.iso8601":
					// Dashes are removed so that both 20040305T14:07:09 and 2004-03-05T14:07:09
					// match the compact pattern; a zone suffix or fractional seconds make
					// ParseExact throw.
					return DateTime.ParseExact(t.InnerText.Trim().Replace("-", ""), "yyyyMMdd'T'HH':'mm':'ss", CultureInfo.InvariantCulture);
				case "struct":
					Hashtable h = new Hashtable();
					// If member names repeat, the last value wins.
					foreach (XmlNode m in t.SelectNodes("member"))
						h[m.SelectSingleNode("name").InnerText] = ReadValue(m.SelectSingleNode("value"));
					return h;
				case "array":
					XmlNodeList items = t.SelectNodes("data/value");
					object[] a = new object[items.Count];
					for (int i = 0; i < a.Length; i++)
						a[i] = ReadValue(items[i]);
					return a;
				default:
					// string and any unrecognized type come back as raw, untrimmed text.
					return t.InnerText;
			}
		}
	}
}
