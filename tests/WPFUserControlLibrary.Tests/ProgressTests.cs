/*
 * Checks StepProgressManager with three steps. The tests cover how NextStep, GoToStep and Cancel
 * move Value, when the bar switches between determinate and indeterminate, and what Text and
 * AdditionalText show with the Percentage and Step labels. The constructor installs MonoResources,
 * as the database tests do.
 */
using System.Collections.Generic;
using WPFUserControlLibrary.ProgressBars;
using Xunit;

namespace WPFUserControlLibrary.Tests
{
    public class ProgressTests
    {
        public ProgressTests() => MonoResources.Install();

        [Fact]
        public void DeterminatePercentageCountsUpAndStopsAtTheEnd()
        {
            var manager = new StepProgressManager(3, StepProgressType.Determinate, StepProgressLabel.Percentage);
            var texts = new List<string> { manager.Text };
            for (int i = 0; i < 4; i++)
            {
                manager.NextStep();
                texts.Add(manager.Text);
            }

            // 1 of 3 shows as 33% and 2 of 3 as 67%. The fourth NextStep goes past Maximum, but
            // Text stays at 100% and Value stays at 3.
            Assert.Equal(new[] { "0%", "33%", "67%", "100%", "100%" }, texts);
            Assert.Equal(3, manager.Value);
            Assert.Equal(3, manager.Maximum);
            Assert.False(manager.IsIndeterminate);
        }

        [Fact]
        public void DeterminateThenIndeterminateTurnsIndeterminateOneStepPastTheLast()
        {
            var manager = new StepProgressManager(3, StepProgressType.DeterminateThenIndeterminate, StepProgressLabel.Step);
            // Reaching the last step with GoToStep still leaves the bar determinate.
            manager.GoToStep(3);
            Assert.False(manager.IsIndeterminate);

            // Only one step past the last makes the bar indeterminate. Text keeps "3/3", and the
            // string passed here becomes AdditionalText.
            manager.NextStep("working");

            Assert.True(manager.IsIndeterminate);
            Assert.Equal("3/3", manager.Text);
            Assert.Equal("working", manager.AdditionalText);
        }

        [Fact]
        public void CancelTurnsIndeterminateWithTheCancelingText()
        {
            // The text passed here is still AdditionalText after a NextStep with no text and after
            // Cancel.
            var manager = new StepProgressManager(3, StepProgressType.Determinate, StepProgressLabel.Step, "step one");
            manager.NextStep();

            manager.Cancel();

            Assert.True(manager.IsIndeterminate);
            Assert.Equal("Canceling...", manager.Text);
            Assert.Equal("step one", manager.AdditionalText);
        }
    }
}
