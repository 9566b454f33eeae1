/*
 * Keeps a Ribbon's Quick Access Toolbar in step with saved user settings and with a two-list
 * command model of Available and Current items. The constructor loads UserSettings and builds the
 * available commands from the ribbon's application menu and tabs unless a list is passed in. It
 * then seeds the command collection from the saved items, and SetQat rebuilds the toolbar from
 * Current and replaces its customize drop-down menu. Changes made directly on the toolbar are read
 * back by LoadQatState, which refills Current from the toolbar's items. Save writes the
 * collection's selection to the settings, and the owning window's Closing runs both. Settings IDs
 * and ribbon controls are matched through QuickAccessToolBarId.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Ribbon;
using System.Windows.Data;
using System.Windows.Input;
using System.Xml;

using Talnonex.Utilities.Extensions;
using Talnonex.WPF.ComponentModel;
using Talnonex.WPF.Helpers;
using Talnonex.WPF.Interfaces;

using WPFUserControlLibrary.Properties;

namespace WPFUserControlLibrary.QuickAccessToolbar
{
   /// <summary>
   /// Additional features
   /// - Select items from all commands to display in QAT in options
   /// - User control over the display of the QAT
   /// - ShowAbove/BeyondRibbon menu
   /// </summary>
   public class ExtendedQuickAccessToolbar : NotifyPropertyChanged
   {

      #region Properties

      /// <summary>
      /// Main Ribbon
      /// </summary>
      private Ribbon MainRibbon { get; }

      /// <summary>
      /// QuickAccessToolbar
      /// </summary>
      private RibbonQuickAccessToolBar QuickAccessToolBar => MainRibbon.QuickAccessToolBar;

      /// <summary>
      /// UserSettings
      /// </summary>
      public UserSettings UserSettings { get; }

      /// <summary>
      /// Available and current QAT commands
      /// </summary>
      public QATCommandsCollectionVM CommandsCollection { get; }

      /// <summary>
      /// CustomizeDlgVM
      /// </summary>
      private CustomizeDlgVM CustomizeDlgVM { get; }

      /// <summary>
      /// The QuickAccessToolbar ID's easily accessible in the QAT drop down menu.
      /// </summary>
      private List<string> QuickAccessList { get; }

      /// <summary>
      /// Accessible from the drop down
      /// </summary>
      private bool IsEnabledCustomizeShortcuts { get; }

      #endregion

      #region Initialization

      /// <summary>
      /// The steps run in a fixed order: settings are loaded before their items and placement are
      /// read, and QuickAccessList is set before SetQat, because SetQat builds the drop-down menu
      /// from that list.
      /// </summary>
      public ExtendedQuickAccessToolbar(Ribbon mainRibbon,
                                        IAppInfoProvider applicationInfoProvider,
                                        List<ItemViewModelBase> source = null,
                                        List<string> defaultItems = null,
                                        List<string> quickAccessList = null,
                                        XmlDocument defaultShortcutSettings = null,
                                        InputBindingCollection inputBindings = null)
      {
         MainRibbon = mainRibbon;
         // Shortcut customizing is offered in the customize dialog only when default shortcut
         // settings were supplied.
         IsEnabledCustomizeShortcuts = defaultShortcutSettings != null;

         var customizeShortcutVM = new CustomizeShortcutVM(MainRibbon, applicationInfoProvider, null, defaultShortcutSettings, inputBindings);

         // The drop-down header binding in BuildQatDropDownMenu has no source of its own, so it
         // relies on this data context to find ShowAboveBelowTheRibbonStr.
         QuickAccessToolBar.DataContext = this;

         UserSettings = new UserSettings(applicationInfoProvider, defaultItems);

         // Load must run before UserSettings.Items and QuickAccessToolbarOnTop are read below.
         UserSettings.Load();

         var wnd = MainRibbon.FindParent<Window>();
         if (wnd != null)
         {
            // The toolbar state is saved automatically only when a parent Window is found at
            // construction time; a ribbon not yet placed in a window gets no Closing hook.
            wnd.Closing += Wnd_Closing;
         }

         // List of the available ribbon commands
         if (source == null)
         {
            // With no source given, every application-menu and tab control that has a usable
            // QuickAccessToolBarId becomes an available command.
            source = GetListOfRbnMenuCommands(MainRibbon);
         }

         // The false argument is useSepAtTopOfList. The saved item list is handed over as the
         // collection's selection.
         CommandsCollection = new QATCommandsCollectionVM(source, false)
         {
            SelectedItems = UserSettings.Items
         };

         CustomizeDlgVM = new CustomizeDlgVM(this, customizeShortcutVM);

         QuickAccessList    = quickAccessList;
         // Goes through the property, so the ribbon and the menu header string change only when
         // the saved value differs from the ribbon's current one.
         QuickAccessToolbarOnTop = UserSettings.QuickAccessToolbarOnTop;
         SetQat();

         customizeShortcutVM.RefreshMainRibbon(true);

      }

      #endregion

      #region Commands Collection

      /// <summary>
      /// Pass-through to the collection. SetQat walks Current in order to fill the toolbar.
      /// </summary>
      public ObservableCollection<ItemViewModelBase> Available => CommandsCollection.Available;

      public ObservableCollection<ItemViewModelBase> Current => CommandsCollection.Current;

      #endregion

      #region AboveBeyondTheRibbon

      /// <summary>
      /// <see cref="Ribbon.ShowQuickAccessToolBarOnTop"/>
      /// </summary>
      public bool QuickAccessToolbarOnTop
      {
         // No backing field: the Ribbon itself holds the state.
         get => MainRibbon.ShowQuickAccessToolBarOnTop;
         set
         {
            // Assigning the same value does nothing, so no property change is raised.
            if (value != MainRibbon.ShowQuickAccessToolBarOnTop)
            {
               MainRibbon.ShowQuickAccessToolBarOnTop = value;
               UpdateShowAboveBelowTheRibbonStr();
            }
         }
      }

      /// <summary>
      /// Update resource string for menu
      /// </summary>
      public string ShowAboveBelowTheRibbonStr => !QuickAccessToolbarOnTop ? Resources.ShowAboveTheRibbon : Resources.ShowBelowTheRibbon;

      /// <summary>
      /// Update menu resource string
      /// </summary>
      private void UpdateShowAboveBelowTheRibbonStr()
      {
         // Raises a change for the computed header string. The drop-down menu also calls this each
         // time it opens.
         OnPropertyChanged(nameof(ShowAboveBelowTheRibbonStr));
      }

      #endregion

      #region Events

      private void Wnd_Closing(object sender, CancelEventArgs e)
      {
         // LoadQatState runs first so that items the user added or removed directly on the toolbar
         // are in Current before Save writes the settings.
         LoadQatState();
         Save();
      }

      #endregion

      #region QuickAccessToolbar

      /// <summary>
      /// Map the added/removed controls to the current user settings
      /// </summary>
      public void SetQat()
      {
         // Clear current QAT
         if (QuickAccessToolBar != null && QuickAccessToolBar.Items.Count > 0)
         {
            // Clearing first keeps repeated SetQat calls from adding the same items twice.
            QuickAccessToolBar.Items.Clear();
         }

         // Map QAT with user settings
         for (var i = 0; i < Current.Count; i++)
         {
            // Example: Current holding IDs Open, a separator and Save adds Open's ribbon control,
            // a separator view model and Save's ribbon control, in that order.
            var selectedCmd = Current[i].Id;

            // Add commands to QAT
            ShowItemInQat(selectedCmd);
         }

         QuickAccessToolBar?.Items.Refresh();

         // The menu is rebuilt on every SetQat so its check marks follow the new toolbar contents.
         BuildQatDropDownMenu();
      }

      /// <summary>
      /// Load the current QuickAccessToolbar state
      /// </summary>
      public void LoadQatState()
      {
         if (QuickAccessToolBar == null)
         {
            return;
         }

         // Current is rebuilt entirely from the toolbar; toolbar items that AddToQatList cannot
         // map to an available command are dropped.
         Current.Clear();

         for (var i = 0; i < QuickAccessToolBar.Items.Count; i++)
         {
            CommandsCollection.AddToQatList(QuickAccessToolBar.Items[i]);
         }
      }

      /// <summary>
      /// Reload settings - Custom Dialog QAT Settings
      /// </summary>
      public void Reload()
      {
         // Reads the stored settings again, discarding unsaved changes. The toolbar's items change
         // only when SetQat runs later.
         UserSettings.Load();
         CommandsCollection.SelectedItems = UserSettings.Items;
         QuickAccessToolbarOnTop = UserSettings.QuickAccessToolbarOnTop;
      }

      /// <summary>
      /// Save current settings
      /// </summary>
      public void Save()
      {
         UserSettings.QuickAccessToolbarOnTop = QuickAccessToolbarOnTop;
         // The saved item list is emptied and refilled with the collection's current selection, in
         // that order.
         UserSettings.Items.Clear();

         var currentSelectedItems = CommandsCollection.SelectedItems;
         foreach (var selectedItem in currentSelectedItems)
         {
            UserSettings.Items.Add(selectedItem);
         }

         UserSettings.Save();
      }

      /// <summary>
      /// Reset QAT settings
      /// </summary>
      public void Reset()
      {
         // Like Reload, this neither rebuilds the toolbar nor changes the above or below
         // placement.
         UserSettings.Reset();
         CommandsCollection.SelectedItems = UserSettings.Items;
      }

      #endregion

      #region QuickAccessToolbar Events

      private void MoreCommands_Click(object sender, RoutedEventArgs e)
      {
         // The shortcut part of the dialog is enabled only when default shortcut settings were
         // supplied to the constructor.
         ShowQATCustomizeDlg(IsEnabledCustomizeShortcuts);
      }

      private void ShowQATCustomizeDlg(bool isEnabledCustomizeShortcuts)
      {
         // Each call creates a new window, but the same CustomizeDlgVM is reused; this is why
         // CustomizeDlg unhooks RequestClose when it closes.
         var dlg = new CustomizeDlg();
         CustomizeDlgVM.IsEnabledCustomizeShortcuts = isEnabledCustomizeShortcuts;
         dlg.DataContext = CustomizeDlgVM;
         // Falls back to the application's main window when the ribbon has no parent Window.
         dlg.Owner = MainRibbon.FindParent<Window>() ?? Application.Current.MainWindow;
         dlg.ShowInTaskbar = false;
         dlg.ShowDialog();
      }

      private void AboveBelowRibbonClick(object sender, RoutedEventArgs e)
      {
         // Flips the ribbon placement through the property, which also updates the header string.
         // The change is stored only on the next Save.
         QuickAccessToolbarOnTop = !QuickAccessToolbarOnTop;
      }

      private void CustomizeQatItem_Check(object sender, RoutedEventArgs e)
      {
         // Only the menu items created in BuildQatDropDownMenu subscribe here; any other sender is
         // ignored.
         if (!(sender is RibbonMenuItem rbnMenuItem))
         {
            return;
         }

         // Syncs Current with the toolbar first, so changes made directly on the toolbar survive
         // the Save and SetQat below.
         LoadQatState();

         var rbnMenuId = rbnMenuItem.QuickAccessToolBarId.ToString();

         // A checkable menu item has already flipped IsChecked by the time Click is raised, so
         // checked means the user has just turned the entry on.
         if (rbnMenuItem.IsChecked)
         {
            if (rbnMenuItem.Tag is RibbonMenuItem otherRbnMenuItem)
            {
               // Tag holds the ribbon control the menu entry was built for. That control is
               // changed here only when it is a RibbonMenuItem, which includes application menu
               // items.
               otherRbnMenuItem.CanAddToQuickAccessToolBarDirectly = true;
            }

            // The ID check keeps a command from being added to Current twice.
            if (CommandsCollection.GetCurrentItemById(rbnMenuId) == null)
            {
               CommandsCollection.AddCurrentItem(rbnMenuId);
            }
         }
         else
         {
            CommandsCollection.RemoveCurrentItem(rbnMenuId);
         }

         // Saves first, then rebuilds both the toolbar and this menu from Current.
         Save();
         SetQat();
      }

      private void ShowItemInQat(string itemQatId)
      {
         // Separators come from the collection, not the ribbon, so no control lookup is needed.
         if (CommandsCollection.IsSeparator(itemQatId))
         {
            QuickAccessToolBar.Items.Add(CommandsCollection.CreateSeparatorViewModel());
            return;
         }

         var rbnObj = FindQatIdInRibbon(itemQatId);
         // The copying is done by the ribbon's own AddToQuickAccessToolBarCommand. An ID with no
         // matching control, or a control of another type, adds nothing.
         if (rbnObj != null && (rbnObj is RibbonButton || rbnObj is RibbonMenuItem || rbnObj is RibbonComboBox || rbnObj is RibbonToggleButton || rbnObj is RibbonRadioButton))
         {
            var element = (Control)rbnObj;
            // CanExecute is checked first so that controls the ribbon will not add are skipped
            // instead of executed.
            if (RibbonCommands.AddToQuickAccessToolBarCommand.CanExecute(null, element))
            {
               RibbonCommands.AddToQuickAccessToolBarCommand.Execute(null, element);
            }
         }
      }

      internal void BuildQatDropDownMenu()
      {
         // Each call builds a new menu button, which replaces the previous customize menu below.
         var ribbonMenuButton = new RibbonMenuButton();

         // Refreshes Current so the check marks set below match what the toolbar holds right now.
         LoadQatState();

         // Load up Customize Qat commands.
         if (!QuickAccessList.IsNullOrEmpty())
         {
            for (var i = 0; i < QuickAccessList.Count(); i++)
            {
               RibbonMenuItem ribbonMenuItem = null;

               // The order of QuickAccessList sets the order of the entries in the menu.
               var rbnMenuId = QuickAccessList.ElementAt(i);
               var rbnItem = FindQatIdInRibbon(rbnMenuId);

               // Application menu items show their Header; the button types show their Label. When
               // that is null, the Tag's text is used instead.
               if (rbnItem is RibbonApplicationMenuItem rbnAppMenuItem)
               {
                  ribbonMenuItem = new RibbonMenuItem
                                   {
                                      Header = rbnAppMenuItem.Header ?? rbnAppMenuItem.Tag.ToString(),
                                      QuickAccessToolBarId = rbnMenuId,
                                      Tag = rbnAppMenuItem
                                   };
               }
               else if (rbnItem is RibbonButton rbnButton)
               {
                  ribbonMenuItem = new RibbonMenuItem
                                   {
                                      Header = rbnButton.Label ?? rbnButton.Tag.ToString(),
                                      QuickAccessToolBarId = rbnMenuId,
                                      Tag = rbnButton
                                   };
               }
               else if (rbnItem is RibbonToggleButton rbnToggleBtn)
               {
                  ribbonMenuItem = new RibbonMenuItem
                  {
                     Header = rbnToggleBtn.Label ?? rbnToggleBtn.Tag.ToString(),
                     QuickAccessToolBarId = rbnMenuId,
                     Tag = rbnToggleBtn
                  };
               }
               else if (rbnItem is RibbonRadioButton rbnRadioBtn)
               {
                  ribbonMenuItem = new RibbonMenuItem
                  {
                     Header = rbnRadioBtn.Label ?? rbnRadioBtn.Tag.ToString(),
                     QuickAccessToolBarId = rbnMenuId,
                     Tag = rbnRadioBtn
                  };
               }

               // IDs whose control is not found, or whose control is not one of the four types
               // above, get no menu entry.
               if (ribbonMenuItem != null)
               {
                  // An entry starts checked only when the toolbar is not empty and its ID is in
                  // Current.
                  if ((QuickAccessToolBar.Items.Count > 0) && CommandsCollection.GetCurrentItemById(rbnMenuId) != null)
                  {
                     ribbonMenuItem.IsChecked = true;
                  }

                  ribbonMenuItem.IsCheckable = true;
                  // CustomizeQatItem_Check later reads this entry's Tag and QuickAccessToolBarId
                  // to add or remove the command.
                  ribbonMenuItem.Click += CustomizeQatItem_Check;
                  ribbonMenuButton.Items.Add(ribbonMenuItem);
               }
            }
         }

         // Add a separator between our settings and the last two options
         if (ribbonMenuButton.Items.Count > 0)
         {
            // With no quick access entries, the menu starts directly with the two fixed items and
            // has no separator.
            var separator = new RibbonSeparator();
            ribbonMenuButton.Items.Add(separator);
         }

         // Show more commands dialog
         var customCmds = new RibbonMenuItem()
         {
            Header = Resources.MoreCommand
         };
         customCmds.Click += MoreCommands_Click;

         // Above/Below ribbon menu
         var rbnMenuItemShowAbvOrBlwRbn = new RibbonMenuItem();
         // The binding names only a path, so it resolves against the data context the constructor
         // set to this object.
         rbnMenuItemShowAbvOrBlwRbn.SetBinding(HeaderedItemsControl.HeaderProperty, new Binding(nameof(ShowAboveBelowTheRibbonStr)));
         rbnMenuItemShowAbvOrBlwRbn.Click += AboveBelowRibbonClick;

         ribbonMenuButton.Items.Add(customCmds);
         ribbonMenuButton.Items.Add(rbnMenuItemShowAbvOrBlwRbn);

         ribbonMenuButton.DropDownOpened += (sender, args) =>
                                            {
                                               // Raises the header change on each open so the text
                                               // matches the current placement.
                                               UpdateShowAboveBelowTheRibbonStr();
                                            };

         // Assign the RibbonMenuButton to the QAT
         QuickAccessToolBar.CustomizeMenuButton = ribbonMenuButton;
      }

      /// <summary>
      /// Find the corresponding control in the Ribbon based on Id
      /// </summary>
      /// <param name="id">QuickAccessToolBarId of the control</param>
      /// <returns>the control, or null if none matches</returns>
      private object FindQatIdInRibbon(string id)
      {
         // Walks every Control descendant of the parent and returns the first of the four
         // supported types whose ID text equals id. When nothing matches it returns null.
         object GetQatIdCommand(DependencyObject parent)
         {
            foreach (var item in parent.GetAllChildren<Control>())
            {
               if (item is RibbonButton rbnButton && rbnButton.QuickAccessToolBarId?.ToString() == id)
               {
                  return rbnButton;
               }

               if (item is RibbonApplicationMenuItem rbnAppMenuItem && rbnAppMenuItem.QuickAccessToolBarId?.ToString() == id)
               {
                  return rbnAppMenuItem;
               }

               if (item is RibbonToggleButton rbnToggleButton && rbnToggleButton.QuickAccessToolBarId?.ToString() == id)
               {
                  return rbnToggleButton;
               }

               if (item is RibbonRadioButton rbnRadioButton && rbnRadioButton.QuickAccessToolBarId?.ToString() == id)
               {
                  return rbnRadioButton;
               }
            }

            return null;
         }

         // The application menu is searched before the tabs, so an ID present in both resolves to
         // the application menu control.
         if (MainRibbon.ApplicationMenu != null)
         {
            var obj = GetQatIdCommand(MainRibbon.ApplicationMenu);
            if (obj != null)
            {
               return obj;
            }
         }

         // Tabs are searched in their order in the ribbon, and the first tab with a match wins.
         foreach (var rbnTab in MainRibbon.Items.OfType<RibbonTab>())
         {
            var obj = GetQatIdCommand(rbnTab);
            if (obj != null)
            {
               return obj;
            }
         }

         return null;
      }

      /// <summary>
      /// List of Ribbon commands that can be added to the QAT
      /// </summary>
      /// <param name="mainRibbon"></param>
      /// <returns>list of command view models</returns>
      public static List<ItemViewModelBase> GetListOfRbnMenuCommands(Ribbon mainRibbon)
      {
         // Commands from the application menu are added first and keep their order; commands from
         // the tabs follow, skipping any the list already contains.
         var commands = new List<ItemViewModelBase>();

         if (mainRibbon.ApplicationMenu != null)
         {
            var rbnMenu = FindCommands(mainRibbon.ApplicationMenu);
            foreach (var keyValuePair in rbnMenu)
            {
               commands.Add(keyValuePair.Value);
            }
         }

         foreach (var rbnTab in mainRibbon.Items.OfType<RibbonTab>())
         {
            var rbnMenu = FindCommands(rbnTab);
            foreach (var keyValuePair in rbnMenu)
            {
               if (!commands.Contains(keyValuePair.Value))
               {
                  commands.Add(keyValuePair.Value);
               }
            }
         }

         return commands;
      }

      /// <summary>
      /// Returns one control and CommandItemVM pair for each descendant of the four supported types
      /// whose QuickAccessToolBarId is set and is not itself an ICommand. The item's ID is the text
      /// of that QuickAccessToolBarId.
      /// </summary>
      public static List<KeyValuePair<Control, CommandItemVM>> FindCommands(DependencyObject parent)
      {
         var list = new List<KeyValuePair<Control, CommandItemVM>>();

         // get all child controls
         var ctrlBtns = parent.GetAllChildren<Control>();

         foreach (var ctrlBtn in ctrlBtns)
         {

            if (ctrlBtn is RibbonButton rbnButton)
            {
               // Controls whose QuickAccessToolBarId is null or an ICommand are left out, and
               // AddToQatList skips ICommand IDs the same way.
               if (rbnButton.QuickAccessToolBarId != null &&
                   !(rbnButton.QuickAccessToolBarId is ICommand))
               {
                  var itemVM = new CommandItemVM(rbnButton.QuickAccessToolBarId.ToString(), rbnButton.Command)
                               {
                                  Label       = rbnButton.Label,
                                  Tooltip     = rbnButton.ToolTip?.ToString(),
                                  ImageSource = rbnButton.SmallImageSource
                               };
                  list.Add(new KeyValuePair<Control, CommandItemVM>(ctrlBtn, itemVM));
               }
            }

            if (ctrlBtn is RibbonToggleButton rbnToggleBtn)
            {
               if (rbnToggleBtn.QuickAccessToolBarId != null &&
                   !(rbnToggleBtn.QuickAccessToolBarId is ICommand))
               {
                  var itemVM = new CommandItemVM(rbnToggleBtn.QuickAccessToolBarId.ToString(), rbnToggleBtn.Command)
                               {
                                  Label       = rbnToggleBtn.Label,
                                  Tooltip     = rbnToggleBtn.ToolTip?.ToString(),
                                  ImageSource = rbnToggleBtn.SmallImageSource
                               };
                  list.Add(new KeyValuePair<Control, CommandItemVM>(ctrlBtn, itemVM));
               }
            }
            else if (ctrlBtn is RibbonApplicationMenuItem rbnAppMenuItem)
            {
               if (rbnAppMenuItem.QuickAccessToolBarId != null &&
                   !(rbnAppMenuItem.QuickAccessToolBarId is ICommand))
               {
                  var itemVM = new CommandItemVM(rbnAppMenuItem.QuickAccessToolBarId.ToString(), rbnAppMenuItem.Command)
                               {
                                  Label       = StringExtension.RemoveUnderscoreShortcutChar(rbnAppMenuItem.Header.ToString()),
                                  Tooltip     = rbnAppMenuItem.ToolTip?.ToString(),
                                  ImageSource = rbnAppMenuItem.QuickAccessToolBarImageSource ?? rbnAppMenuItem.ImageSource
                               };
                  list.Add(new KeyValuePair<Control, CommandItemVM>(ctrlBtn, itemVM));
               }
            }
            else if (ctrlBtn is RibbonRadioButton rbnRadioButton)
            {
               if (rbnRadioButton.QuickAccessToolBarId != null &&
                   !(rbnRadioButton.QuickAccessToolBarId is ICommand))
               {
                  var itemVM = new CommandItemVM(rbnRadioButton.QuickAccessToolBarId.ToString(), rbnRadioButton.Command)
                               {
                                  Label = rbnRadioButton.Label,
                                  Tooltip = rbnRadioButton.ToolTip?.ToString(),
                                  ImageSource = rbnRadioButton.SmallImageSource
                               };
                  list.Add(new KeyValuePair<Control, CommandItemVM>(ctrlBtn, itemVM));
               }
            }
         }

         return list;
      }

      /// <summary>
      /// Points each toolbar copy's Command at the Command of the ribbon control that currently has
      /// the same ID. When no such control is found, the copy's Command becomes null.
      /// </summary>
      public void UpdateCommands()
      {
         if (QuickAccessToolBar != null)
         {
            for (var i = 0; i < QuickAccessToolBar.Items.Count; i++)
            {
               var obj = QuickAccessToolBar.Items[i];

               if (obj is RibbonButton qatButton)
               {
                  var ribbonButton = FindQatIdInRibbon(qatButton.QuickAccessToolBarId.ToString()) as RibbonButton;
                  qatButton.Command = ribbonButton?.Command;
               }
               else if (obj is RibbonToggleButton qatToggleButton)
               {
                  var rbnToggleButton = FindQatIdInRibbon(qatToggleButton.QuickAccessToolBarId.ToString()) as RibbonToggleButton;
                  qatToggleButton.Command = rbnToggleButton?.Command;
               }
               else if (obj is RibbonApplicationMenuItem qatAppMenuItem)
               {
                  // The found control is cast to RibbonMenuItem, which also matches
                  // RibbonApplicationMenuItem.
                  var ribbonAppMenuItem = FindQatIdInRibbon(qatAppMenuItem.QuickAccessToolBarId.ToString()) as RibbonMenuItem;
                  qatAppMenuItem.Command = ribbonAppMenuItem?.Command;
               }
               else if (obj is RibbonRadioButton qatRadioButton)
               {
                  var rbnRadioButton = FindQatIdInRibbon(qatRadioButton.QuickAccessToolBarId.ToString()) as RibbonRadioButton;
                  qatRadioButton.Command = rbnRadioButton?.Command;
               }
            }
         }

      }

      #endregion

   }
}
