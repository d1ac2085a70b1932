/*
 * Holds one time and temperature reading, with a main validity flag and three more flags that the
 * constructor sets to the same value.
 */
namespace CKTMHex_Lib.PredictionTemperature
{
    public class TemperatureSample
    {
        public TemperatureSample(double time, double temperature, bool? isValid = null)
        {
            this.Time = time;
            this.Temperature = temperature;

            // A null isValid counts as false, so all four flags start false unless true is passed.
            bool isValidBool = isValid.HasValue ? isValid.Value : false;
            this.IsValid = isValidBool;
            this.IsValid_1 = isValidBool;
            this.IsValid_2 = isValidBool;
            this.IsValid_3 = isValidBool;
        }
        public double Time { get; set; }
        public double Temperature { get; set; }
        public bool IsValid { get; set; }
        public bool IsValid_1 { get; set; }
        public bool IsValid_2 { get; set; }
        public bool IsValid_3 { get; set; }
    }
}
