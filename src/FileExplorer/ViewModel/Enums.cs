/*
 * Defines the file explorer's display modes and selection mode. DisplayModeVM carries localized
 * descriptions through EnumCommonConverter for the UI.
 */
using System.ComponentModel;
using Talnonex.WPF.Converters;
using Talnonex.WPF.CustomAttributes;
using WPFUserControlLibrary.Properties;

namespace WPFUserControlLibrary.FileExplorer.ViewModel
{
    [TypeConverter(typeof(EnumCommonConverter))]
    public enum DisplayModeVM : uint
    {
        [LocalizedDescription("List", typeof(Resources))]
        List = 0,
        [LocalizedDescription("Tiles", typeof(Resources))]
        Tiles = 1,
        [LocalizedDescription("Details", typeof(Resources))]
        Details = 2
    }

    /// <summary>
    /// It uses the same numbers as DisplayModeVM, so a numeric cast maps each value to its
    /// counterpart.
    /// </summary>
    public enum DisplayMode : uint
    {
        List = 0,
        Tiles = 1,
        Details = 2
    }

    public enum ExplorerSelectionMode
    {
        Single,
        Multiple,
        Extended
    }
}
