/*
 * Three colour components, valued 0 (Blue) through 2 (Red).
 */
namespace JALDATIX.IP.ImageLib.Enums
{
	public enum ColorComponent
	{
		Blue_Value_Hellwert,
		Green_Saturation_Sättigung,
		Red_Hue_Farbton,
	}
}
