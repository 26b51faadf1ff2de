/*
 * Wraps a native-sized message parameter; any nint converts implicitly into it, but not back.
 */
namespace Windows.Win32.Foundation;

/// <summary>
/// A message parameter.
/// </summary>
internal readonly struct LPARAM
{
    internal readonly nint Value;

    internal LPARAM(nint value) => Value = value;

    public static implicit operator LPARAM(nint value) => new(value);
}
