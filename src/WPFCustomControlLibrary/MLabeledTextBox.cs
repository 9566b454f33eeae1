using System.Collections;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace WPFCustomControlLibrary
{
    /// <summary>
    /// A text box with a label (Header) before it and any content, such as buttons, after it. The
    /// text box is PART_TextBox of the template.
    /// </summary>
    [TemplatePart(Name = "PART_TextBox", Type = typeof(TextBox))]
    public class MLabeledTextBox : HeaderedContentControl
    {
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(MLabeledTextBox),
            new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, null, (d, value) => value ?? string.Empty));

        public static readonly DependencyProperty IsReadOnlyProperty = DependencyProperty.Register("IsReadOnly", typeof(bool), typeof(MLabeledTextBox));

        static MLabeledTextBox()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(MLabeledTextBox), new FrameworkPropertyMetadata(typeof(MLabeledTextBox)));
        }

        public MLabeledTextBox()
        {
            NotifyDataErrors.ErrorsChanged += (sender, e) => SyncErrors(e);
        }

        protected TextBox PART_TextBox { get; private set; }

        /// <summary>
        /// The text of the box; never null, as a TextBox's is not: null is coerced to "".
        /// </summary>
        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public bool IsReadOnly
        {
            get { return (bool)GetValue(IsReadOnlyProperty); }
            set { SetValue(IsReadOnlyProperty, value); }
        }

        public int SelectionStart => PART_TextBox?.SelectionStart ?? 0;

        public int SelectionLength => PART_TextBox?.SelectionLength ?? 0;

        public int CaretIndex => PART_TextBox?.CaretIndex ?? 0;

        /// <summary>
        /// Errors of this control by property name; a change calls SyncErrors.
        /// </summary>
        public DataErrorsInfo NotifyDataErrors { get; } = new DataErrorsInfo();

        public IEnumerable GetErrors(string propertyName) => NotifyDataErrors.GetErrors(propertyName);

        public override void OnApplyTemplate()
        {
            if (PART_TextBox != null)
                PART_TextBox.TextChanged -= OnTextBoxTextChanged;

            base.OnApplyTemplate();

            PART_TextBox = GetTemplateChild("PART_TextBox") as TextBox;
            if (PART_TextBox != null)
                PART_TextBox.TextChanged += OnTextBoxTextChanged;
        }

        protected virtual void OnTextBoxTextChanged(object sender, TextChangedEventArgs e)
        {
        }

        /// <summary>
        /// Called when the errors of a property change.
        /// </summary>
        protected virtual void SyncErrors(DataErrorsChangedEventArgs e)
        {
        }
    }
}
