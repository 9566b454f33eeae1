/*
 * Backs the keyboard-shortcut customization panel: it lists the ribbon's command items, shows the
 * shortcuts stored for the selected one, and lets the user assign, remove or reset shortcuts.
 * Stored shortcuts live in CustomizeShortcutManager.CustomizeShortcutItems as a map from command
 * id to display strings. Commands mirrors that store as ShortCut collections keyed by each
 * command's position among the CommandItemVM rows of Available, and InitRefreshCommands rebuilds
 * it after every change to the store. Selecting a row sets SelectedCommandId and
 * SelectedShortcuts, and a typed gesture is checked against the store. Assign, Remove and ResetAll
 * save through the manager and then rewrite the ribbon controls' titles so each ends with its
 * command's first shortcut in parentheses.
 */
using Talnonex.Utilities;
using Talnonex.Utilities.Interfaces;
using Talnonex.WPF.Commands;
using Talnonex.WPF.ComponentModel;
using Talnonex.WPF.Interfaces;
using Talnonex.WPF.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls.Ribbon;
using System.Windows.Input;
using System.Xml;
using WPFUserControlLibrary.CustomizeShortcut;

namespace WPFUserControlLibrary.QuickAccessToolbar
{
    public class CustomizeShortcutVM : NotifyPropertyChanged
    {
        /// <summary>
        /// Row chosen in Available; it starts at 0, which matches the first command picked in the
        /// constructor.
        /// </summary>
        private int availableSelectedIndex;
        /// <summary>
        /// -1 means no shortcut row is chosen, which disables Remove through RemoveEnabled.
        /// </summary>
        private int shortcutSelectedIndex;
        private string newShortcut;
        private AnyKeyGesture newShortcutAnyKeyGesture;
        private ICommand assignCmd;
        private ICommand removeCmd;
        private ICommand resetAllCmd;
        /// <summary>
        /// Titles take the form "Label (Shortcut)", and both ShortcutChangedTitle and
        /// RemoveShortcutFromTitle split or match on this separator and the closing parenthesis.
        /// </summary>
        private const string leftParenthesisWithSpace = " (";
        private const char rightParenthesis = ')';

        public CustomizeShortcutManager CustomizeShortcutManager { get; }

        private Ribbon MainRibbon { get; }

        /// <summary>
        /// Keys run 0, 1, 2… over the CommandItemVM rows only. Every value holds at least one
        /// ShortCut, and that is a placeholder with a null gesture when nothing is stored for the
        /// command.
        /// </summary>
        public IDictionary<int, ObservableCollection<ShortCut>> Commands { get; set; }

        /// <summary>
        /// Source, default settings and input bindings are optional; without a source, the list is
        /// built from the ribbon's menu commands.
        /// </summary>
        public CustomizeShortcutVM(Ribbon mainRibbon, IAppInfoProvider applicationInfoProvider, List<ItemViewModelBase> source = null, XmlDocument defaultShortcutSettings = null, InputBindingCollection inputBindings = null)
        {
            MainRibbon = mainRibbon;
            CustomizeShortcutManager = new CustomizeShortcutManager(applicationInfoProvider, defaultShortcutSettings, inputBindings);

            if (source == null)
            {
                var items = ExtendedQuickAccessToolbar.GetListOfRbnMenuCommands(MainRibbon);
                source = new List<ItemViewModelBase>();
                // Only command items with a non-null Command are kept, so entries without an
                // action never get a shortcut row.
                foreach (var item in items)
                {
                    CommandItemVM commandItem = item as CommandItemVM;
                    if (commandItem != null && commandItem.Command != null)
                    {
                        source.Add(item);
                    }
                }
            }

            // The separator goes last, so the Commands keys, counted over the commands alone, still
            // match the Available indexes.
            CommandsCollection = new QATCommandsCollectionVM(source, useSepAtTopOfList: false);
            // The manager needs the available commands before its settings are initialised and
            // loaded, and InitRefreshCommands below reads the loaded CustomizeShortcutItems, so
            // this order must hold.
            CustomizeShortcutManager.AvailableCommands = CommandsCollection.Available;
            CustomizeShortcutManager.InitSettingsCustomizeShortcut(defaultShortcutSettings);
            CustomizeShortcutManager.CustomizeShortcutLoad();

            InitRefreshCommands();

            // Commands.Count == 0 should not normally happen but it can occur if the InputBindingCollection parameter is not provided or if MainRibbon already contains Keyboard InputBindings
            // Such cases are shortcut keys on menu items that already have shortcut keys defined on inputbindings collection
            SelectedCommandId = Commands.Count > 0 ? Commands.FirstOrDefault().Value.FirstOrDefault().Id : null;
            SelectedShortcuts = Commands.Count > 0 ? new ObservableCollection<ShortCut>(Commands.FirstOrDefault().Value) : null;

            // The field starts at 0, so this assignment goes through the setter and raises
            // RemoveEnabled, leaving Remove disabled until a shortcut row is picked.
            ShortcutSelectedIndex = -1;
        }

