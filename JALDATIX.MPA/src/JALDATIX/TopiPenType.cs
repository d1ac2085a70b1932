/*
 * Three values numbered implicitly from 0 to 2, so inserting or reordering a value changes the
 * numbers of those after it.
 */
namespace JALDATIX
{
    public enum TopiPenType
    {
        TopiPenB310,
        TopiPenA340,
        TopiPenBlue
    }
}
