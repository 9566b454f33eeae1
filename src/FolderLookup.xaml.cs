/*
 * Folder picker control built on LookupBase whose Folder property mirrors into the read-only Text.
 * The lookup button opens a Windows Forms folder browser configured from RootFolder, Description
 * and ShowNewFolderButton. A confirmed pick first raises LookupSelectionChanging, whose handlers
 * may cancel it or swap the path, and only then sets Folder and raises LookupSelectionChanged.
 * Clearing sets Folder to null, which empties the text through the same callback.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace WPFUserControlLibrary
{
    /// <summary>
    /// Interaction logic for FolderLookup.xaml
    /// </summary>
    [System.ComponentModel.DefaultProperty("Folder")]
    public sealed partial class FolderLookup : LookupBase
    {
        #region Folder
        /// <summary>
        /// The callback copies every new value, null included, into Text; as Text's setter is
        /// private, this is the path that fills the box. Bindings on Folder are two-way unless
        /// stated otherwise.
        /// </summary>
        public static readonly DependencyProperty FolderProperty
           = DependencyProperty.Register("Folder",
               typeof(string),
               typeof(FolderLookup),
               new FrameworkPropertyMetadata((d, e) => ((FolderLookup)d).Text = (string)e.NewValue) { BindsTwoWayByDefault = true });

        [System.ComponentModel.DefaultValue(null)]
        public string Folder
        {
            get { return (string)GetValue(FolderProperty); }
            set { SetValue(FolderProperty, value); }
        }

        #endregion Folder

        #region RootFolder

        /// <summary>
        /// Passed to the dialog as the root of its folder tree; defaults to the desktop.
        /// </summary>
        public static readonly DependencyProperty RootFolderProperty
            = DependencyProperty.Register("RootFolder",
                typeof(Environment.SpecialFolder),
                typeof(FolderLookup),
                new PropertyMetadata(Environment.SpecialFolder.Desktop));

        [System.ComponentModel.DefaultValue(Environment.SpecialFolder.Desktop)]
        public Environment.SpecialFolder RootFolder
        {
            get { return (Environment.SpecialFolder)GetValue(RootFolderProperty); }
            set { SetValue(RootFolderProperty, value); }
        }
        #endregion RootFolder

        #region Description

        public static readonly DependencyProperty DescriptionProperty
            = DependencyProperty.Register("Description",
                typeof(string),
                typeof(FolderLookup),
                new PropertyMetadata(String.Empty));

        [System.ComponentModel.DefaultValue("")]
        [System.ComponentModel.Localizable(true)]
        public string Description
        {
            get { return (string)GetValue(DescriptionProperty); }
            set { SetValue(DescriptionProperty, value); }
        }
        #endregion

        #region ShowNewFolderButton

        public static readonly DependencyProperty ShowNewFolderButtonProperty
           = DependencyProperty.Register("ShowNewFolderButton",
               typeof(bool),
               typeof(FolderLookup),
               new PropertyMetadata(true));

        [System.ComponentModel.DefaultValue(true)]
        public bool ShowNewFolderButton
        {
            get { return (bool)GetValue(ShowNewFolderButtonProperty); }
            set { SetValue(ShowNewFolderButtonProperty, value); }
        }
        #endregion ShowNewFolderButton

        #region "Events"

        /// <summary>
        /// Direct routing means only handlers attached to this control itself receive the event.
        /// </summary>
        public static readonly RoutedEvent LookupSelectionChangingEvent =
            EventManager.RegisterRoutedEvent("LookupSelectionChanging", RoutingStrategy.Direct, typeof(RoutedEventHandler), typeof(FolderLookup));

        public event RoutedEventHandler LookupSelectionChanging
        {
            add { AddHandler(LookupSelectionChangingEvent, value); }
            remove { RemoveHandler(LookupSelectionChangingEvent, value); }
        }

        public static readonly RoutedEvent LookupSelectionChangedEvent =
            EventManager.RegisterRoutedEvent("LookupSelectionChanged", RoutingStrategy.Direct, typeof(RoutedEventHandler), typeof(FolderLookup));

        public event RoutedEventHandler LookupSelectionChanged
        {
            add { AddHandler(LookupSelectionChangedEvent, value); }
            remove { RemoveHandler(LookupSelectionChangedEvent, value); }
        }

        /// <summary>
        /// Returns the arguments so the caller can read Handled and a possibly replaced NewValue
        /// once the handlers have run.
        /// </summary>
        LookupSelectionChangingEventArgs RaiseLookupSelectionChangingEvent(string oldValue, string newValue)
        {
            var args = new LookupSelectionChangingEventArgs(LookupSelectionChangingEvent, oldValue, newValue);
            RaiseEvent(args);
            return args;
        }

        LookupSelectionChangedEventArgs RaiseLookupSelectionChangedEvent(string value)
        {
            var args = new LookupSelectionChangedEventArgs(LookupSelectionChangedEvent, value);
            RaiseEvent(args);
            return args;
        }
        #endregion

        public FolderLookup()
        {
            InitializeComponent();
        }

        protected override Button LookupButton { get { return PART_LookupButton; } }
        protected override Button ClearButton { get { return PART_ClearButton; } }

        /// <summary>
        /// Hides the base Text from the designer and from outside writers, so the text can only
        /// follow Folder.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public new string Text
        {
            get { return base.Text; }
            private set { base.Text = value; }
        }



        protected override void OnOpenDefaultApp()
        {
            // Opens the folder in the shell; a null or missing folder throws and the error is
            // swallowed.
            try { System.Diagnostics.Process.Start(this.Folder); }
            catch { }
        }

        protected override void OnLookup()
        {
            try
            {
                // Declared with using, so the dialog is disposed when the try block ends.
                using var dlg = new System.Windows.Forms.FolderBrowserDialog()
                {
                    SelectedPath = this.Folder,
                    RootFolder = this.RootFolder,
                    Description = this.Description,
                    ShowNewFolderButton = this.ShowNewFolderButton
                };

                if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    // Example: a handler setting NewValue to "D:\x" makes Folder "D:\x" whatever
                    // was picked; a handler setting Handled cancels the change.
                    var args = this.RaiseLookupSelectionChangingEvent(this.Folder, dlg.SelectedPath);
                    // A cancelled pick returns before the focus step below, leaving Folder and
                    // focus unchanged.
                    if (args.Handled)
                        return;
                    this.Folder = args.NewValue;
                    RaiseLookupSelectionChangedEvent(args.NewValue);
                }

                this.TextControl.Focus();
                this.TextControl.CaretIndex = this.TextControl.Text.Length;
            }
            catch
            {
                // Any exception while showing the dialog or applying its result clears Folder, and
                // through it the text.
                this.OnClear();
            }
        }

        protected override void OnClear()
        {
            this.Folder = null;
        }
    }

    /// <summary>
    /// OldValue is fixed, while NewValue can be replaced by a handler to change the folder that
    /// OnLookup stores.
    /// </summary>
    public class LookupSelectionChangingEventArgs : RoutedEventArgs
    {
        public LookupSelectionChangingEventArgs(RoutedEvent routedEvent, string oldValue, string newValue)
            : base(routedEvent)
        {
            OldValue = oldValue;
            NewValue = newValue;
        }

        public string OldValue { get; }
        public string NewValue { get; set; }
    }

    public class LookupSelectionChangedEventArgs : RoutedEventArgs
    {
        public LookupSelectionChangedEventArgs(RoutedEvent routedEvent, string value)
            : base(routedEvent)
        {
            Value = value;
        }

        public string Value { get; }
    }
}
