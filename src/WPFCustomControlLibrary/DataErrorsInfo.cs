/*
 * Keeps validation errors in lists keyed by property name. AddError appends to a property's list
 * and ClearErrors drops the whole list, each raising ErrorsChanged for that property. HasErrors
 * stays true while any list remains.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;

namespace WPFCustomControlLibrary
{
    /// <summary>
    /// Errors kept per property name; each change raises ErrorsChanged.
    /// </summary>
    public class DataErrorsInfo : INotifyDataErrorInfo
    {
        private readonly Dictionary<string, List<object>> errors = new Dictionary<string, List<object>>();

        public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;

        public bool HasErrors => errors.Count > 0;

        /// <summary>
        /// A null or unknown property name gives null rather than all errors.
        /// </summary>
        public IEnumerable GetErrors(string propertyName)
            => propertyName != null && errors.TryGetValue(propertyName, out var list) ? list : null;

        public void AddError(string propertyName, object error)
        {
            // The first error for a property creates its list; the same error added twice is kept
            // twice.
            if (!errors.TryGetValue(propertyName, out var list))
                errors[propertyName] = list = new List<object>();
            list.Add(error);
            ErrorsChanged?.Invoke(this, new DataErrorsChangedEventArgs(propertyName));
        }

        public void ClearErrors(string propertyName)
        {
            // ErrorsChanged fires only when a list was actually removed.
            if (errors.Remove(propertyName))
                ErrorsChanged?.Invoke(this, new DataErrorsChangedEventArgs(propertyName));
        }
    }
}
