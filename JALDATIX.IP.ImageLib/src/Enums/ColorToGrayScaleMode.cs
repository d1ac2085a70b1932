/*
 * Two gray-scale conversion modes, ByMean and ByNatural, valued 0 and 1.
 */
namespace JALDATIX.IP.ImageLib.Enums
{
	public enum ColorToGrayScaleMode
	{
		ByMean,
		ByNatural,
	}
}
