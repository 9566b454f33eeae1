/*
 * Separator entry that uses the shared SeparatorId and compares by reference, so several
 * separators with that Id stay distinct.
 */
namespace WPFUserControlLibrary.QuickAccessToolbar
{
    public class SeparatorItemVM : ItemViewModelBase
    {
        public const string SeparatorId = "Sep";

        public SeparatorItemVM(string id = SeparatorId)
            : base(id)
        {
        }

        // never filter out a separator
        public override bool Equals(ItemViewModelBase other) => ReferenceEquals(this, other);
    }
}
