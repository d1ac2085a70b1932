/*
 * Holds view-model state for a dialog that sets one or more bounded integer counts. Each
 * SetCountDialogItem keeps its Value inside Min..Max and offers add and subtract commands.
 * SetCountDialogVMParameters bundles a list of such items with the dialog text, accept label and
 * cancel flag.
 */
namespace JALDATIX.Standard.Mvx.ViewModels
{
    using System.Collections.Generic;
    using MvvmCross.Commands;
    using MvvmCross.ViewModels;
    
    public class SetCountDialogItem : MvxViewModel
    {
        private string label;
        private int min;
        private int max;
        private int value;

        public string Label { get => label; set => label = value; }

        public int Min { get => min; set => min = value; }

        public int Max { get => max; set => max = value; }

        public int Value 
        { 
            get => value;
            set
            {
                // Out-of-range values are dropped silently with no change notification, so Value++
                // at Max or Value-- at Min does nothing.
                if (value >= Min && value <= Max)
                    SetProperty(ref this.value, value);
            }
        }

        public SetCountDialogItem(int min, int max, int startValue = 0, string label = null)
        {
            this.Label = label;
            // Min and Max are assigned before Value because the setter checks against them.
            this.Min = min;
            this.Max = max;
            // Starts no lower than Min: for min 1, max 3 and startValue 0, Value becomes 1.
            Value = startValue > Min ? startValue : Min;
        }        

        public IMvxCommand AddCommand
        {
            // A new command instance is created on each read of the property.
            get => new MvxCommand(() => Value++);
        }

        public IMvxCommand SubtractCommand
        {
            get => new MvxCommand(() => Value--);
        }
    }

    public class SetCountDialogVMParameters
    {
        private string text;

        private string acceptLocalizedLabel;

        private List<SetCountDialogItem> setCountItems;

        private bool showCancel = false;

        public string Text { get => text; set => text = value; }

        public string AcceptLocalizedLabel { get => acceptLocalizedLabel; set => acceptLocalizedLabel = value; }

        public List<SetCountDialogItem> SetCountItems { get => setCountItems; set => setCountItems = value; }

        public bool ShowCancel { get => showCancel; set => showCancel = value; }

        public SetCountDialogVMParameters(List<SetCountDialogItem> setCountItems, string text, string acceptLocalizedLabel, bool showCancel = true)
        {
            this.Text = text;
            this.AcceptLocalizedLabel = acceptLocalizedLabel;
            this.SetCountItems = setCountItems;
            // The constructor default of true overrides the field initializer's false.
            this.ShowCancel = showCancel;
        }
    }
}
