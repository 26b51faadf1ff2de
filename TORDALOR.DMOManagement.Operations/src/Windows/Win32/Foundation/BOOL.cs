/*
 * Wraps the Win32 four-byte BOOL so P/Invoke results convert to bool, with any nonzero value
 * counting as true.
 */
namespace Windows.Win32.Foundation;

/// <summary>
/// The Win32 32-bit BOOL.
/// </summary>
internal readonly struct BOOL
{
    private readonly int _Value;

    internal BOOL(bool value) => _Value = value ? 1 : 0;

    public static implicit operator bool(BOOL value) => value._Value != 0;

    public static implicit operator BOOL(bool value) => new(value);
}