        /// <summary>
        /// AvailableSelectedIndex property holds the selected index
        /// => by Translation of the selected index by QATCommandsCollectionVM.Available observablecollection
        /// </summary>
        public int AvailableSelectedIndex
        {
            get
            {
                return availableSelectedIndex;
            }
            set
            {
                // Acts only on a real change. The setter never raises AvailableSelectedIndex
                // itself, so code that sets it must raise that notice separately, as ResetAll
                // does.
                if (availableSelectedIndex != value)
                {
                    availableSelectedIndex = value;
                    // Changing the command drops any shortcut row selection, which disables
                    // Remove.
                    ShortcutSelectedIndex = -1;
                    ObservableCollection<ShortCut> shortcuts = null;

                    // An index with no key in Commands, such as a separator row after all
                    // commands, takes the else branch. With three commands, index 3 gives an empty
                    // id and null shortcuts, so Save then does nothing.
                    if (availableSelectedIndex < Commands.Count && Commands.TryGetValue(availableSelectedIndex, out shortcuts) && shortcuts != null && shortcuts.Count > 0) 
                    {
                        // SelectedShortcuts refers to the collection stored in Commands itself
                        // rather than a copy, so edits to it show in Commands too.
                        SelectedCommandId = Commands[availableSelectedIndex].FirstOrDefault().Id;
                        SelectedShortcuts = Commands[availableSelectedIndex];
                    }
                    else
                    {
                        SelectedCommandId = string.Empty;
                        SelectedShortcuts = null;
                    }

                    OnPropertyChanged("SelectedShortcuts");
                }
            }
        }

        /// <summary>
        /// ShortcutSelectedIndex property is used to hold the index of selected Shortcut on CustomizeShortcutVM.SelectedShortcuts.
        /// It's used for CustomizeShortcutVM.RemoveCmd
        /// </summary>
        public int ShortcutSelectedIndex
        {
            get
            {
                return shortcutSelectedIndex;
            }
            set
            {
                if (shortcutSelectedIndex != value)
                {
                    shortcutSelectedIndex = value;
                    OnPropertyChanged("RemoveEnabled");
                }
            }
        }

        public QATCommandsCollectionVM CommandsCollection { get; }

        /// <summary>
        /// Available contains the Available Commands => IOC => inner CommandsCollection.Available
        /// </summary>
        public ObservableCollection<ItemViewModelBase> Available
        {
            get
            {
                if (CommandsCollection == null) return null;
                else return CommandsCollection.Available;
            }
        }

        /// <summary>
        /// SelectedCommandId is set when AvailableSelectedIndex property is changed
        /// It's used to hold the Id of selected command on CustomizeShortcutVM.Available collection of available commands
        /// </summary>
        public string SelectedCommandId { get; set; }
                
