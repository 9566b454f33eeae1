/*
 * Code-behind for the file explorer user control, which only loads its XAML layout when it is
 * constructed.
 */
using System.Windows;
using System.Windows.Controls;

namespace WPFUserControlLibrary
{
    /// <summary>
    /// Interaction logic for FileExplorerControl.xaml
    /// </summary>
    public partial class FileExplorerControl : UserControl
    {
        public FileExplorerControl()
        {
            InitializeComponent();
        }
    }
}
