// Stand-in for Talnonex.WPF.Services (outside library, not available): the members this program
// calls, written from its callers.
using System.Windows;

namespace Talnonex.WPF.Services
{
    /// <summary>
    /// Values are those of MessageBoxButton, so one casts to the other.
    /// </summary>
    public enum MessageBoxServiceButton
    {
        OK = MessageBoxButton.OK,
        YesNo = MessageBoxButton.YesNo
    }

    /// <summary>
    /// Values are those of MessageBoxResult, so one casts to the other.
    /// </summary>
    public enum MessageBoxServiceResult
    {
        None = MessageBoxResult.None,
        OK = MessageBoxResult.OK,
        Yes = MessageBoxResult.Yes,
        No = MessageBoxResult.No
    }

    /// <summary>
    /// What a message box shows, and the answer once shown. Owner null: no owner window.
    /// </summary>
    public class MessageBoxData
    {
        public MessageBoxData(string message, string caption, MessageBoxServiceButton button = MessageBoxServiceButton.OK,
            MessageBoxImage color = MessageBoxImage.None, MessageBoxServiceResult defaultResult = MessageBoxServiceResult.None,
            Window owner = null)
        {
            Message = message;
            Caption = caption;
            Button = button;
            Color = color;
            DefaultResult = defaultResult;
            Owner = owner;
        }

        public string Message { get; }
        public string Caption { get; }
        public MessageBoxServiceButton Button { get; }
        public MessageBoxImage Color { get; }
        public MessageBoxServiceResult DefaultResult { get; }
        public Window Owner { get; }
        public MessageBoxServiceResult Result { get; set; }
    }

    public static class DialogWindow
    {
        /// <summary>
        /// Shows the message box and writes the answer to data.Result.
        /// </summary>
        public static void Show(MessageBoxData data)
        {
            var result = data.Owner == null
                ? MessageBox.Show(data.Message, data.Caption, (MessageBoxButton)data.Button, data.Color, (MessageBoxResult)data.DefaultResult)
                : MessageBox.Show(data.Owner, data.Message, data.Caption, (MessageBoxButton)data.Button, data.Color, (MessageBoxResult)data.DefaultResult);
            data.Result = (MessageBoxServiceResult)result;
        }
    }
}
