using NativeInterop;
using StringResources;
using System;
using System.CodeDom.Compiler;
using System.Diagnostics;

namespace NativeInterop
{
	[DebuggerDisplay("{Value}")]
	[GeneratedCode("Microsoft.Windows.CsWin32", "0.3.106+a37a0b4b70")]
	internal readonly struct NativeHandle : IEquatable<NativeHandle>
	{
		internal readonly nint Value;

		internal NativeHandle(nint a)
		{
			this.Value = a;
		}

		public static implicit operator nint(NativeHandle a)
		{
			return a.Value;
		}

		public static explicit operator NativeHandle(nint a)
		{
			return new NativeHandle(a);
		}

		public static bool operator ==(NativeHandle a, NativeHandle b)
		{
			return a.Value == b.Value;
		}

		public static bool operator !=(NativeHandle a, NativeHandle b)
		{
			return !(a == b);
		}

		public bool Equals(NativeHandle other)
		{
			return Value == other.Value;
		}

		public override bool Equals(object obj)
		{
			if (obj is NativeHandle a)
			{
				return Equals(a);
			}

			return false;
		}

		public override int GetHashCode()
		{
			return Value.GetHashCode();
		}

		public override string ToString()
		{
			return $"{StringTable.GetString1()}{Value.ToString(StringTable.GetString2())}";
		}
	}

	[DebuggerDisplay("{Value}")]
	[GeneratedCode("Microsoft.Windows.CsWin32", "0.3.106+a37a0b4b70")]
	internal readonly struct Win32Bool : IEquatable<Win32Bool>
	{
		internal readonly int Value;

		internal Win32Bool(int a)
		{
			this.Value = a;
		}

		public static implicit operator int(Win32Bool a)
		{
			return a.Value;
		}

		public static explicit operator Win32Bool(int a)
		{
			return new Win32Bool(a);
		}

		public static bool operator ==(Win32Bool a, Win32Bool b)
		{
			return a.Value == b.Value;
		}

		public static bool operator !=(Win32Bool a, Win32Bool b)
		{
			return !(a == b);
		}

		public bool Equals(Win32Bool other)
		{
			return Value == other.Value;
		}

		public override bool Equals(object obj)
		{
			if (obj is Win32Bool a)
			{
				return Equals(a);
			}

			return false;
		}

		public override int GetHashCode()
		{
			return Value.GetHashCode();
		}

		public override string ToString()
		{
			return $"{StringTable.GetString1()}{Value.ToString(StringTable.GetString2())}";
		}

		internal Win32Bool(bool value)
		{
			Value = (value ? 1 : 0);
		}

		public static implicit operator bool(Win32Bool a)
		{
			return a.Value != 0;
		}

		public static implicit operator Win32Bool(bool b)
		{
			return new Win32Bool(b);
		}
	}

	[DebuggerDisplay("{Value}")]
	[GeneratedCode("Microsoft.Windows.CsWin32", "0.3.106+a37a0b4b70")]
	internal readonly struct WindowHandle : IEquatable<WindowHandle>
	{
		internal readonly nint Value;

		internal WindowHandle(nint a)
		{
			Value = a;
		}

		internal static WindowHandle CreateDefault()
		{
			return default(WindowHandle);
		}

		internal bool IsNull()
		{
			return Value == 0;
		}

		public static implicit operator nint(WindowHandle a)
		{
			return a.Value;
		}

		public static explicit operator WindowHandle(nint a)
		{
			return new WindowHandle(a);
		}

		public static bool operator ==(WindowHandle a, WindowHandle b)
		{
			return a.Value == b.Value;
		}

		public static bool operator !=(WindowHandle a, WindowHandle b)
		{
			return !(a == b);
		}

		public bool Equals(WindowHandle other)
		{
			return Value == other.Value;
		}

		public override bool Equals(object obj)
		{
			if (obj is WindowHandle a)
			{
				return Equals(a);
			}

			return false;
		}

		public override int GetHashCode()
		{
			return Value.GetHashCode();
		}

		public override string ToString()
		{
			return $"{StringTable.GetString1()}{Value.ToString(StringTable.GetString2())}";
		}

		public static implicit operator PlainHandle(WindowHandle h)
		{
			return new PlainHandle(h.Value);
		}

		internal static readonly WindowHandle HwndBroadcast = (WindowHandle)65535;

		internal static readonly WindowHandle HwndMessage = (WindowHandle)(-3);

		internal static readonly WindowHandle HwndTop = (WindowHandle)0;

		internal static readonly WindowHandle HwndNull = (WindowHandle)0;

		internal static readonly WindowHandle HwndBottom = (WindowHandle)1;

		internal static readonly WindowHandle HwndTopMost = (WindowHandle)(-1);

		internal static readonly WindowHandle HwndNoTopMost = (WindowHandle)(-2);
	}
}
