/*
 * Backs the quick access toolbar customize dialog: Available and Current are the toolbar's
 * CommandsCollection lists, and the selection properties are fed from the view and handed to that
 * collection by the commands. Edits go straight into that shared collection, not into a copy.
 * OnInitialize copies the toolbar position, inverted, into QatBelowTheRibbon and calls
 * LoadQatState. OK writes the position back, calls SetQat and Save, and raises RequestClose;
 * Cancel calls Reload instead and raises RequestClose.
 */
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Talnonex.WPF.Commands;
using Talnonex.WPF.ComponentModel;
using Talnonex.WPF.Services;
using JetBrains.Annotations;
using WPFUserControlLibrary.Properties;

namespace WPFUserControlLibrary.QuickAccessToolbar
{
    public class CustomizeDlgVM : NotifyPropertyChanged
    {
        private int _availableSelectedIndex;
        private int _currentSelectedIndex;

        [NotNull] private ExtendedQuickAccessToolbar ExtendedQuickAccessToolbar { get; }

        [NotNull]
        private QATCommandsCollectionVM CommandsCollection => ExtendedQuickAccessToolbar.CommandsCollection;

        public CustomizeDlgVM(ExtendedQuickAccessToolbar extendedQuickAccessToolbar, [NotNull] CustomizeShortcutVM customizeShortcutVM) 
        {
            ExtendedQuickAccessToolbar = extendedQuickAccessToolbar;
            CustomizeShortcutVM = customizeShortcutVM;
        }

        [NotNull] public CustomizeShortcutVM CustomizeShortcutVM { get; }

        public ObservableCollection<ItemViewModelBase> Available => CommandsCollection.Available;
        public ObservableCollection<ItemViewModelBase> Current => CommandsCollection.Current;

        /// <summary>
        /// Add reads Count on this, so it must be set before AddCmd runs.
        /// </summary>
        public IList AvailableSelectedItems { get; set; }

        public IList CurrentSelectedItems { get; set; }

        public int AvailableSelectedIndex
        {
            get => _availableSelectedIndex;
            set => SetField(ref _availableSelectedIndex, value, nameof(AvailableSelectedIndex));
        }

        public int CurrentSelectedIndex
        {
            get => _currentSelectedIndex;
            set => SetField(ref _currentSelectedIndex, value, nameof(CurrentSelectedIndex));
        }

        private bool qatBelowTheRibbon;

        [UsedImplicitly]
        public bool QatBelowTheRibbon
        {
            get => qatBelowTheRibbon;
            set => SetField(ref qatBelowTheRibbon, value, nameof(QatBelowTheRibbon));
        }

        public bool IsEnabledCustomizeShortcuts { get; set; }


        #region ICommands

        private ICommand addCmd;

        [NotNull]
        public ICommand AddCmd => addCmd ?? (addCmd = new RelayCommand(o => Add()));

        private ICommand removeCmd;

        [NotNull]
        public ICommand RemoveCmd => removeCmd ?? (removeCmd = new RelayCommand(o => Remove()));


        private ICommand moveUpCmd;

        [NotNull]
        public ICommand MoveUpCmd => moveUpCmd
                                     ?? (moveUpCmd = new RelayCommand(o => CommandsCollection.MoveUp(CurrentSelectedItems)));

        private ICommand moveDownCmd;
        [NotNull]
        public ICommand MoveDownCmd => moveDownCmd
                                       ?? (moveDownCmd =
                                           new RelayCommand(o => CommandsCollection.MoveDown(CurrentSelectedItems)));

        private ICommand resetCmd;

        [NotNull]
        public ICommand ResetCmd => resetCmd ?? (resetCmd = new RelayCommand(o => Reset()));

        private ICommand okCmd;
        [NotNull]
        public ICommand OkCmd => okCmd ?? (okCmd = new RelayCommand(o => OkClick()));

        private ICommand cancelCmd;

        [NotNull]
        public ICommand CancelCmd => cancelCmd ?? (cancelCmd = new RelayCommand(o => CancelClick()));

        #endregion ICommands

        public event Action RequestClose;

        [UsedImplicitly]
        public void OnInitialize()
        {
            // The dialog shows "below" while the toolbar stores "on top", hence the negation;
            // OkClick reverses it.
            QatBelowTheRibbon = !ExtendedQuickAccessToolbar.QuickAccessToolbarOnTop;
            ExtendedQuickAccessToolbar.LoadQatState();
        }

        private void Add()
        {
            if (AvailableSelectedItems.Count > 0)
            {
                int availableInd = AvailableSelectedIndex;
                var selectedItems = new ArrayList();
                // The selection is copied so that dropping already-present items below does not
                // touch the view's selected list.
                selectedItems.AddRange(AvailableSelectedItems);

                // Only command items are checked, so separators always pass; the query is lazy and
                // rereads selectedItems each time it runs.
                var alreadyInQat = selectedItems.OfType<CommandItemVM>()
                    .Where(item => CommandsCollection.GetCurrentItemById(item.Id) != null);
                if (alreadyInQat.Any())
                {
                    DialogWindow.Show(
                        new MessageBoxData(
                            string.Format(Resources.AlreadyInQuickAccessToolbar,
                                string.Join(", ", alreadyInQat.Select(item => $"'{item.Label}'"))),
                            Resources.QuickAccessToolbar, color: MessageBoxImage.Warning));
                    // ToList snapshots the matches first, because removing from selectedItems
                    // while the lazy query enumerates it would throw.
                    alreadyInQat.ToList().ForEach(item => selectedItems.Remove(item));
                }
                // A CurrentSelectedIndex of -1 appends; otherwise the items go in at that
                // position, ahead of the selected current entry.
                CommandsCollection.Insert(CurrentSelectedIndex, selectedItems);

                // This advances the available selection by one so repeated clicks add consecutive
                // entries; the last entry stays selected.
                if (availableInd < CommandsCollection.Available.Count - 1)
                {
                    // E.g. with 5 available entries, index 2 becomes 3, while index 4 stays 4.
                    availableInd++;
                }

                AvailableSelectedIndex = availableInd;
            }
        }

        private void Remove()
        {
            int currentInd = CurrentSelectedIndex;
            CommandsCollection.Remove(CurrentSelectedItems);

            // Clamps the selection to the shortened list, e.g. index 4 with 3 entries left becomes
            // 2; an empty list gives -1.
            if (currentInd >= CommandsCollection.Current.Count)
            {
                currentInd = CommandsCollection.Current.Count - 1;
            }

            CurrentSelectedIndex = currentInd;
        }

        private void Reset()
        {
            ExtendedQuickAccessToolbar.Reset();
            // Selects the first available entry after the reset, or -1 when there is none.
            AvailableSelectedIndex = Available.Count > 0 ? 0 : -1;
        }

        public void OkClick()
        {
            // The position is written before SetQat and Save run, and RequestClose is raised only
            // after both return.
            ExtendedQuickAccessToolbar.QuickAccessToolbarOnTop = !QatBelowTheRibbon;
            ExtendedQuickAccessToolbar.SetQat();
            ExtendedQuickAccessToolbar.Save();
            RequestClose?.Invoke();
        }

        public void CancelClick()
        {
            // Reload takes the place of Save, then the dialog closes the same way as for OK.
            ExtendedQuickAccessToolbar.Reload();
            RequestClose?.Invoke();
        }
    }
}
