/*
 * Wraps a plain Queue behind a SemaphoreSlim with a count of one, so Enqueue, Dequeue and TryPeek
 * each touch the queue under the same lock. Dequeue polls: when the queue is empty it releases the
 * lock, waits 25 ms and tries again until an item arrives or the token is cancelled.
 */
using System.Diagnostics.CodeAnalysis;

namespace TORDALOR.DMOManagement.Operations;

public class PeekableConcurrentQueue<T> : IDisposable
{
    private readonly Queue<T> _Queue = [];
    private readonly SemaphoreSlim _Lock = new(1);
    private static readonly TimeSpan _SynchronizationDelay = TimeSpan.FromMilliseconds(25);
    
    public async Task Enqueue(T item, CancellationToken stopToken)
    {
        await _Lock.WaitAsync(stopToken);
        try
        {
            _Queue.Enqueue(item);
        }
        finally
        {
            _Lock.Release();
        }
    }
    
    public async Task<T> Dequeue(CancellationToken stopToken)
    {
        while (true)
        {
            await _Lock.WaitAsync(stopToken);
            try
            {
                if (_Queue.TryDequeue(out T? item))
                    return item;
            }
            finally
            {
                _Lock.Release();
            }
            
            // The delay runs outside the lock so Enqueue can get in. Cancellation here, or in
            // WaitAsync, throws OperationCanceledException.
            await Task.Delay(_SynchronizationDelay, stopToken);
        }
    }
    
    public bool TryPeek([NotNullWhen(true)] out T? item, CancellationToken stopToken)
    {
        // Unlike the other methods, this takes the lock synchronously and blocks the calling
        // thread while another call holds it.
        _Lock.Wait(stopToken);
        try
        {
            if (_Queue.Count > 0)
            {
                item = _Queue.Peek();
                return true;
            }
            
            item = default;
            return false;
        }
        finally
        {
            _Lock.Release();
        }
    }
    
    void IDisposable.Dispose()
    {
        _Lock.Dispose();
        GC.SuppressFinalize(this);
    }
}
