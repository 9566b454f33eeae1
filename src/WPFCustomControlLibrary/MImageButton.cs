using System.Windows.Controls;

namespace WPFCustomControlLibrary
{
    /// <summary>
    /// The button of the lookups and the zoom bar. No images are shipped, so it shows its Content
    /// and looks like any Button.
    /// </summary>
    public class MImageButton : Button
    {
    }
}
