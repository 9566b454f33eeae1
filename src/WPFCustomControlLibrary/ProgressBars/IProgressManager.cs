/*
 * Exposes read-only progress range, value, indeterminate state and captions to bind in a progress
 * display.
 */
namespace WPFCustomControlLibrary.ProgressBars
{
    public interface IProgressManager
    {
        double Minimum { get; }
        double Maximum { get; }
        double Value { get; }

        bool IsIndeterminate { get; }

        string Text { get; }
        string AdditionalText { get; }
    }
}
