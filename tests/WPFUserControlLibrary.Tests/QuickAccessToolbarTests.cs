/*
 * Checks QATCommandsCollectionVM and UserSettings. QATCommandsCollectionVM holds the Available
 * items and the Current toolbar list. The tests cover inserting and adding into Current, moving
 * blocks of items, removing them, and mapping ids through SelectedItems. UserSettings writes the
 * toolbar ids and the on-top flag under the application data directory, and the test reads them
 * back and resets them.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Talnonex.Utilities.Interfaces;
using Talnonex.WPF.Interfaces;
using WPFUserControlLibrary.QuickAccessToolbar;
using Xunit;

namespace WPFUserControlLibrary.Tests
{
    public class QuickAccessToolbarTests
    {
        /// <summary>
        /// Builds a collection with one CommandItemVM per id, labelled with that id. CurrentIds
        /// reduces Current to its ids so it can be asserted in one line.
        /// </summary>
        private static QATCommandsCollectionVM Commands(params string[] ids)
            => new QATCommandsCollectionVM(ids.Select(id => (ItemViewModelBase)new CommandItemVM(id, null) { Label = id }).ToList());

        private static string[] CurrentIds(QATCommandsCollectionVM commands) => commands.Current.Select(item => item.Id).ToArray();

        [Fact]
        public void InsertingTheSeparatorTwiceAddsTwoDistinctOnes()
        {
            var commands = Commands("open", "save");
            // The separator comes after the commands, so Available[0] is "open" and Available[1]
            // is "save".
            var separator = commands.Available.Last();
            Assert.IsType<SeparatorItemVM>(separator);

            // As CustomizeDlgVM.Add does with no current selection (index -1), then above "save".
            commands.Insert(-1, new[] { commands.Available[0], separator });
            // Index -1 appends. After the first call Current is open, Sep; after this one it is
            // open, Sep, save.
            commands.Insert(-1, new[] { commands.Available[1] });
            // Inserting at 1 puts the new separator ahead of the first one, giving open, Sep, Sep,
            // save.
            commands.Insert(1, new[] { separator });

            Assert.Equal(new[] { "open", "Sep", "Sep", "save" }, CurrentIds(commands));
            // Each inserted separator is a new object, not the item from Available.
            Assert.NotSame(commands.Current[1], commands.Current[2]);
            Assert.NotSame(separator, commands.Current[1]);
            // IndexOf returns the first equal item. Getting 2 rather than 1 shows the two
            // separators do not compare equal.
            Assert.Equal(2, commands.Current.IndexOf(commands.Current[2]));
        }

        [Fact]
        public void MovingASelectedBlockKeepsItsShapeAndStopsAtTheEnds()
        {
            var commands = Commands("a", "b", "c", "d", "e");
            // Setting every id fills Current in this order.
            commands.SelectedItems = new[] { "a", "b", "c", "d", "e" };
            var block = new[] { commands.Current[2], commands.Current[3] };

            // The block c, d at indexes 2 and 3 moves up one place as a whole, passing b.
            commands.MoveUp(block);
            Assert.Equal(new[] { "a", "c", "d", "b", "e" }, CurrentIds(commands));
            // This second move reaches the top, giving c, d, a, b, e. The third leaves the list as
            // it is.
            commands.MoveUp(block);
            commands.MoveUp(block);
            Assert.Equal(new[] { "c", "d", "a", "b", "e" }, CurrentIds(commands));

            // Going down from c, d, a, b, e: a, c, d, b, e, then a, b, c, d, e, then a, b, e, c,
            // d. The fourth move finds the block already at the bottom.
            commands.MoveDown(block);
            commands.MoveDown(block);
            commands.MoveDown(block);
            commands.MoveDown(block);
            Assert.Equal(new[] { "a", "b", "e", "c", "d" }, CurrentIds(commands));

            // A selection that already touches the top does not move at all.
            commands.MoveUp(new[] { commands.Current[0], commands.Current[3] });
            Assert.Equal(new[] { "a", "b", "e", "c", "d" }, CurrentIds(commands));
        }

        /// <summary>
        /// xUnit applies Timeout only to async tests. The calls run through Task.Run so that a call
        /// that never returns fails after five seconds.
        /// </summary>
        [Fact(Timeout = 5000)]
        public async Task AddingAndRemovingAPlainListOfItemsEnds()
        {
            var commands = Commands("open", "save");
            var picked = new[] { commands.Available[1], commands.Available[0] };

            // Items are appended in the order given, so "save" comes before "open".
            await Task.Run(() => commands.Add(picked));
            Assert.Equal(new[] { "save", "open" }, CurrentIds(commands));
            // Available[1] is "save", which leaves only "open".
            await Task.Run(() => commands.Remove(new[] { commands.Available[1] }));
            Assert.Equal(new[] { "open" }, CurrentIds(commands));
        }

        [Fact]
        public void SelectedItemsMapIdsBackToTheAvailableItems()
        {
            var commands = Commands("open", "save");

            // "unknown" has no Available item and is skipped. Current takes the same instances
            // from Available, in the order given.
            commands.SelectedItems = new[] { "save", "unknown", "open" };

            Assert.Same(commands.Available[1], commands.Current[0]);
            Assert.Same(commands.Available[0], commands.Current[1]);
            // Reading SelectedItems gives back the ids of Current.
            Assert.Equal(new[] { "save", "open" }, commands.SelectedItems);
        }

        /// <summary>
        /// Acts as both the provider and the info it returns. Every instance gets its own new
        /// directory under the temp path, ending in a separator.
        /// </summary>
        private class TestAppInfo : IAppInfoProvider, IAppInfo
        {
            public IAppInfo Info => this;
            public string Name => "Test";
            public string ApplicationDataDirectory { get; } = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
        }

        [Fact]
        public void UserSettingsLoadBackWhatWasSavedAndResetToTheDefaults()
        {
            var app = new TestAppInfo();
            var defaults = new[] { "open", "save" }.ToList();
            try
            {
                // The first run writes the defaults and holds them at once.
                var settings = new UserSettings(app, defaults);
                Assert.Equal(defaults, settings.Items);
                Assert.True(settings.QuickAccessToolbarOnTop);
                // As ExtendedQuickAccessToolbar does: construct, then Load.
                settings.Load();
                Assert.Equal(defaults, settings.Items);
                Assert.True(settings.QuickAccessToolbarOnTop);

                // Items is changed in place. Nothing is written until Save.
                settings.Items.Clear();
                settings.Items.Add("print");
                settings.Items.Add("Sep");
                settings.QuickAccessToolbarOnTop = false;
                settings.Save();

                // A new instance over the same directory must read the saved file in Load rather
                // than keep the defaults.
                var reloaded = new UserSettings(app, defaults);
                reloaded.Load();
                Assert.Equal(new[] { "print", "Sep" }, reloaded.Items);
                Assert.False(reloaded.QuickAccessToolbarOnTop);

                // Reset restores both the default ids and the on-top flag.
                reloaded.Reset();
                Assert.Equal(defaults, reloaded.Items);
                Assert.True(reloaded.QuickAccessToolbarOnTop);
            }
            finally
            {
                // Deletes the directory recursively, including the written settings, even when an
                // assert fails.
                Directory.Delete(app.ApplicationDataDirectory, true);
            }
        }
    }
}
