// Stand-in for Talnonex.WPF.ViewModels (outside library, not available): the members this program
// calls, written from its callers.
using System.ComponentModel;
using System.Windows.Input;
using Talnonex.WPF.ComponentModel;

namespace Talnonex.WPF.ViewModels
{
    /// <summary>
    /// Base of the view models; change notification comes from NotifyPropertyChanged.
    /// </summary>
    public abstract class ViewModelBase : NotifyPropertyChanged
    {
    }

    /// <summary>
    /// What ZoomSliderBar binds; the application implements it. Zoom is a factor, 1 being 100%.
    /// </summary>
    public interface IZoomViewModel : INotifyPropertyChanged
    {
        double Zoom { get; set; }
        ICommand ZoomInCommand { get; }
        ICommand ZoomOutCommand { get; }
    }
}
