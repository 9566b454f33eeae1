/*
 * Pairs an item Id with its key gesture, which can be replaced later; KeyGestureStr formats the
 * gesture without translating modifiers and gives an empty string when there is none.
 */
using JetBrains.Annotations;
using WPFUserControlLibrary.CustomizeShortcut;

namespace WPFUserControlLibrary.QuickAccessToolbar
{
    public class ShortCut
    {
        public ShortCut(string id, AnyKeyGesture keyGesture)
        {
            Id = id;
            KeyGesture = keyGesture;
        }

        [UsedImplicitly] public string Id { get; }
        [UsedImplicitly] public AnyKeyGesture KeyGesture { get; set; }
        [UsedImplicitly] public string KeyGestureStr => KeyGesture == null ? string.Empty : AnyKeyGesture.GetAnyKeyGestureToString(KeyGesture, translateModifiers: false);
    }
}
