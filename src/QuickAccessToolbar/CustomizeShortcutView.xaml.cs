/*
 * Turns each key pressed in the new-shortcut text box into a gesture on the CustomizeShortcutVM in
 * DataContext: the display text always updates, while the gesture is set only for a valid
 * combination.
 */
using System.Windows.Controls;
using System.Windows.Input;
using WPFUserControlLibrary.CustomizeShortcut;

namespace WPFUserControlLibrary.QuickAccessToolbar
{
    /// <summary>
    /// Interaction logic for CustomizeShortcutView.xaml
    /// </summary>
    public partial class CustomizeShortcutView : UserControl
    {
        public CustomizeShortcutView()
        {
            InitializeComponent();
        }

        private CustomizeShortcutVM ViewModel => DataContext as CustomizeShortcutVM;

        private void TextBoxNewShortcut_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            ModifierKeys modifierKeys = e.KeyboardDevice.Modifiers;
            Key key = e.Key;
            // With Alt held, or for F10, WPF reports Key.System and puts the real key in
            // SystemKey.
            if (e.Key == Key.System)
            {
                key = e.SystemKey;
            }

            AnyKeyGesture anyKeyGesture = new AnyKeyGesture(key, modifierKeys);
            // Two texts are built: the one without translated modifiers is shown, the one with
            // text modifiers is stored in the gesture.
            string anyKeyGestureStringWithTextModifiers = AnyKeyGesture.GetAnyKeyGestureToString(anyKeyGesture, translateModifiers: true);
            string anyKeyGestureStringFormated = AnyKeyGesture.GetAnyKeyGestureToString(anyKeyGesture, translateModifiers: false);
            ViewModel.NewShortcutStr = anyKeyGestureStringFormated;
            // An invalid combination still shows its text but sets the gesture to null.
            if (AnyKeyGesture.IsKeyInvalid(anyKeyGesture))
            {
                ViewModel.NewShortcutAnyKeyGesture = null;
            }
            else
            {
                ViewModel.NewShortcutAnyKeyGesture = new AnyKeyGesture(key, modifierKeys, anyKeyGestureStringWithTextModifiers);
            }

            // Marking the preview event handled keeps the text box from receiving the key as typed
            // input.
            e.Handled = true;
        }
    }
}
