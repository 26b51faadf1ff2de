/*
 * Wraps a window handle for P/Invoke; it converts implicitly to IntPtr, but not back.
 */
namespace Windows.Win32.Foundation;

/// <summary>
/// A window handle.
/// </summary>
internal readonly struct HWND
{
    internal readonly IntPtr Value;

    internal HWND(IntPtr value) => Value = value;

    public static implicit operator IntPtr(HWND value) => value.Value;
}
