/*
 * Defines integer enums for camera flash modes, numbered 0 to 6, and mirror modes whose nonzero
 * values are distinct single bits.
 */
using System.Reflection.Emit;
using System.Runtime.CompilerServices;

namespace GenericCameraStd
{
	public enum FlashModeTypes : int
	{
		Off = 0,
		TriggerLowActive,
		TriggerHighActive,
		ConstantHigh,
		ConstantLow,
		FreerunLowActive,
		FreerunHighActive,
	}
	
	public enum RopEffectMode : int
	{
		MirrorNone = 0,
		UpDown = 8,
		UpDown_Odd = 16,
		UpDown_Even = 32,
		LeftRight = 64,
	}
}
