/*
 * Lists the label styles and progress modes for a step progress display.
 */
namespace WPFUserControlLibrary.ProgressBars
{
    public enum StepProgressLabel : byte
    {
        None,
        Step,
        Percentage
    }

    public enum StepProgressType
    {
        Determinate,
        Indeterminate,
        DeterminateThenIndeterminate
    }
}
