using System.ComponentModel.DataAnnotations;

namespace JALDATIX
{
    /// <summary>
    /// The probe diameter of an Indentometer, read from its type id.
    /// </summary>
    public enum IndentometerDiameter
    {
        [Display(Name = "?")]
        UNKNOWN,
        [Display(Name = "1 mm")]
        ONE_MM,
        [Display(Name = "2 mm")]
        TWO_MM,
        [Display(Name = "3 mm")]
        THREE_MM,
        [Display(Name = "5 mm")]
        FIVE_MM,
    }

    /// <summary>
    /// The probe opening of a Cutometer.
    /// </summary>
    public enum CutometerDiameter
    {
        Diameter2mm,
        Diameter4mm,
        Diameter6mm,
        Diameter8mm,
    }
}
