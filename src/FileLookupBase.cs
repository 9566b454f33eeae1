/*
 * Adds file-selection state to the lookup control: an initial folder, a single file name, a list
 * of file names and a single-or-multiple selection mode, all as dependency properties that XAML
 * can bind and style. Clearing empties both the single and the multiple result, and subclasses
 * report a new selection through the LookupSelectionChanged routed event.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Collections.Generic;

namespace WPFUserControlLibrary {
    public abstract class FileLookupBase : LookupBase {        

        public static readonly DependencyProperty InitialFolderProperty = DependencyProperty.Register("InitialFolder", typeof(String), typeof(FileLookupBase));
        /// <summary>
        /// Two-way by default, so a binding on FileName that does not set a Mode still writes
        /// chosen or cleared values back to its source.
        /// </summary>
        public static readonly DependencyProperty FileNameProperty = DependencyProperty.Register("FileName", typeof(String), typeof(FileLookupBase), new FrameworkPropertyMetadata { BindsTwoWayByDefault = true });
        /// <summary>
        /// Holds the multiple-file result and is also two-way by default, so a null written by
        /// clearing reaches a bound source.
        /// </summary>
        public static readonly DependencyProperty FileNamesProperty = DependencyProperty.Register("FileNames", typeof(IEnumerable<String>), typeof(FileLookupBase), new FrameworkPropertyMetadata { BindsTwoWayByDefault = true });
        public static readonly DependencyProperty SelectionModeProperty = DependencyProperty.Register("SelectionMode", typeof(LookupSelectionMode), typeof(FileLookupBase), new PropertyMetadata(LookupSelectionMode.Single));
        public static readonly DependencyProperty ButtonsVerticalAlignmentProperty = DependencyProperty.Register("ButtonsVerticalAlignment", typeof(VerticalAlignment), typeof(FileLookupBase), new PropertyMetadata(System.Windows.VerticalAlignment.Center));

        /// <summary>
        /// Direct routing: only handlers attached to this control run, and the event does not
        /// bubble to ancestors.
        /// </summary>
        public static readonly RoutedEvent LookupSelectionChangedEvent = EventManager.RegisterRoutedEvent("LookupSelectionChanged", RoutingStrategy.Direct, typeof(RoutedEventHandler), typeof(LookupBase));
        public event RoutedEventHandler LookupSelectionChanged { add { AddHandler(LookupSelectionChangedEvent, value); } remove { RemoveHandler(LookupSelectionChangedEvent, value); } }
                
        /// <summary>
        /// Returns the args so the caller can read Handled after the handlers have run.
        /// </summary>
        protected RoutedEventArgs RaiseLookupSelectionChangedEvent() {
            var args = new RoutedEventArgs(LookupSelectionChangedEvent);
            this.RaiseEvent(args);
            return args;
        }

        /// <summary>
        /// Resets both results whatever SelectionMode is; through the two-way bindings the nulls
        /// also reach the bound sources.
        /// </summary>
        protected override void OnClear() {
            FileName = null;
            FileNames = null;                    
        }

        /// <summary>
        /// Do not bind to this. Bind to FileName.
        /// </summary>
        [ReadOnly(true)]
        public new String Text {
            // The new modifier hides the base Text only when the control is reached through a
            // FileLookupBase reference; code holding a base-class reference still reaches the base
            // member.
            get { return base.Text; }
            protected set { base.Text = value; }
        }

        [DefaultValue(null)]
        public String InitialFolder {
            get { return (String)GetValue(InitialFolderProperty); }
            set { SetValue(InitialFolderProperty, value); }
        }

        [DefaultValue(null)]
        public String FileName {
            get { return (String)GetValue(FileNameProperty); }
            set { SetValue(FileNameProperty, value); }
        }

        [DefaultValue(null)]
        public IEnumerable<String> FileNames {
            get { return (IEnumerable<String>)GetValue(FileNamesProperty); }
            set { SetValue(FileNamesProperty, value); }
        }

        [DefaultValue(LookupSelectionMode.Single)]
        public LookupSelectionMode SelectionMode {
            get { return (LookupSelectionMode)GetValue(SelectionModeProperty); }
            set { SetValue(SelectionModeProperty, value); }
        }

        [DefaultValue(VerticalAlignment.Center)]
        public VerticalAlignment ButtonsVerticalAlignment {
            get { return (VerticalAlignment)GetValue(ButtonsVerticalAlignmentProperty); }
            set { SetValue(ButtonsVerticalAlignmentProperty, value); }
        }
    }
}
