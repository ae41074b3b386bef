// Stands in for Telerik's XAML namespace mapping: the telerik xmlns URI names these controls.
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.telerik.com/2008/xaml/presentation", "Telerik.Windows.Controls")]
