/*
 * Zoom slider control; the second constructor uses the given zoom view model as DataContext, so
 * the XAML bindings resolve against it.
 */
using System.Windows;
using System.Windows.Controls;
using Talnonex.WPF.ViewModels;

namespace WPFUserControlLibrary
{
    /// <summary>
    /// Interaction logic for ZoomSliderBar.xaml
    /// </summary>
    public partial class ZoomSliderBar : UserControl
    {
        public ZoomSliderBar()
        {
            InitializeComponent();
        }

        public ZoomSliderBar(IZoomViewModel zoomViewModel)
        {
            InitializeComponent();
            DataContext = zoomViewModel;
        }
    }
}
