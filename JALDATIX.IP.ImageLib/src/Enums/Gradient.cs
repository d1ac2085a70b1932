/*
 * Three gradient modes, Magnitude, Phase and Absolute, valued 0 to 2.
 */
namespace JALDATIX.IP.ImageLib.Enums
{
	public enum Gradient
	{
		Magnitude,
		Phase,
		Absolute,
	}
}
