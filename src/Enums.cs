/*
 * Defines enums shared across the library's controls for selection modes, file-name trimming, move
 * placement and progress-dialog buttons.
 */
using System;

namespace WPFUserControlLibrary
{
    public enum ItemsSelectionMode
    {
        Single,
        Multiple,
        Extended
    }

    public enum LookupSelectionMode
    {
        Single,
        Multiple,
        MultipleWithFirstDisplayed
    }

    public enum FileLookupTrimming
    {
        None,
        FileName
    }

    public enum MoveLocation { Before, After }

    /// <summary>
    /// Flags, so values combine. For example, Stop | Cancel is 6, and None (0) shows no buttons.
    /// </summary>
    [Flags]
    public enum ProgressDialogButton
    {
        None = 0,
        Start_Pause = 1,
        Stop = 2,
        Cancel = 4
    }
}
