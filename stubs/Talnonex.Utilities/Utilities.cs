// Stand-in for Talnonex.Utilities, Talnonex.Utilities.Helpers and
// Talnonex.Utilities.DataStructuresAndCollections (outside libraries, not available): the members
// this program calls, written from its callers.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Text.RegularExpressions;
using System.Threading;

namespace Talnonex.Utilities
{
    public static class Wildcard
    {
        /// <summary>
        /// '*' stands for any text and '?' for one character, over the whole input; a null or
        /// empty pattern matches all.
        /// </summary>
        public static bool IsMatch(string input, string pattern, RegexOptions options, bool ignoreLeadingAndTrailingWhiteSpace)
        {
            if (string.IsNullOrEmpty(pattern))
                return true;
            if (ignoreLeadingAndTrailingWhiteSpace)
            {
                input = input?.Trim();
                pattern = pattern.Trim();
            }
            var regex = "^" + Regex.Escape(pattern).Replace(@"\*", ".*").Replace(@"\?", ".") + "$";
            return Regex.IsMatch(input ?? string.Empty, regex, options | RegexOptions.Singleline);
        }
    }
}

namespace Talnonex.Utilities.Helpers
{
    /// <summary>
    /// Runs the action once, the given time after the last Invoke. With useCallerContext the
    /// action runs through the synchronization context of the thread that made this object (the
    /// UI thread for a window), where there is one.
    /// </summary>
    public class DeferredMethodCall
    {
        private readonly Timer timer;
        private readonly int milliseconds;

        public DeferredMethodCall(int milliseconds, Action action, bool useCallerContext)
        {
            this.milliseconds = milliseconds;
            var context = useCallerContext ? SynchronizationContext.Current : null;
            timer = new Timer(state =>
            {
                if (context != null)
                    context.Post(_ => action(), null);
                else
                    action();
            });
        }

        /// <summary>
        /// (Re)starts the delay.
        /// </summary>
        public void Invoke() => timer.Change(milliseconds, Timeout.Infinite);
    }
}

namespace Talnonex.Utilities.DataStructuresAndCollections
{
    /// <summary>
    /// ObservableCollection whose AddRange raises a single Reset.
    /// </summary>
    public class SuppressObservableCollection<T> : ObservableCollection<T>
    {
        public void AddRange(IEnumerable<T> items)
        {
            CheckReentrancy();
            foreach (var item in items)
                Items.Add(item);
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(Count)));
            OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }
    }
}
