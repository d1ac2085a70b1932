/*
 * Swaps two variables of any type through their references.
 */
namespace JALDATIX.IP.ImageLib.InternalUtils
{
	internal static class Tools
	{
		internal static void Swap<T>(ref T a, ref T b)
		{
			T t = a;
			a = b;
			b = t;
		}
	}
}
