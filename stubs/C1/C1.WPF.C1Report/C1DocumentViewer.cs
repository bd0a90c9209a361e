// Stand-in for ComponentOne's C1.WPF.C1Report viewer: WPF's DocumentViewer.
using System.Windows.Controls;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.componentone.com/winfx/2006/xaml", "C1.WPF.C1Report")]

namespace C1.WPF.C1Report
{
	public class C1DocumentViewer : DocumentViewer
	{
	}
}
