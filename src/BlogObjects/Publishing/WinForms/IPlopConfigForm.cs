using System;

namespace Galvirel.Applications.PowerBlog.BlogObjects.Publishing.WinForms
{
	/// <summary>Implemented by the UserControl a plop returns from ConfigForm; events are raised with the control as sender.</summary>
	public interface IPlopConfigForm
	{
		Plop Plop { get; }
		event DescribedEventHandler ShowScriptEditor;
		event DescribedEventHandler ShowTemplateEditor;
		event EventHandler ConfigSaved;
	}
}
