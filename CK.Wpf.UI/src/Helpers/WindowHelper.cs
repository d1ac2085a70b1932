using NativeInterop;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;

namespace JALDATIX.Wpf.UI.Helpers;

public static class WindowHelper
{
    [StructLayout(LayoutKind.Sequential)]
    private struct WindowRect
    {
        public int Left;
        public int Top;
        public int Right;
        public int Bottom;
    }

    [DllImport("user32.dll", EntryPoint = "GetWindowRect")]
    private static extern Win32Bool GetWindowRect(WindowHandle hWnd, out WindowRect rect);

    /// <summary>
    /// The window's rectangle on the screen in device-independent units. Unlike Left and Top, it
    /// is also right for a maximized window. Empty when the window has no handle yet.
    /// </summary>
    public static Rect GetWindowRectangle(Window window)
    {
        var handle = new WindowInteropHelper(window).Handle;
        if (handle == default || !GetWindowRect((WindowHandle)handle, out var rect))
            return Rect.Empty;

        var screenRectangle = new Rect(rect.Left, rect.Top, rect.Right - rect.Left, rect.Bottom - rect.Top);
        var source = PresentationSource.FromVisual(window);
        return source?.CompositionTarget == null ? screenRectangle : Rect.Transform(screenRectangle, source.CompositionTarget.TransformFromDevice);
    }
}
