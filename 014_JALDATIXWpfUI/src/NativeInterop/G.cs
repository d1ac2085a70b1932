using System.Diagnostics;

namespace NativeInterop
{
	/// <summary>
	/// A plain handle that a window handle converts to.
	/// </summary>
	[DebuggerDisplay("{Value}")]
	internal readonly struct G
	{
		internal readonly nint Value;

		internal G(nint value)
		{
			Value = value;
		}
	}
}
