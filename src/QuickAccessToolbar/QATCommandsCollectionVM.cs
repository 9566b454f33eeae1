/*
 * Command collection for the Quick Access Toolbar. Beyond its base class, it can rebuild the
 * current list from the controls the toolbar holds. ExtendedQuickAccessToolbar.LoadQatState clears
 * Current and passes each toolbar item here in order.
 */
using System.Collections.Generic;
using System.Windows.Controls.Ribbon;
using System.Windows.Input;

namespace WPFUserControlLibrary.QuickAccessToolbar
{
   /// <summary>
   /// List of current commands
   /// </summary>
   public class QATCommandsCollectionVM : CustomCollectionWithSeparatorViewModel
   {
      /// <summary>
      /// By default no separator is placed at the top of the list.
      /// </summary>
      public QATCommandsCollectionVM(IEnumerable<ItemViewModelBase> source, bool useSepAtTopOfList = false)
         : base(source, useSepAtTopOfList)
      {
      }

      /// <summary>
      /// Maps a control taken from the toolbar back to its available item by QuickAccessToolBarId.
      /// Null input, unsupported control types and IDs with no available item are ignored.
      /// </summary>
      public void AddToQatList(object obj)
      {
         if (obj is null)
         {
            return;
         }

         object objId = null;
         // Separator view models go straight into the current list as they are, without an
         // available-item lookup.
         if (obj is SeparatorItemVM separator)
         {
            _current.Add(separator);
            return;
         }

         // Reads QuickAccessToolBarId from whichever of the five supported types the control is;
         // RibbonMenuItem also covers application menu items.
         if (obj is RibbonButton || obj is RibbonMenuItem || obj is RibbonMenuButton || obj is RibbonToggleButton || obj is RibbonRadioButton)
         {
            if (obj is RibbonButton button)
            {
               objId = button.QuickAccessToolBarId;
            }

            if (obj is RibbonMenuItem menuItem)
            {
               objId = menuItem.QuickAccessToolBarId;
            }

            if (obj is RibbonMenuButton menuButton)
            {
               objId = menuButton.QuickAccessToolBarId;
            }

            if (obj is RibbonToggleButton toggleButton)
            {
               objId = toggleButton.QuickAccessToolBarId;
            }

            if (obj is RibbonRadioButton rbnRadioButton)
            {
               objId = rbnRadioButton.QuickAccessToolBarId;
            }

            // Controls whose ID is a command are skipped. This matches FindCommands, which never
            // creates available items for them.
            if (objId is ICommand)
            {
               return;
            }

            // Looks the item up by the ID's text. Example: a toolbar button with ID Save adds the
            // available item whose ID is Save; no duplicate check is made here.
            var availableItem = GetAvailableItemById(objId.ToString());
            if (availableItem != null)
            {
               _current.Add(availableItem);
            }

         }
      }
   }
}
