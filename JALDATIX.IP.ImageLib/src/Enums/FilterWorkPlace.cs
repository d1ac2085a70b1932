/*
 * Chooses whether filters write into the source bitmap or into a new one.
 */
namespace JALDATIX.IP.ImageLib.Enums
{
	public enum FilterWorkPlace
	{
		InBitmap,
		CreateNewBitmap,
	}
}
