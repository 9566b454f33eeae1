using System.Windows;

namespace WPFUserControlLibrary.Example
{
    public partial class App : Application
    {
    }
}
