/*
 * Base for toolbar entries: the Id is the identity used by Equals, and OrderIdx holds the sort
 * position that the collection view model renumbers.
 */
using JetBrains.Annotations;
using System;

namespace WPFUserControlLibrary.QuickAccessToolbar
{
    public abstract class ItemViewModelBase : IEquatable<ItemViewModelBase>
    {
        public string Id { get; }

        [UsedImplicitly]
        public int OrderIdx { get; set; }

        protected ItemViewModelBase(string id)
        {
            Id = id;
            OrderIdx = 0;
        }

        /// <summary>
        /// Collection Remove and IndexOf use this, so two command items with one Id count as the
        /// same entry; null never matches.
        /// </summary>
        public virtual bool Equals(ItemViewModelBase other) => other != null && Id == other.Id;
    }
}
