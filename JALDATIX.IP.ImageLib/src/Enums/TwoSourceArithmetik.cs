namespace JALDATIX.IP.ImageLib.Enums
{
	/// <summary>
	/// <para>Legt fest, wie zwei PixelArrays arithmetisch verbunden werden sollen.</para>
	/// </summary>
	public enum TwoSourceArithmetik
	{
		/// <summary>First + Second</summary>
		Add,

		/// <summary>
		/// Has no documented formula, unlike Add and Subtract.
		/// </summary>
		And,

		/// <summary>First - Second</summary>
		Subtract,

		/// <summary>
		/// Has no documented formula, unlike Add and Subtract.
		/// </summary>
		Divide,

		/// <summary>Two times First subtract Second. This way a Blur-Filter can be emulated, if the second bitmap, lies in the First bitmap - something like DoubleFirstSubSecond(bitmap, filter(bitmap))</summary>
		DoubleFirstSubSecond,
	}
}
