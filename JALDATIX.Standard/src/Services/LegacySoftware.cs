/*
 * Two software choices, each carrying a DataAnnotations display name for presentation.
 */
namespace JALDATIX.Standard.Services
{
public enum LegacySoftware
{
    [System.ComponentModel.DataAnnotations.Display(Name = "CSI")]
    CSI,
    [System.ComponentModel.DataAnnotations.Display(Name = "VisioFace® Basic")]
    VFBasic
}
}
