/*
 * Binds the three hue bounds of a VisioporColorParameter and keeps them strictly ordered as HueMin
 * < HueSeperator < HueMax. Each setter writes straight to Parameter, raises its change and then
 * calls a check that moves a neighbour through that neighbour's own setter. One edit can therefore
 * cascade across all three values.
 */
namespace CALLAREL.Standard.ViewModels.Serializables.Settings
{
    using JALDATIX.Standard.Classes;
    using CALLAREL.DataModel.Serializables.Settings;

    public class VisioporColorParameterViewModel : Notifier
    {
        public VisioporColorParameter Parameter { get; internal set; }

        public int HueMin
        {
            get
            {
                return Parameter.HueMin;
            }
            set
            {
                if (value != Parameter.HueMin)
                {
                    Parameter.HueMin = value;
                    RaisePropertyChanged(() => HueMin);

                    // With values 10, 20 and 30, setting HueMin to 30 moves HueSeperator to 31,
                    // and the separator's own check then moves HueMax to 32.
                    CheckHueSeperatorAboveMin();
                }
            }
        }

        public int HueSeperator
        {
            get
            {
                return Parameter.HueSeperator;
            }
            set
            {
                if (value != Parameter.HueSeperator)
                {
                    Parameter.HueSeperator = value;
                    RaisePropertyChanged(() => HueSeperator);

                    CheckMinHueAndMaxHue();
                }
            }
        }

        public int HueMax
        {
            get
            {
                return Parameter.HueMax;
            }
            set
            {
                if (value != Parameter.HueMax)
                {
                    Parameter.HueMax = value;
                    RaisePropertyChanged(() => HueMax);

                    CheckHueSeperatorBelowMax();
                }
            }
        }

        public VisioporColorParameterViewModel(VisioporColorParameter parameter)
        {
            Parameter = parameter;
        }

        private void CheckHueSeperatorAboveMin()
        {
            if (HueMin >= HueSeperator)
            {
                HueSeperator = HueMin + 1;
            }
        }

        private void CheckMinHueAndMaxHue()
        {
            // Only one neighbour is adjusted per call. With HueMin 10 and HueSeperator 20, setting
            // HueMax to 5 first moves the separator to 4, and this branch then lowers HueMin to 3.
            if(HueSeperator <= HueMin)
            {
                HueMin = HueSeperator - 1;
            }
            else if(HueSeperator >= HueMax)
            {
                HueMax = HueSeperator + 1;
            }
        }

        private void CheckHueSeperatorBelowMax()
        {
            // Uses <= so that equal values are split too; the new separator then runs its own
            // check and may lower HueMin.
            if (HueMax <= HueSeperator)
            {
                HueSeperator = HueMax - 1;
            }
        }

        public override string ToString()
        {
            return Parameter.ToString();
        }
    }
}
