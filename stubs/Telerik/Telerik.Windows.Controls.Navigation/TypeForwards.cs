// Stands in for Telerik's Telerik.Windows.Controls.Navigation assembly: RuleView.xaml names
// RadTreeView through it, so the type is forwarded to the stand-in in Telerik.Windows.Controls.
using System.Runtime.CompilerServices;
using Telerik.Windows.Controls;

[assembly: TypeForwardedTo(typeof(RadTreeView))]
