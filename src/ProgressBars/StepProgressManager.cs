/*
 * Tracks progress as a step counter and exposes it as Minimum, Maximum, Value, IsIndeterminate,
 * Text and AdditionalText, each with change notification. Init sets the step count, type and label
 * and then calls Reset. NextStep, PreviousStep, GoToStep and Cancel move the counter or flag it;
 * each takes updateLock and ends in Update, which derives the displayed values from currentStep,
 * isCanceled, type and label.
 */
using System;
using Talnonex.WPF.ComponentModel;
using WPFCustomControlLibrary.ProgressBars;
using WPFUserControlLibrary.Properties;

namespace WPFUserControlLibrary.ProgressBars
{
    public class StepProgressManager : NotifyPropertyChanged, IProgressManager
    {
        /// <summary>
        /// Runs from 0 to StepCount, or to StepCount + 1 in DeterminateThenIndeterminate, where the
        /// extra step shows as indeterminate.
        /// </summary>
        private uint currentStep;
        private double maximum = 1;
        private double minimum;
        private double currentValue;
        private bool isIndeterminate;
        private string text;
        private string additionalText;
        private bool isCanceled;
        /// <summary>
        /// lock is reentrant for the owning thread, which lets Init call Reset while holding it;
        /// notifications fire on the caller's thread inside the lock.
        /// </summary>
        private readonly object updateLock = new object();

        public StepProgressManager(uint stepCount = 1, StepProgressType stepProgressType = StepProgressType.Indeterminate,
            StepProgressLabel stepProgressText = StepProgressLabel.None, string additionalText = null)
        {
            this.Init(stepCount, stepProgressType, stepProgressText, additionalText);
        }

        public uint StepCount { get; private set; }

        public StepProgressType StepProgressType { get; private set; }

        public StepProgressLabel StepProgressText { get; private set; }

        public double Minimum
        {
            get => minimum;
            protected set => SetField(ref minimum, value);
        }

        public double Maximum
        {
            get => maximum;
            protected set => SetField(ref maximum, value);
        }

        public double Value
        {
            get => currentValue;
            protected set => SetField(ref currentValue, value);
        }

        public bool IsIndeterminate
        {
            get => isIndeterminate;
            protected set => SetField(ref isIndeterminate, value);
        }

        public string Text
        {
            get => text;
            protected set => SetField(ref text, value);
        }

        public string AdditionalText
        {
            get => additionalText;
            protected set => SetField(ref additionalText, value);
        }


        /// <summary>
        /// Maximum equals stepCount and Minimum is 0, so Value counts whole steps. Reset passes
        /// null, which Update treats as keeping the AdditionalText just set.
        /// </summary>
        public void Init(uint stepCount = 1, StepProgressType stepProgressType = StepProgressType.Indeterminate, StepProgressLabel stepProgressText = StepProgressLabel.None, string additionalText = null)
        {
            lock (this.updateLock)
            {
                this.StepCount = stepCount;
                this.StepProgressType = stepProgressType;
                this.StepProgressText = stepProgressText;
                this.Minimum = 0;
                this.Maximum = stepCount;
                this.AdditionalText = additionalText;
                this.Reset();
            }
        }

        public void Reset(string additionalText = null)
        {
            lock (this.updateLock)
            {
                this.isCanceled = false;
                this.currentStep = 0;
                this.Update(additionalText);
            }
        }

        /// <summary>
        /// With StepCount 3 the counter goes 1, 2, 3. In DeterminateThenIndeterminate a fourth call
        /// reaches 4 and the bar turns indeterminate, and further calls stay at 4.
        /// </summary>
        public void NextStep(string additionalText = null)
        {
            lock (this.updateLock)
            {
                if (this.currentStep < this.StepCount)
                {
                    this.currentStep++;
                }
                else if (this.currentStep == this.StepCount && this.StepProgressType ==
                         StepProgressType.DeterminateThenIndeterminate)
                {
                    this.currentStep++;
                }
                this.Update(additionalText);
            }
        }

        public void PreviousStep(string additionalText = null)
        {
            lock (this.updateLock)
            {
                if (this.currentStep > 0)
                {
                    this.currentStep--;
                }
                this.Update(additionalText);
            }
        }

        /// <summary>
        /// Values above StepCount clamp to where repeated NextStep calls end: StepCount, or
        /// StepCount + 1 in DeterminateThenIndeterminate.
        /// </summary>
        public void GoToStep(uint stepNumber, string additionalText = null)
        {
            lock (this.updateLock)
            {
                if (stepNumber > this.StepCount)
                {
                    this.currentStep = this.StepProgressType == StepProgressType.DeterminateThenIndeterminate
                        ? this.StepCount + 1
                        : this.StepCount;
                }
                else
                {
                    this.currentStep = stepNumber;
                }
                this.Update(additionalText);
            }
        }

        /// <summary>
        /// Leaves the counter unchanged; the flag forces an indeterminate bar and the canceling
        /// text until Reset or Init.
        /// </summary>
        public void Cancel(string additionalText = null)
        {
            lock (this.updateLock)
            {
                this.isCanceled = true;
                this.Update(additionalText);
            }
        }

        /// <summary>
        /// The bar is determinate only when not canceled, the type is Determinate or
        /// DeterminateThenIndeterminate, and the counter has not passed StepCount. The
        /// Indeterminate type therefore stays indeterminate.
        /// </summary>
        private void Update(string additionalText = null)
        {
            this.Value = this.currentStep;
            if (!this.isCanceled && (this.StepProgressType == StepProgressType.Determinate ||
                                     this.StepProgressType == StepProgressType.DeterminateThenIndeterminate) &&
                this.currentStep <= this.StepCount)
            {
                this.IsIndeterminate = false;
            }
            else
            {
                this.IsIndeterminate = true;
            }

            this.UpdateText();
            if (additionalText != null)
                this.AdditionalText = additionalText;
        }

        /// <summary>
        /// The clamp makes the extra step still read '3/3' or '100%'. For step 2 of 3, Step gives
        /// '2/3', and Percentage gives 66.7, shown as '67%'.
        /// </summary>
        private void UpdateText()
        {
            string ret = null;
            if (this.isCanceled)
            {
                ret = Resources.ProgressBar_Canceling;
            }
            else
            {
                switch (this.StepProgressText)
                {
                    case StepProgressLabel.Step:
                        ret = $"{Math.Min(this.currentStep, this.StepCount)}/{this.StepCount}";
                        break;
                    case StepProgressLabel.Percentage:
                        ret = $"{Math.Min(this.currentStep, this.StepCount) / (double) this.StepCount * 100:0}%";
                        break;
                    // With no label Text is left untouched, so earlier text, such as the canceling
                    // text after a Reset, stays.
                    case StepProgressLabel.None:
                        return;
                    default:
                        return;
                }
            }

            this.Text = ret;
        }
    }
}
