using System;

namespace JALDATIX.Standard.Helpers
{
  public static class ProbeValueHelper
  {
    /// <summary>
    /// This method converts a TEWL value to a TEWL index
    /// </summary>
    /// <param name="tewlValue">TEWL [g/(m²h)]</param>
    /// <returns>TEWL index</returns>
    public static int TEWLToTEWLIndex(double tewlValue)
    {
      // The value is rounded up before halving, and halves round away from zero: 2.1 → 3 → 1.5 →
      // 2. The result always lies in 1–20.
      tewlValue = Math.Ceiling(tewlValue);

      if(tewlValue < 2)
      {
        return 1;
      }
      else if(tewlValue >= 40)
      {
        return 20;
      }
      else
      {
        return (int)Math.Round(tewlValue / 2, 0, MidpointRounding.AwayFromZero);
      }
    }


  }
}
