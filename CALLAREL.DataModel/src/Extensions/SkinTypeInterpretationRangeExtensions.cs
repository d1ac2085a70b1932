/*
 * Checks whether an interpretation range matches any given concern by delegating each comparison
 * to the concern.
 */
using CALLAREL.DataModel.Definitions.Enums;

// ReSharper disable once CheckNamespace
namespace CALLAREL.DataModel.Extensions
{
	public static class SkinTypeInterpretationRangeExtensions
	{
		public static bool IsEqualToConcerns(
			this SkinTypeInterpretationRange range,
			IEnumerable<SkinConcern>? concerns)
		{
			// Null or empty concerns give false.
			return concerns?.Any(c => range.IsEqualToConcern(c))
				?? false;
		}
		public static bool IsEqualToConcern(
			this SkinTypeInterpretationRange range,
			SkinConcern concern)
		{
			// The order is reversed: the concern compares itself against the range.
			return concern.IsEqualToInterpretationRange(range);
		}
	}
}
