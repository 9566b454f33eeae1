/*
 * Provides a text-box lookup control with a lookup button, a clear button and keyboard shortcuts,
 * leaving the actual lookup, clearing and opening of a default application to subclass hooks. The
 * button clicks, the F4 key and OpenLookup first raise a routed event and call the hook only if no
 * handler marked the event handled. Double-click, F2 and OpenDefaultApp follow the same pattern
 * and raise a second event afterwards. The F2 and F4 key bindings are created once per instance
 * and are added to or removed from InputBindings when the template is applied and whenever their
 * flags change.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using Talnonex.WPF.Commands;
using WPFCustomControlLibrary;

namespace WPFUserControlLibrary {
    public abstract class LookupBase : MLabeledTextBox {        

        #region DP

        /// <summary>
        /// DP for OpenDefaultAppOnMouseDoubleClickProperty property.
        /// </summary>
        public static readonly DependencyProperty OpenDefaultAppOnMouseDoubleClickProperty =
            DependencyProperty.Register("OpenDefaultAppOnMouseDoubleClick", typeof(bool), typeof(LookupBase), new PropertyMetadata(true));

        /// <summary>
        /// DP for OpenDefaultAppOnF2Key property.
        /// </summary>
        public static readonly DependencyProperty OpenDefaultAppOnF2KeyProperty =
            DependencyProperty.Register("OpenDefaultAppOnF2Key", typeof(bool), typeof(LookupBase), new PropertyMetadata(true, OnOpenDefaultAppOnF2KeyChanged));

        /// <summary>
        /// DP for OpenLookupOnF4Key property.
        /// </summary>
        public static readonly DependencyProperty OpenLookupOnF4KeyProperty =
            DependencyProperty.Register("OpenLookupOnF4Key", typeof(bool), typeof(LookupBase), new PropertyMetadata(true, OnOpenLookupOnF4KeyChanged));

        #endregion //DP

        #region RE

        /// <summary>
        /// LookupButtonClick, ClearButtonClick and DefaultAppOpening are checked for Handled before
        /// the default action runs; DefaultAppOpened is raised afterwards and its Handled value is
        /// ignored.
        /// </summary>
        public static readonly RoutedEvent DefaultAppOpeningEvent = EventManager.RegisterRoutedEvent("DefaultAppOpening", RoutingStrategy.Direct, typeof(RoutedEventHandler), typeof(LookupBase));
        public event RoutedEventHandler DefaultAppOpening { add { AddHandler(DefaultAppOpeningEvent, value); } remove { RemoveHandler(DefaultAppOpeningEvent, value); } }
        public static readonly RoutedEvent DefaultAppOpenedEvent = EventManager.RegisterRoutedEvent("DefaultAppOpened", RoutingStrategy.Direct, typeof(RoutedEventHandler), typeof(LookupBase));
        public event RoutedEventHandler DefaultAppOpened { add { AddHandler(DefaultAppOpenedEvent, value); } remove { RemoveHandler(DefaultAppOpenedEvent, value); } }
        public static readonly RoutedEvent LookupButtonClickEvent = EventManager.RegisterRoutedEvent("LookupButtonClick", RoutingStrategy.Direct, typeof(RoutedEventHandler), typeof(LookupBase));
        public event RoutedEventHandler LookupButtonClick { add { AddHandler(LookupButtonClickEvent, value); } remove { RemoveHandler(LookupButtonClickEvent, value); } }
        public static readonly RoutedEvent ClearButtonClickEvent = EventManager.RegisterRoutedEvent("ClearButtonClick", RoutingStrategy.Direct, typeof(RoutedEventHandler), typeof(LookupBase));
        public event RoutedEventHandler ClearButtonClick { add { AddHandler(ClearButtonClickEvent, value); } remove { RemoveHandler(ClearButtonClickEvent, value); } }

        #endregion //RE

        #region Commands

        private ICommand openDefaultAppCmd;
        private ICommand OpenDefaultAppCmd {
            get { return openDefaultAppCmd ?? (openDefaultAppCmd = new RelayCommand(OpenDefaultApp)); }
        }

        /// <summary>
        /// Cached so that the same KeyBinding instance is added, tested with Contains and removed;
        /// a newly built binding would not match the one already in InputBindings.
        /// </summary>
        private KeyBinding keyF2Binding;
        private KeyBinding KeyF2Binding {
            get {
                if (keyF2Binding == null) {
                    KeyGesture kg = new KeyGesture(Key.F2, ModifierKeys.None);
                    keyF2Binding = new KeyBinding(OpenDefaultAppCmd, kg);
                }
                return keyF2Binding;
            }
        }

        private ICommand openLookupCmd;
        private ICommand OpenLookupCmd {
            get { return openLookupCmd ?? (openLookupCmd = new RelayCommand(OpenLookup)); }
        }

        private KeyBinding keyF4Binding;
        private KeyBinding KeyF4Binding {
            get {
                if (keyF4Binding == null) {
                    KeyGesture kg = new KeyGesture(Key.F4, ModifierKeys.None);
                    keyF4Binding = new KeyBinding(OpenLookupCmd, kg);
                }
                return keyF4Binding;
            }
        }
        #endregion //Commands

        #region RaiseEvents

        /// <summary>
        /// Raises DefaultAppOpening event.
        /// </summary>
        protected RoutedEventArgs RaiseDefaultAppOpeningEvent() {
            // The caller inspects Handled on the returned args to decide whether to continue.
            var args = new RoutedEventArgs(DefaultAppOpeningEvent);
            this.RaiseEvent(args);
            return args;
        }

        /// <summary>
        /// Raises DefaultAppOpened event.
        /// </summary>
        protected RoutedEventArgs RaiseDefaultAppOpenedEvent() {
            var args = new RoutedEventArgs(DefaultAppOpenedEvent);
            this.RaiseEvent(args);
            return args;
        }                

        /// <summary>
        /// Raises LookupButtonClick event.
        /// </summary>
        protected RoutedEventArgs RaiseLookupButtonClickEvent() {
            var args = new RoutedEventArgs(LookupButtonClickEvent);
            this.RaiseEvent(args);
            return args;
        }

        /// <summary>
        /// Raises ClearButtonClick event.
        /// </summary>
        protected RoutedEventArgs RaiseClearButtonClickEvent() {
            var args = new RoutedEventArgs(ClearButtonClickEvent);
            this.RaiseEvent(args);
            return args;
        }
        #endregion

        /// <summary>
        /// Subclasses may return null for either button, so a Click handler is attached only to a
        /// button that exists.
        /// </summary>
        public override void OnApplyTemplate() {
            base.OnApplyTemplate();

            if (LookupButton != null)
                LookupButton.Click += LookupButton_Click;

            if (ClearButton != null)
                ClearButton.Click += ClearButton_Click;

            // Adds a shortcut only for the flags that are true when the template is applied, and
            // only once when the template is applied again. Later changes go through the change
            // callbacks below.
            if (OpenDefaultAppOnF2Key && !InputBindings.Contains(KeyF2Binding))
                InputBindings.Add(KeyF2Binding);

            if (OpenLookupOnF4Key && !InputBindings.Contains(KeyF4Binding))
                InputBindings.Add(KeyF4Binding);
        }            
        
        /// <summary>
        /// Subclasses supply the buttons whose clicks drive the lookup and clear paths; returning
        /// null leaves that path unwired.
        /// </summary>
        protected abstract Button LookupButton {
            get;
        }
        protected abstract Button ClearButton {
            get;
        }

        /// <summary>
        /// Gives subclasses access to the base class's PART_TextBox.
        /// </summary>
        protected TextBox TextControl {
            get { return PART_TextBox; }
        }

        /// <summary>
        /// The base handler runs first; any double-click opens the default application only while
        /// OpenDefaultAppOnMouseDoubleClick is true.
        /// </summary>
        protected override void OnMouseDoubleClick(MouseButtonEventArgs e) {
            base.OnMouseDoubleClick(e);

            if (OpenDefaultAppOnMouseDoubleClick)
                OpenDefaultApp();
        }

        /// <summary>
        /// Marks the button's Click as handled, then raises LookupButtonClick; a handler that sets
        /// Handled on it stops OnLookup from running.
        /// </summary>
        protected void LookupButton_Click(object sender, RoutedEventArgs e) {
            e.Handled = true;

            if (RaiseLookupButtonClickEvent().Handled)
                return;

            OnLookup();
        }

        /// <summary>
        /// Same pattern for clearing: a ClearButtonClick handler that sets Handled prevents
        /// OnClear, so the current values stay.
        /// </summary>
        protected void ClearButton_Click(object sender, RoutedEventArgs e) {
            e.Handled = true;

            if (RaiseClearButtonClickEvent().Handled)
                return;

            OnClear();
        }
        
        /// <summary>
        /// The order is Opening, then the subclass action, then Opened; if an Opening handler sets
        /// Handled, neither OnOpenDefaultApp nor DefaultAppOpened runs.
        /// </summary>
        public void OpenDefaultApp() {            

            if (RaiseDefaultAppOpeningEvent().Handled)
                return;

            OnOpenDefaultApp();

            RaiseDefaultAppOpenedEvent();
        }

        /// <summary>
        /// Raises the same LookupButtonClick event as the button, so one handler covers both the
        /// button and the F4 key.
        /// </summary>
        public void OpenLookup() {   
            
            if(RaiseLookupButtonClickEvent().Handled)
                return;

            OnLookup();
        }
        
        /// <summary>
        /// Each hook runs only after its matching routed event went unhandled.
        /// </summary>
        protected abstract void OnOpenDefaultApp();                    
        protected abstract void OnLookup();
        protected abstract void OnClear();
        
        /// <summary>
        /// Indicates if LookupButton should be hidden.
        /// Default false.
        /// </summary>
        [DefaultValue(false)]
        public bool HideLookupButton { get; set; }

        /// <summary>
        /// Gets or sets OpenDefaultAppOnMouseDoubleClick value.
        /// Default: true        
        /// </summary>
        [DefaultValue(true)]
        public bool OpenDefaultAppOnMouseDoubleClick {
            get { return (bool)GetValue(OpenDefaultAppOnMouseDoubleClickProperty); }
            set { SetValue(OpenDefaultAppOnMouseDoubleClickProperty, value); }
        }

        /// <summary>
        /// Gets or sets OpenDefaultAppOnF2Key value.
        /// Default: true        
        /// </summary>
        [DefaultValue(true)]
        public bool OpenDefaultAppOnF2Key {
            get { return (bool)GetValue(OpenDefaultAppOnF2KeyProperty); }
            set { SetValue(OpenDefaultAppOnF2KeyProperty, value); }
        }
        /// <summary>
        /// Runs only on an actual change, never for the initial default. It can run before
        /// OnApplyTemplate, which is why that method checks Contains: a false-to-true change here
        /// followed by template application still leaves a single binding.
        /// </summary>
        private static void OnOpenDefaultAppOnF2KeyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e) {
            var control = sender as LookupBase;
            if ((bool)e.NewValue) {
                control.InputBindings.Add(control.KeyF2Binding);
            } else {
                control.InputBindings.Remove(control.KeyF2Binding);
            }
        }

        /// <summary>
        /// Gets or sets OpenLookupOnF4Key value.
        /// Default: true        
        /// </summary>
        [DefaultValue(true)]
        public bool OpenLookupOnF4Key {
            get { return (bool)GetValue(OpenLookupOnF4KeyProperty); }
            set { SetValue(OpenLookupOnF4KeyProperty, value); }
        }
        /// <summary>
        /// Mirrors the F2 callback for the F4 lookup shortcut.
        /// </summary>
        private static void OnOpenLookupOnF4KeyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e){
            var control = sender as LookupBase;
            if ((bool)e.NewValue) {
                control.InputBindings.Add(control.KeyF4Binding);
            } else {
                control.InputBindings.Remove(control.KeyF4Binding);
            }
        }
                
        /// <summary>
        /// A plain auto-property rather than a dependency property, so it cannot be the target of a
        /// binding or style setter, and changing it raises no notification.
        /// </summary>
        [DefaultValue(false)]
        public bool ShowClearButton { get; set; }        
    }
}
