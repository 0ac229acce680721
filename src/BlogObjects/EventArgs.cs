/*
 * Defines the delegate types and event argument classes used across the library for status
 * reports, descriptions, and changed strings or elements. Each constructor turns a null string
 * into "" and a null context array into an empty array, so handlers can read every property
 * without checking for null.
 */
using System;

namespace Galvirel.Applications
{
	public delegate void StatusUpdateEventHandler(object sender, StatusUpdateEventArgs e);
	public delegate void DescribedEventHandler(object sender, DescribedEventArgs e);
	public delegate void StringModifiedEventHandler(object sender, StringModifiedEventArgs e);
	public delegate void ElementModifiedEventHandler(object sender, ElementModifiedEventArgs e);

	public class StatusUpdateEventArgs : EventArgs
	{
		private string status;
		private short progress;
		private object[] contextObjects;

		/// <summary>
		/// Without a progress argument, Progress reads -1 and ContextObjects is an empty array.
		/// </summary>
		public StatusUpdateEventArgs(string status) : this(status, -1, null)
		{
		}

		public StatusUpdateEventArgs(string status, short progress) : this(status, progress, null)
		{
		}

		public StatusUpdateEventArgs(string status, short progress, object[] contextObjects)
		{
			this.status = status == null ? "" : status;
			this.progress = progress;
			this.contextObjects = contextObjects == null ? new object[0] : contextObjects;
		}

		public string Status { get { return status; } }
		public short Progress { get { return progress; } }
		/// <summary>
		/// Returns the stored array itself, so an element changed by one handler is visible to the
		/// next.
		/// </summary>
		public object[] ContextObjects { get { return contextObjects; } }
	}

	public class DescribedEventArgs : EventArgs
	{
		private string description;

		public DescribedEventArgs(string description)
		{
			this.description = description == null ? "" : description;
		}

		public string Description { get { return description; } }
	}

	public class StringModifiedEventArgs : EventArgs
	{
		private string name, oldValue, newValue;

		public StringModifiedEventArgs(string name, string oldValue, string newValue)
		{
			this.name = name == null ? "" : name;
			this.oldValue = oldValue == null ? "" : oldValue;
			this.newValue = newValue == null ? "" : newValue;
		}

		public string Name { get { return name; } }
		public string OldValue { get { return oldValue; } }
		public string NewValue { get { return newValue; } }
	}

	public class ElementModifiedEventArgs : EventArgs
	{
		private string elementName;

		public ElementModifiedEventArgs(string elementName)
		{
			this.elementName = elementName == null ? "" : elementName;
		}

		public string ElementName { get { return elementName; } }
		/// <summary>
		/// Fixed text: every instance reports "Modified", whatever changed.
		/// </summary>
		public string ChangeDescription { get { return "Modified"; } }
	}
}
