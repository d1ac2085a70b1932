/*
 * Declares an analysis-kind enum and a four-member colour channel enum.
 */
namespace JALDATIX.IP.ImageLib.Packs
{
	public enum AnalysisTyp{pores,spots,wrinkles,pigmentation,homogeinity,redness,undef}

	public enum ColorChannel
	{
		Natural,
		Red,
		Green,
		Blue,
	}
}
