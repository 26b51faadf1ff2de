/*
 * Fixed-capacity buffer that overwrites its oldest entry once full. Add and GetItems lock on the
 * array, so a snapshot never sees a half-finished insert.
 */
namespace TORDALOR.DMOManagement.Common;

/// <summary>
/// A simple ring buffer implementation.
/// </summary>
/// <typeparam name="T"></typeparam>
public class RingBuffer<T>
{
    private readonly T[] _Buffer;
    private long _CurrentIndex;

    public RingBuffer(uint capacity)
    {
        if (capacity == 0)
        {
            throw new ArgumentException("Capacity must be greater than zero.", nameof(capacity));
        }
        _Buffer = new T[capacity];
        _CurrentIndex = 0;
    }

    public void Add(T item)
    {
        lock (_Buffer)
        {
            _Buffer[_CurrentIndex] = item;
            _CurrentIndex = (_CurrentIndex + 1) % _Buffer.Length;
        }
    }

    public T[] GetItems()
    {
        T[] result = new T[_Buffer.Length];
        lock (_Buffer)
        {
            for (int i = 0; i < _Buffer.Length; i++)
            {
                // _CurrentIndex is the next slot to write, which is also the oldest. With capacity
                // 3 and items a, b, c, d added, the index is 1 and the result is b, c, d.
                result[i] = _Buffer[(_CurrentIndex + i) % _Buffer.Length];
            }
        }
        return result;
    }

    public uint Capacity => (uint)_Buffer.Length;
}
