// Stand-in for Xceed.Wpf.AvalonDock's XAML namespace mapping (the maker's library is not available):
// maps http://schemas.xceed.com/wpf/xaml/avalondock to the namespaces the XAML elements live in.
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.xceed.com/wpf/xaml/avalondock", "Xceed.Wpf.AvalonDock")]
[assembly: XmlnsDefinition("http://schemas.xceed.com/wpf/xaml/avalondock", "Xceed.Wpf.AvalonDock.Layout")]
