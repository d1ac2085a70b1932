/*
 * Head shapes, where undefined is 0, so a field that is never set reads as undefined.
 */
namespace JALDATIX
{

    public enum HeadType
    {
        undefined = 0,
        cylinder = 1,
        cone = 2
    }
}
