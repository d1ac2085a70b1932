using System.Diagnostics;

namespace NativeInterop
{
	/// <summary>
	/// A plain handle that a window handle converts to.
	/// </summary>
	[DebuggerDisplay("{Value}")]
	internal readonly struct PlainHandle
	{
		internal readonly nint Value;

		internal PlainHandle(nint value)
		{
			Value = value;
		}
	}
}
