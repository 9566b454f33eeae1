/*
 * Keeps a text box and the FileName/FileNames properties in step in both directions, and offers an
 * open-file dialog for picking files. FileName changes are rendered into Text through
 * CoercedFileName, which may trim to bare names. Typed text flows back through CoercedText, either
 * on every change, on focus loss or on Enter, depending on the binding trigger read in
 * OnApplyTemplate. The isBeingChanged flag, shared by both directions, stops each update from
 * echoing back into the other.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Talnonex.Utilities.Extensions;
using Talnonex.WPF.Extensions;
using Talnonex.WPF.ValidationRules;
using Microsoft.Win32;

namespace WPFUserControlLibrary
{
    public sealed partial class FileLookup
    {
        /// <summary>
        /// Gets a value indicating whether pressing ENTER while editing the file-name should be considered as successful input or not.
        /// </summary>
        [System.ComponentModel.DefaultValue(true)]
        public bool ConfirmValueWithEnter { get; set; } = true;

        /// <summary>
        /// Gets a value indicating whether pressing ESC while editing the file-name should be considered as unsuccessful input or not.
        /// </summary>
        [System.ComponentModel.DefaultValue(true)]
        public bool CancelValueWithEsc { get; set; } = true;

        /// <summary>
        /// Gets or sets a value indicating whether to check if given path exists when this file-lookup is validated.
        /// </summary>
        [System.ComponentModel.DefaultValue(true)]
        public bool CheckPathExists { get; set; } = true;

        /// <summary>
        /// Gets or sets a value indicating whether to check if given file exists when this file-lookup is validated.
        /// </summary>
        [System.ComponentModel.DefaultValue(true)]
        public bool CheckFileExists { get; set; } = true;

        /// <summary>
        /// Gets or sets a value indicating whether to dereference links when this file-lookup is validated.
        /// </summary>
        [System.ComponentModel.DefaultValue(true)]
        public bool DereferenceLinks { get; set; } = true;

        /// <summary>
        /// Read once in OnApplyTemplate, so later binding changes are not picked up; until then it
        /// holds UpdateSourceTrigger.Default, its zero value.
        /// </summary>
        UpdateSourceTrigger _fileNameUpdateSourceTrigger;

        public static readonly DependencyProperty FilterProperty;
        public static readonly DependencyProperty FilterIndexProperty;

        static FileLookup()
        {
#pragma warning disable 618
            FilterProperty
                = DependencyProperty.Register("Filter",
                    typeof(string),
                    typeof(FileLookup));
            FilterIndexProperty
                = DependencyProperty.Register("FilterIndex",
                    typeof(int),
                    typeof(FileLookup),
                    new PropertyMetadata(1));
            // FileName and FileNames share one callback, so a change to either re-renders the
            // whole text box.
            FileLookupBase.FileNameProperty.OverrideMetadata(typeof(FileLookup), new FrameworkPropertyMetadata(FileLookup.OnFileNameChanged));
            FileLookupBase.FileNamesProperty.OverrideMetadata(typeof(FileLookup), new FrameworkPropertyMetadata(FileLookup.OnFileNameChanged));

        }

        static void OnFileNameChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as FileLookup).OnFileNameChanged();
        }

        public FileLookup()
        {
            InitializeComponent();
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // Multiple mode has no way to edit a list by typing, so the box is forced read-only;
            // the compound assignment keeps an already read-only box read-only.
            IsReadOnly |= SelectionMode == LookupSelectionMode.Multiple;

            // Edit
            PART_TextBox.LostFocus += OnLostFocus;
            PART_TextBox.PreviewKeyDown += OnPreviewKeyDown;
            // Registered on the whole control, so any paste into its text box passes through
            // OnPaste.
            DataObject.AddPastingHandler(this, OnPaste);

            _fileNameUpdateSourceTrigger = this.GetUpdateSourceTrigger(FileLookupBase.FileNameProperty);
        }

        protected override Button LookupButton { get { return PART_LookupButton; } }
        protected override Button ClearButton { get { return PART_ClearButton; } }

        [System.ComponentModel.DefaultValue(FileLookupTrimming.None)]
        public FileLookupTrimming FileNameTrimming { get; set; }

        bool ShowOnlyFileName
        {
            get
            {
                return this.FileNameTrimming == FileLookupTrimming.FileName;
            }
        }

        [System.ComponentModel.DefaultValue(null)]
        [System.ComponentModel.Localizable(true)]
        public string Title { get; set; }

        [System.ComponentModel.DefaultValue(null)]
        public string Filter
        {
            get { return (string)GetValue(FilterProperty); }
            set { SetValue(FilterProperty, value); }
        }

        [System.ComponentModel.DefaultValue(1)]
        public int FilterIndex
        {
            get { return (int)GetValue(FilterIndexProperty); }
            set { SetValue(FilterIndexProperty, value); }
        }


        /// <summary>
        /// With FileNameTrimming set to FileName, "C:\a\b.txt" becomes "b.txt"; otherwise, or for
        /// null, the name is returned as given.
        /// </summary>
        string GetCoercedFileName(string fileName)
        {
            if (!ShowOnlyFileName || fileName == null)
                return fileName;

            return System.IO.Path.GetFileName(fileName);
        }

        string CoercedFileName
        {
            get
            {
                // Both single-value modes display FileName only; Multiple mode shows every entry
                // of FileNames, each on its own line.
                if (SelectionMode == LookupSelectionMode.Single || SelectionMode == LookupSelectionMode.MultipleWithFirstDisplayed)
                    return GetCoercedFileName(FileName);

                // Multiline
                if (this.FileNames == null)
                    return null;

                // Example with trimming: FileNames "C:\a\x.txt" and "C:\b\y.txt" give "x.txt" and
                // "y.txt" joined by Environment.NewLine; empty results are dropped.
                var files = this.FileNames.Select(fn => GetCoercedFileName(fn)).Where(fn => !fn.IsNullOrEmpty());
                return String.Join(Environment.NewLine, files);
            }
        }

        /// <summary>
        /// A bare name gets InitialFolder prepended, e.g. "C:\a" + "b.txt" gives "C:\a\b.txt". This
        /// lets a trimmed display map back to a full path. Text that has a directory instead makes
        /// that directory the new InitialFolder. Empty text gives null, and the trimmed display of
        /// FileName gives FileName itself.
        /// </summary>
        string GetCoercedText(string text)
        {
            if (text.IsNullOrEmpty())
                return null;

            // Unedited trimmed text stands for the current FileName, whatever its folder.
            if (ShowOnlyFileName && text == GetCoercedFileName(FileName))
                return FileName;

            // Check if 'text' only provided fileName
            string dir = null;
            // GetDirectoryName can throw on malformed paths; the exception is swallowed and dir
            // stays null, so such text is treated as a bare name.
            try { dir = System.IO.Path.GetDirectoryName(text); }
            catch { }
            // Without an InitialFolder a bare name stays as it is.
            if (dir.IsNullOrEmpty())
            {
                return System.IO.Path.Combine(InitialFolder ?? string.Empty, text);
            }
            else
            {
                // Side effect: typing a full path moves InitialFolder, which later bare names and
                // the open dialog start from.
                this.InitialFolder = dir;
                return text;
            }
        }

        string CoercedText
        {
            get
            {
                // In Multiple mode only the first non-empty line maps back, e.g. "a.txt" then
                // "b.txt" on two lines yields GetCoercedText("a.txt").
                if (SelectionMode == LookupSelectionMode.Single || SelectionMode == LookupSelectionMode.MultipleWithFirstDisplayed)
                    return GetCoercedText(Text);

                // Multiline
                var splitted = Text?.Split(new string[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
                if (!splitted.IsNullOrEmpty())
                    return GetCoercedText(splitted.First());
                return null;
            }
        }

        /// <summary>
        /// Shared re-entrancy guard: setting Text below raises OnTextChanged, and setting FileName
        /// in OnTextChanged raises OnFileNameChanged; each sees the flag and returns.
        /// </summary>
        bool isBeingChanged;

        void OnFileNameChanged()
        {
            if (isBeingChanged)
                return;

            // Exceptions while re-rendering are swallowed; the finally block still clears the
            // guard so later changes are not ignored.
            try
            {
                isBeingChanged = true;
                {
                    this.Text = this.CoercedFileName;
                    this.ValidateText();
                }
                return;
            }
            catch
            {
                return;
            }
            finally
            {
                isBeingChanged = false;
            }
        }

        protected override void OnTextBoxTextChanged(object sender, TextChangedEventArgs e)
        {
            // Runs the sync before the base handler, so base code sees FileName already updated
            // when the trigger is PropertyChanged.
            OnTextChanged(sender, e);

            base.OnTextBoxTextChanged(sender, e);
        }

        void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            if (isBeingChanged)
                return;


            this.ValidateText();

            // Only a PropertyChanged trigger commits on every keystroke; other triggers wait for
            // OnLostFocus or the Enter key.
            if (_fileNameUpdateSourceTrigger != UpdateSourceTrigger.PropertyChanged)
                return;

            try
            {
                isBeingChanged = true;
                {
                    this.FileName = this.CoercedText;
                }
                return;
            }
            catch
            {
                return;
            }
            finally
            {
                isBeingChanged = false;
            }
        }

        /// <summary>
        /// Commits nothing while the text box carries a validation error, leaving FileName
        /// untouched.
        /// </summary>
        void OnLostFocus(object sender, RoutedEventArgs e)
        {
            if (!Validation.GetHasError(this.PART_TextBox))
            {
                // Default is treated like LostFocus and commits the typed text here; under
                // PropertyChanged FileName is already current, so the text is re-rendered instead,
                // for example back to its trimmed form.
                if (_fileNameUpdateSourceTrigger == UpdateSourceTrigger.Default || _fileNameUpdateSourceTrigger == UpdateSourceTrigger.LostFocus)
                    this.FileName = this.CoercedText;
                else if (_fileNameUpdateSourceTrigger == UpdateSourceTrigger.PropertyChanged)
                    this.OnFileNameChanged();
            }
        }

        protected override void OnPreviewTextInput(TextCompositionEventArgs e)
        {
            // Builds the text as it would read after the keystroke: with "abc", "b" selected and
            // "x" typed, removing the selection and inserting at the caret gives "axc".
            var proposed_text = new StringBuilder(Text);
            proposed_text.Remove(SelectionStart, SelectionLength);
            proposed_text.Insert(CaretIndex, e.Text);

            // Marking the event handled stops the character from reaching the text box.
            e.Handled = !IsValidInputString(proposed_text.ToString());

            // Clear errors from previous events
            this.Validation_ClearInvalid(FileNameProperty);
            ValidateText();
        }

        /// <summary>
        /// Enter and Escape are only swallowed when their matching option is on; otherwise they
        /// pass on unchanged.
        /// </summary>
        void OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Return:
                    {
                        if (ConfirmValueWithEnter)
                        {
                            if (!Validation.GetHasError(this.PART_TextBox))
                            {
                                if (_fileNameUpdateSourceTrigger == UpdateSourceTrigger.Default || _fileNameUpdateSourceTrigger == UpdateSourceTrigger.LostFocus)
                                {
                                    // Commits the coerced text, then pushes it explicitly to the
                                    // binding source, since these triggers would otherwise wait
                                    // for focus loss.
                                    this.FileName = this.CoercedText;
                                    this.UpdateSource(FileNameProperty);
                                }
                            }

                            // Re-reads FileName from the binding source so the box shows what the
                            // source kept, even when the commit above was skipped.
                            this.UpdateTarget(FileNameProperty);
                            e.Handled = true;
                        }
                    }
                    break;

                case Key.Escape:
                    {
                        if (CancelValueWithEsc)
                        {
                            // Restores FileName from the binding source, discarding unsaved edits.
                            this.UpdateTarget(FileNameProperty);
                            // Called directly because restoring an unchanged FileName raises no
                            // change callback, yet the typed text still has to be replaced.
                            OnFileNameChanged();
                            e.Handled = true;
                        }
                    }
                    break;
            }
        }

        void OnPaste(object sender, DataObjectPastingEventArgs e)
        {
            // Only text can be pasted; any other data format cancels the paste.
            string pastedText = e.SourceDataObject.GetData(typeof(string)) as string;
            if (pastedText != null)
            {
                // The pasted text is inserted at the caret without removing the current selection.
                string proposed_text = Text.Insert(CaretIndex, pastedText);
                if (!IsValidInputString(proposed_text))
                    e.CancelCommand();
            }
            else
                e.CancelCommand();
        }

        bool IsValidInputString(string str)
        {
            return true;
        }

        void ValidateText()
        {
            this.NotifyDataErrors.ClearErrors("Text");
        }

        protected override void OnOpenDefaultApp()
        {
            try
            {
                // Opens the file with its associated application; failures such as a null or
                // missing path are swallowed.
                Process.Start(FileName);
            }
            catch
            {
            }
        }

        protected override void OnLookup()
        {
            try
            {
                // The dialog takes its settings from this control's properties; both multiple
                // modes allow several files to be picked.
                var dialog = new OpenFileDialog()
                {
                    Title = Title,
                    InitialDirectory = this.InitialFolder,
                    Multiselect = (SelectionMode == LookupSelectionMode.Multiple || SelectionMode == LookupSelectionMode.MultipleWithFirstDisplayed),
                    Filter = Filter,
                    FilterIndex = FilterIndex,
                    CheckFileExists = CheckFileExists,
                    CheckPathExists = CheckPathExists,
                    DereferenceLinks = DereferenceLinks
                };

                if (dialog.ShowDialog() == true)
                {
                    // On OK the picked folder becomes the next starting folder, FileName takes the
                    // first pick, FileNames takes all of them, and the chosen filter is kept for
                    // the next opening.
                    this.InitialFolder = System.IO.Path.GetDirectoryName(dialog.FileName);
                    this.FileName = dialog.FileName;
                    this.FileNames = dialog.FileNames;
                    this.FilterIndex = dialog.FilterIndex;
                    this.RaiseLookupSelectionChangedEvent();
                }

                // Runs whether or not the dialog was confirmed, leaving the caret at the end of
                // the text.
                this.TextControl.Focus();
                this.TextControl.CaretIndex = TextControl.Text.Length;
            }
            catch
            {
                // Any exception while opening or applying the dialog clears the control.
                OnClear();
            }
        }

        protected override void SyncErrors(System.ComponentModel.DataErrorsChangedEventArgs e)
        {
            // Only string errors reported for "Text" are used, and each is shown as a validation
            // error on the FileName binding; errors for other properties are ignored.
            var errors = this.GetErrors(e.PropertyName);
            var propErrors = errors == null ? (IEnumerable<string>)null : errors.OfType<string>();
            if (e.PropertyName == "Text")
            {
                if (!propErrors.IsNullOrEmpty())
                {
                    foreach (var err in propErrors)
                    {
                        // A rule constructed with false produces the error entry that MarkInvalid
                        // attaches to the binding, so it appears through the standard WPF
                        // Validation display.
                        var validationError = new ValidationError(new DummyValidationRule(false, null), GetBindingExpression(FileNameProperty));
                        validationError.ErrorContent = err;
                        Validation.MarkInvalid(GetBindingExpression(FileNameProperty), validationError);
                    }
                }
            }
        }
    }
}