        /// <summary>
        /// SelectedShortcuts is set when AvailableSelectedIndex property is changed
        /// It's used to hold a reference to shortcuts of selected command on CustomizeShortcutVM.Available collection of available commands
        /// </summary>
        public ObservableCollection<ShortCut> SelectedShortcuts { get; set; }

        /// <summary>
        /// Scans Available for the first CommandItemVM with this id and returns its label, or an
        /// empty string when none matches, such as a stored id that has no row.
        /// </summary>
        private string GetCommandLabel(string id)
        {
            string label = string.Empty;

            foreach (ItemViewModelBase item in CommandsCollection.Available)
            {
                if (item.Id == id)
                {
                    CommandItemVM commandItem = item as CommandItemVM;
                    if (commandItem != null)
                    {
                        label = commandItem.Label;
                        break;
                    }
                }
            }

            return label;
        }

        /// <summary>
        /// Rebuilds Commands from the manager's stored strings, so it must run after any change to
        /// CustomizeShortcutItems. The dictionary object is kept and cleared rather than replaced.
        /// </summary>
        private void InitRefreshCommands()
        {
            if (Commands == null)
            {
                Commands = new Dictionary<int, ObservableCollection<ShortCut>>();
            }
            Commands.Clear();
            int i = 0;

            // CommandsCollection can be null if available commands are not loaded
            if (CommandsCollection != null)
            {
                foreach (ItemViewModelBase item in CommandsCollection.Available)
                {
                    CommandItemVM commandItem = item as CommandItemVM;
                    if (commandItem != null)
                    {
                        var lst = new ObservableCollection<ShortCut>();
                        IList<string> shortcuts = null;
                        AnyKeyGesture anyKeyGesture = null;

                        if (CustomizeShortcutManager.CustomizeShortcutItems.TryGetValue(commandItem.Id, out shortcuts))
                        {
                            foreach(var savedShortcut in shortcuts)
                            {
                                // Each stored string is parsed and formatted again with
                                // GetAnyKeyGestureToString(…, true). The gesture is then rebuilt
                                // with that text as its display string, so the list shows this
                                // formatted form and not the raw stored text.
                                anyKeyGesture = AnyKeyGesture.GetAnyKeyGestureFromString(savedShortcut);
                                var str = AnyKeyGesture.GetAnyKeyGestureToString(anyKeyGesture, true);
                                anyKeyGesture = new AnyKeyGesture(anyKeyGesture.Key, anyKeyGesture.Modifiers, str);

                                lst.Add(new ShortCut(commandItem.Id, anyKeyGesture));
                            }
                        }
                        else lst.Add(new ShortCut(commandItem.Id, anyKeyGesture));

                        // i counts only CommandItemVM rows, so non-command items in Available
                        // leave no gap in the keys.
                        Commands.Add(i, lst);
                        i++;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the id of a command whose stored strings include the gesture's DisplayString
        /// (exact string comparison), or an empty string if none does. The break leaves only the
        /// inner loop, so the scan goes on over later commands and the last match in dictionary
        /// order wins.
        /// </summary>
        private string GetIdIfShortcutIsSaved(AnyKeyGesture newShortcutAnyKeyGesture)
        {
            string commandId = string.Empty;

            foreach (var customizeShortcutItem in CustomizeShortcutManager.CustomizeShortcutItems)
            {
                var shortcutsValue = customizeShortcutItem.Value;
                foreach (var item in shortcutsValue)
                {
                    if (newShortcutAnyKeyGesture.DisplayString == item)
                    {
                        commandId = customizeShortcutItem.Key;
                        break;
                    }
                }
            }

            return commandId;
        }

        /// <summary>
        /// NewShortcutAnyKeyGesture property is used to hold and format a new KeyGesture string to display on the shortcut box of CustomizeShortcutUserControl
        /// => The string can;t be directly bound to the Text property of the box because it would cause binding errors
        /// => NewShortcutStr property
        /// NewShortcutAnyKeyGesture property is also used to hold a new keyboard shortcut ("Key" + "Modifiers" from any source) of "AnyKeyGesture" type, to be saved to CustomizeShortcutManager.CustomizeShortcutItems dictionary
        /// => NewShortcutAnyKeyGesture property
        /// </summary>
        public string NewShortcutStr
        {
            get
            {
                return newShortcut;
            }
            set
            {                
                newShortcut = value;
                OnPropertyChanged("NewShortcutStr");
            }
        }
        /// <summary>
        /// Setting a gesture also works out the message under the shortcut box and whether Assign
        /// and the "assigned to" line are enabled.
        /// </summary>
        public AnyKeyGesture NewShortcutAnyKeyGesture
        {
            get
            {
                return newShortcutAnyKeyGesture;
            }
            set
            {
                if (newShortcutAnyKeyGesture != value)
                {
                    newShortcutAnyKeyGesture = value;

                    if (newShortcutAnyKeyGesture != null)
                    {
                        // Key.None means no main key was captured, and that is shown as not valid.
                        if (newShortcutAnyKeyGesture.Key != Key.None)
                        {
                            // Check if the KeyGesture already exists                        
                            string commandId = this.GetIdIfShortcutIsSaved(newShortcutAnyKeyGesture);
                            // A gesture already stored for any command, including the selected
                            // one, shows that command's label and blocks assigning it again.
                            if (commandId != string.Empty)
                            {
                                this.CustomizeShortcutMessage = GetCommandLabel(commandId);
                                this.AssignEnabled = false;
                            }
                            else
                            {
                                this.CustomizeShortcutMessage = "[" + Properties.Resources.Unassigned + "]";
                                this.AssignEnabled = true;
                            }
                            this.AssignedToVisibility = true;
                        }
                        else
                        {
                            this.CustomizeShortcutMessage = Properties.Resources.ShortcutNotValid;
                            this.AssignedToVisibility = false;
                            this.AssignEnabled = false;
                        }
                    }
                    else
                    {
                        this.CustomizeShortcutMessage = Properties.Resources.ShortcutNotValid;
                        this.AssignedToVisibility = false;
                        this.AssignEnabled = false;
                    }
                }
                else if(value == null)
                {
                    this.CustomizeShortcutMessage = Properties.Resources.ShortcutNotValid;
                    this.AssignEnabled = false;
                }

                // Raised on every set, even an unchanged one, because these three are plain
                // auto-properties that raise no notice of their own.
                OnPropertyChanged("CustomizeShortcutMessage");
                OnPropertyChanged("AssignedToVisibility");
                OnPropertyChanged("AssignEnabled");
            }
        }

        public string CustomizeShortcutMessage { get; set; }
        public bool AssignedToVisibility { get; set; }
        public bool AssignEnabled { get; set; }

        /// <summary>
        /// Empties the shortcut box and its message and disables Assign; NewShortcutAnyKeyGesture
        /// itself is left as it is.
        /// </summary>
        private void RefreshNewShortcutParts()
        {
            NewShortcutStr = string.Empty;
            OnPropertyChanged("NewShortcutStr");
            CustomizeShortcutMessage = string.Empty;
            AssignedToVisibility = false;
            AssignEnabled = false;
            OnPropertyChanged("CustomizeShortcutMessage");
            OnPropertyChanged("AssignedToVisibility");
            OnPropertyChanged("AssignEnabled");
        }

        #region ICommands

        /// <summary>
        /// Assign ICommand
        /// </summary>
        public ICommand AssignCmd
        {
            get
            {
                // The RelayCommand is created on first read and cached, so every binding gets the
                // same instance; RemoveCmd and ResetAllCmd work the same way.
                return this.assignCmd ?? (this.assignCmd = new RelayCommand(o =>
                {
                    this.Assign();
                }));
            }
        }

        /// <summary>
        /// Runs whether or not AssignEnabled is set; the only check here is that a gesture exists.
        /// </summary>
        private void Assign()
        {
            // if user-entered keyboard characters do not correspond to a valid KeyGesture, return
            if(this.NewShortcutAnyKeyGesture != null)
            {
                this.Save(); // save NewShortcutAnyKeyGesture

                this.RefreshNewShortcutParts(); // Refresh parts of the Customize UserControl
                OnPropertyChanged("SelectedShortcuts");
            }
        }

        /// <summary>
        /// Derived from ShortcutSelectedIndex, whose setter raises this property's change notice.
        /// </summary>
        public bool RemoveEnabled
        {
            get
            {
                return ShortcutSelectedIndex != -1;
            }
        }

        /// <summary>
        /// Remove ICommand
        /// </summary>
        public ICommand RemoveCmd
        {
            get
            {
                return this.removeCmd ?? (this.removeCmd = new RelayCommand(o =>
                {
                    this.Remove();
                }));
            }
        }

        private void Remove()
        {
            // Needs a selected command that has stored shortcuts and a chosen shortcut row;
            // otherwise nothing happens.
            if (!string.IsNullOrEmpty(SelectedCommandId) && CustomizeShortcutManager.CustomizeShortcutItems.ContainsKey(SelectedCommandId) && ShortcutSelectedIndex != -1)
            {
                // if shortcut removed is the first one, clear it from main ribbon buttons's tooltip
                bool buttonShortcutClearingRequired = ShortcutSelectedIndex == 0;
                // The ribbon shows only the first stored shortcut, so only removing index 0
                // requires stripping the title. The strip runs before the store changes because it
                // looks up the current first string.
                if (buttonShortcutClearingRequired)
                {
                    this.ClearShortcutFromMainRibbon(SelectedCommandId, CustomizeShortcutManager.CustomizeShortcutItems[SelectedCommandId]);
                }

                // Remove shortcut from dictionary of shortcuts
                if (SelectedShortcuts.Count == 1)
                {
                    // With one shortcut left, the whole entry leaves the store, so the command
                    // counts as having none, and InitRefreshCommands gives it its placeholder
                    // again.
                    CustomizeShortcutManager.CustomizeShortcutItems.Remove(SelectedCommandId);
                    SelectedShortcuts.Clear();
                }
                else
                {
                    // if Remove was pressed for a specific shortcut, shortcutSelectedIndex was specifed by the user
                    string item = SelectedShortcuts[ShortcutSelectedIndex].KeyGesture.DisplayString;
                    CustomizeShortcutManager.CustomizeShortcutItems[SelectedCommandId].Remove(item);
                    SelectedShortcuts.Remove(SelectedShortcuts[ShortcutSelectedIndex]);
                }

                // SAVE CHANGES (remove)
                CustomizeShortcutManager.SaveCustomizeShortcut(); // save changes

                OnPropertyChanged("SelectedShortcuts"); // refresh selected shortcuts on UI

                if (buttonShortcutClearingRequired)
                {
                    this.RefreshMainRibbon(); // Refresh MainRibbon tooltips after removal to avoid duplicates
                }

                InitRefreshCommands(); // Dictionary Commands must be reset so that removed shortcuts are detected in NewShortcutAnyKeyGesture property

                this.RefreshNewShortcutParts(); // Refresh parts of the Customize UserControl
            }
        }

        /// <summary>
        /// ResetAll ICommand
        /// Removes all shortcuts from MainRibbon tooltips
        /// Resets all shortcuts defined to default values
        /// Refreshes the MainRibbon tooltips
        /// </summary>
        public ICommand ResetAllCmd
        {
            get
            {
                return this.resetAllCmd ?? (this.resetAllCmd = new RelayCommand(o =>
                {
                    this.ResetAll();
                }));
            }
        }

        /// <summary>
        /// Titles are stripped while the store still holds the old shortcuts, since the strip needs
        /// the old strings; only after that is the store reset and Commands rebuilt.
        /// </summary>
        private void ResetAll()
        {
            // reset all shortcuts => clear and reset to default
            ClearShortcutsFromMainRibbon();
            CustomizeShortcutManager.CustomizeShortcutReset();
            InitRefreshCommands(); // Dictionary Commands must be reset so that removed shortcuts are detected in NewShortcutAnyKeyGesture property

            // re-init selected collection: the first command, whatever row was selected
            SelectedCommandId = Commands.Count > 0 ? Commands.FirstOrDefault().Value.FirstOrDefault().Id : null;
            SelectedShortcuts = Commands.Count > 0 ? new ObservableCollection<ShortCut>(Commands.FirstOrDefault().Value) : null;

            // The setter acts only on a change, so the selection is set directly above for the
            // case where row 0 was already selected. If another row was selected, the setter then
            // points SelectedShortcuts at the Commands[0] collection itself.
            AvailableSelectedIndex = 0;
            // Raised here because neither index setter announces its own change.
            OnPropertyChanged("AvailableSelectedIndex");
            ShortcutSelectedIndex = -1;
            OnPropertyChanged("ShortcutSelectedIndex");
            OnPropertyChanged("SelectedShortcuts");

            // This sets the not-valid message, and RefreshNewShortcutParts then clears it, so the
            // box ends up empty.
            NewShortcutAnyKeyGesture = null;

            // Refresh parts of the Customize UserControl            
            this.RefreshNewShortcutParts();

            // Refresh MainRibbon tooltips
            this.RefreshMainRibbon();
        }

        #endregion

        /// <summary>
        /// Handles three cases. If a shortcut row is selected, the user is asked whether to replace
        /// all the command's shortcuts with the new one, and No cancels the whole save. A lone
        /// placeholder with a null gesture is replaced silently, and otherwise the new gesture is
        /// appended. The list is then stored as display strings in Commands, in the manager's store
        /// and on disk, and the ribbon titles are rewritten.
        /// </summary>
        private void Save()
        {
            if (this.SelectedShortcuts != null)
            {
                bool saveChangesToList = true;

                if (ShortcutSelectedIndex != -1)
                {
                    string message = Properties.Resources.ReplaceExistingShortcuts + " " + this.NewShortcutAnyKeyGesture.DisplayString + "?";
                    string caption = this.CustomizeShortcutManager.ApplicationInfoProvider.Info.Name;
                    var dialogData = new MessageBoxData(message, caption, MessageBoxServiceButton.YesNo, MessageBoxImage.Question, MessageBoxServiceResult.No, null);
                    // The answer is read from dialogData.Result after Show returns, so any result
                    // other than Yes is treated as No.
                    DialogWindow.Show(dialogData);

                    // clear shortcut list if yes is selected , else return
                    if (dialogData.Result == MessageBoxServiceResult.Yes)
                    {
                        this.SelectedShortcuts.Clear();
                        this.SelectedShortcuts.Add(new ShortCut(SelectedCommandId, this.NewShortcutAnyKeyGesture));
                    }
                    else
                    {
                        saveChangesToList = false;
                    }
                }
                else if(SelectedShortcuts.Count == 1 && SelectedShortcuts.FirstOrDefault().KeyGesture == null)
                {
                    // Replace null KeyGesture without prompting the User
                    this.SelectedShortcuts.Clear();
                    this.SelectedShortcuts.Add(new ShortCut(SelectedCommandId, this.NewShortcutAnyKeyGesture));
                }
                else
                {
                    // assign a new shortcut
                    this.SelectedShortcuts.Add(new ShortCut(SelectedCommandId, this.NewShortcutAnyKeyGesture));
                }

                if (saveChangesToList)
                {
                    // get a list of shortcut strings that can be used to save changes to settings
                    var shortcutStrs = new List<string>();
                    foreach (ShortCut shortcut in SelectedShortcuts)
                    {
                        shortcutStrs.Add(shortcut.KeyGesture.DisplayString);
                    }

                    // save changes to list
                    if (this.Commands.ContainsKey(AvailableSelectedIndex))
                    {
                        this.Commands[AvailableSelectedIndex] = this.SelectedShortcuts;
                    }

                    // The stored list is replaced as a whole by the current list, so the store
                    // ends in the same order as SelectedShortcuts.
                    if (CustomizeShortcutManager.CustomizeShortcutItems.ContainsKey(SelectedCommandId))
                    {
                        CustomizeShortcutManager.CustomizeShortcutItems[SelectedCommandId] = shortcutStrs;
                    }
                    else
                    {
                        CustomizeShortcutManager.CustomizeShortcutItems.Add(SelectedCommandId, shortcutStrs);
                    }

                    // SAVE CHANGES
                    CustomizeShortcutManager.SaveCustomizeShortcut(); // save changes

                    //Refresh MainRibbon tooltips
                    this.RefreshMainRibbon();
                }
            }
        }

        /// <summary>
        /// Appends the shortcut in the " (…)" form, so "Open" and "Ctrl+O" give "Open (Ctrl+O)".
        /// </summary>
        private string GetTitleWithShortcutBase(string originalTitle, string shortcutTitle)
        {
            return originalTitle + leftParenthesisWithSpace + shortcutTitle + ")";
        }

        /// <summary>
        /// Sets tooltip title with keyboard shortcut or restores tooltip title without keyboard shortcut.
        /// </summary>
        /// <param name="originalTitle">Original title.</param>
        /// <param name="shortcutTitle">Shortcut title.</param>
        /// <param name="onStart">Setting withoutShortcut title (when false) or default title (when true).</param>
        /// <returns></returns>
        public string ShortcutChangedTitle(string originalTitle, string shortcutTitle, bool onStart)
        {
            string title = originalTitle;
            // With onStart, the shortcut is appended unconditionally, for titles that carry no
            // shortcut yet.
            if (onStart)
            {
                title = GetTitleWithShortcutBase(originalTitle, shortcutTitle);
            }
            else
            {
                // Splits at every " (" and checks only the last piece. For example, "Open
                // (Ctrl+O)" with the new shortcut "Ctrl+Shift+O" splits into "Open" and "Ctrl+O)",
                // and the last piece splits at ')' into "Ctrl+O" and "". If "Ctrl+O" parses as a
                // gesture, the result is "Open (Ctrl+Shift+O)".
                string[] splitArr = originalTitle.Split(new string[] { leftParenthesisWithSpace }, StringSplitOptions.None);
                int len = splitArr.Count();
                if (len > 1)
                {
                    string[] splitArr2 = splitArr[splitArr.Count() - 1].Split(new char[] { rightParenthesis });
                    // If the last piece has no ')', as in "Save (as", nothing assigns title, so
                    // the original is returned unchanged.
                    if (splitArr2.Count() > 1)
                    {
                        string keyStr = splitArr2[0];
                        AnyKeyGesture gesture = null;
                        // A parse failure is swallowed and treated like a null gesture, so the
                        // shortcut is appended to the whole title instead of replacing the
                        // bracketed text.
                        try
                        {
                            gesture = AnyKeyGesture.GetAnyKeyGestureFromString(keyStr);
                        }
                        catch (Exception)
                        {

                        }

                        if (gesture != null)
                        {
                            title = string.Empty;
                            // Joins every piece except the last with " (" between them. Any text
                            // after the ')' of the last piece is dropped, so "Open (Ctrl+O) now"
                            // also becomes "Open (Ctrl+Shift+O)".
                            for (int i = 0; i < len - 1; i++)
                            {
                                if (i == 0)
                                {
                                    title = title + splitArr[i];
                                }
                                else
                                {
                                    title = title + leftParenthesisWithSpace + splitArr[i];
                                }
                            }
                            title = title + leftParenthesisWithSpace + shortcutTitle + rightParenthesis;
                        }
                        else
                        {
                            title = GetTitleWithShortcutBase(originalTitle, shortcutTitle);
                        }
                    }
                }
                else
                {
                    // A title with no " (" simply gets the shortcut appended.
                    title = GetTitleWithShortcutBase(originalTitle, shortcutTitle);
                }                
            }

            return title;
        }

        /// <summary>
        /// Strips each stored command's first shortcut from its ribbon control, using the store as
        /// it is at the time of the call.
        /// </summary>
        private void ClearShortcutsFromMainRibbon()
        {
            foreach (var kvPair in CustomizeShortcutManager.CustomizeShortcutItems)
            {
                ClearShortcutFromMainRibbon(kvPair.Key, kvPair.Value);
            }
        }

        /// <summary>
        /// Finds the control registered under the command id. Controls of other types and ids with
        /// no named control are left alone, and only the first shortcut is stripped because only
        /// that one is shown.
        /// </summary>
        private void ClearShortcutFromMainRibbon(string id, IList<string> shortcutList)
        {
            // ToolTip
            string shortcutDisplayString = shortcutList.FirstOrDefault();

            object obj = this.MainRibbon.FindName(id);
            if (obj is RibbonApplicationMenuItem)
            {
                var item = (RibbonApplicationMenuItem)obj;
                // Menu items show the shortcut in both Header and tooltip title; the other three
                // control types show it only in the tooltip title.
                item.Header = RemoveShortcutFromTitle(item.Header.ToString(), shortcutDisplayString);
                item.ToolTipTitle = RemoveShortcutFromTitle(item.ToolTipTitle, shortcutDisplayString);                
            }
            else if (obj is RibbonButton)
            {
                var item = (RibbonButton)obj;
                item.ToolTipTitle = RemoveShortcutFromTitle(item.ToolTipTitle, shortcutDisplayString);
            }
            else if (obj is RibbonRadioButton)
            {
                var item = (RibbonRadioButton)obj;
                item.ToolTipTitle = RemoveShortcutFromTitle(item.ToolTipTitle, shortcutDisplayString);
            }
            else if (obj is RibbonToggleButton)
            {
                var item = (RibbonToggleButton)obj;
                item.ToolTipTitle = RemoveShortcutFromTitle(item.ToolTipTitle, shortcutDisplayString);
            }
        }

        /// <summary>
        /// Removes every occurrence of " (shortcut)" from the title, so "Open (Ctrl+O)" with
        /// "Ctrl+O" gives "Open".
        /// </summary>
        private string RemoveShortcutFromTitle(string title, string shortcutTitle)
        {
            return title.Replace(leftParenthesisWithSpace + shortcutTitle + rightParenthesis, "");
        }

        /// <summary>
        /// Refresh MainRibbon items ToolTips
        /// </summary>
        public void RefreshMainRibbon(bool onStart = false)
        {
            string shortcutDisplayString = string.Empty;

            foreach (var kvPair in CustomizeShortcutManager.CustomizeShortcutItems)
            {
                shortcutDisplayString = kvPair.Value.FirstOrDefault();

                object obj = this.MainRibbon.FindName(kvPair.Key);
                if (obj is RibbonApplicationMenuItem)
                {
                    var item = (RibbonApplicationMenuItem)obj;
                    item.Header = ShortcutChangedTitle(item.Header.ToString(), shortcutDisplayString, onStart);
                    item.ToolTipTitle = ShortcutChangedTitle(item.ToolTipTitle, shortcutDisplayString, onStart);                    
                }
                else if (obj is RibbonButton)
                {
                    var item = (RibbonButton)obj;
                    item.ToolTipTitle = ShortcutChangedTitle(item.ToolTipTitle, shortcutDisplayString, onStart);
                }
                else if (obj is RibbonRadioButton)
                {
                    var item = (RibbonRadioButton)obj;
                    item.ToolTipTitle = ShortcutChangedTitle(item.ToolTipTitle, shortcutDisplayString, onStart);
                }
                else if (obj is RibbonToggleButton)
                {
                    var item = (RibbonToggleButton)obj;
                    item.ToolTipTitle = ShortcutChangedTitle(item.ToolTipTitle, shortcutDisplayString, onStart);
                }
            }
        }        
    }
}
