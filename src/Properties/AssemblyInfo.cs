using System.Windows;

// Default styles (DataGridRowExpander) and templates (SeparatorItemVM) are in Themes/Generic.xaml
// of this assembly.
[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]
