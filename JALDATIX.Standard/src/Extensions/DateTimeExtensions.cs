using System;

namespace JALDATIX.Standard.Extensions
{
  public static class DateTimeExtensions
  {
    /// <summary>
    /// Get the age from today based on this daytime (this will be the birth date).
    /// </summary>
    /// <param name="dateOfBirth"></param>
    /// <returns></returns>
    public static int GetAge(this DateTime dateOfBirth)
    {
      var today = DateTime.Today;

      // Dates become yyyyMMdd integers, so whole years fall out of the difference. For example,
      // 20240314 − 20000315 = 239999, /10000 = 23. Time of day is ignored.
      var todayAsNumber = (today.Year * 100 + today.Month) * 100 + today.Day;
      var dateOfBirthAsNumber = (dateOfBirth.Year * 100 + dateOfBirth.Month) * 100 + dateOfBirth.Day;

      return (todayAsNumber - dateOfBirthAsNumber) / 10000;
    }
  }
}
