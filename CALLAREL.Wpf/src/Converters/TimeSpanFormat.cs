/*
 * Declares nine time span layouts and three fraction precisions; in each enum the first member is
 * zero and therefore the default.
 */
namespace CALLAREL.Wpf.Converters
{
    public enum TimeSpanFormat
    {
        HoursMinutesSecondsFractions,
        MinutesSecondsFractions,
        SecondsFractions,
        Fractions,
        Hours,
        HourMinutes,
        HoursMinutesSeconds,
        Minutes,
        MinutesSeconds
    }

    public enum TimeSpanFractionsFormat
    {
        Tens,
        Hundreds,
        Thousands
    }
}
