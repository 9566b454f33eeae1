/*
 * Keeps a password in a private field until the template supplies its box, then copies it into the
 * box. Password is read from that box whenever one exists. Each edit in the box updates the field
 * and raises this control's own bubbling PasswordChanged.
 */
using System.Windows;
using System.Windows.Controls;

namespace WPFCustomControlLibrary
{
    /// <summary>
    /// A password box with a label (Header) before it. The password box is PART_PasswordBox of the
    /// template; a password set before the template is applied is handed to it then.
    /// </summary>
    [TemplatePart(Name = "PART_PasswordBox", Type = typeof(PasswordBox))]
    public class MLabeledPasswordBox : HeaderedContentControl
    {
        public static readonly RoutedEvent PasswordChangedEvent = EventManager.RegisterRoutedEvent("PasswordChanged", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(MLabeledPasswordBox));

        private PasswordBox passwordBox;
        /// <summary>
        /// Holds the value while there is no box. Edits copy into it, so it is still current when a
        /// new template replaces the box.
        /// </summary>
        private string password;

        static MLabeledPasswordBox()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(MLabeledPasswordBox), new FrameworkPropertyMetadata(typeof(MLabeledPasswordBox)));
        }

        public event RoutedEventHandler PasswordChanged
        {
            add { AddHandler(PasswordChangedEvent, value); }
            remove { RemoveHandler(PasswordChangedEvent, value); }
        }

        public string Password
        {
            get => passwordBox?.Password ?? password;
            set
            {
                password = value;
                if (passwordBox != null)
                    passwordBox.Password = value;
            }
        }

        public override void OnApplyTemplate()
        {
            // Unhooks the old box when the template is applied again, so it stops raising this
            // control's event.
            if (passwordBox != null)
                passwordBox.PasswordChanged -= OnPasswordBoxPasswordChanged;

            base.OnApplyTemplate();

            passwordBox = GetTemplateChild("PART_PasswordBox") as PasswordBox;
            if (passwordBox != null)
            {
                // The handler is attached only after this copy, so the initial value raises no
                // PasswordChanged.
                passwordBox.Password = password;
                passwordBox.PasswordChanged += OnPasswordBoxPasswordChanged;
            }
        }

        private void OnPasswordBoxPasswordChanged(object sender, RoutedEventArgs e)
        {
            password = passwordBox.Password;
            RaiseEvent(new RoutedEventArgs(PasswordChangedEvent, this));
        }
    }
}
