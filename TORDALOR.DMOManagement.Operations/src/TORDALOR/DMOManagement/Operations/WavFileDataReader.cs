/*
 * Exposes the sample bytes of a RIFF/WAVE stream as a Stream. CreateAsync checks the "RIFF" and
 * "WAVE" ids, walks the chunk headers, skips every chunk before "data" and stores that chunk's
 * size in _Remaining. ReadAsync then returns at most _Remaining bytes and reports end of stream
 * once they are used up, so nothing after the data chunk is read. All source reads go through
 * ReadSourceAsync, which turns I/O failures into ServiceExceptions; a source that ends early
 * raises one of the end-of-stream errors.
 */
using System.Buffers.Binary;
using System.Text;
using TORDALOR.DMOManagement.Operations.Exceptions;

namespace TORDALOR.DMOManagement.Operations;

/// <summary>
/// Read-only, forward-only stream over the samples of a RIFF/WAVE file: it reads the header, skips the
/// chunks up to "data", then yields only the data bytes.
/// </summary>
public sealed class WavFileDataReader : Stream
{
    private readonly Stream _Source;
    /// <summary>
    /// When true, disposing this reader also disposes _Source, including when CreateAsync fails.
    /// </summary>
    private readonly bool _OwnsSource;
    /// <summary>
    /// Data bytes not yet returned; set once when the data chunk is found, and it only decreases
    /// after that.
    /// </summary>
    private long _Remaining;

    private WavFileDataReader(Stream source, bool ownsSource)
    {
        _Source = source;
        _OwnsSource = ownsSource;
    }

    public static async Task<Stream> CreateAsync(Stream source, bool ownsSource, CancellationToken stopToken)
    {
        if (!source.CanRead)
        {
            throw new ServiceException(ServiceError.WavFileDataReaderBaseStreamNotReadable);
        }

        var reader = new WavFileDataReader(source, ownsSource);
        try
        {
            await reader.ExpectIdAsync("RIFF", stopToken);
            // The RIFF size is read and ignored; the chunk walk below relies on each chunk's own
            // size instead.
            await reader.ReadUInt32Async(stopToken);
            await reader.ExpectIdAsync("WAVE", stopToken);

            while (true)
            {
                string chunkId = await reader.ReadIdAsync(stopToken);
                uint chunkSize = await reader.ReadUInt32Async(stopToken);
                if (chunkId == "data")
                {
                    reader._Remaining = chunkSize;
                    return reader;
                }

                // chunks are word aligned
                await reader.SkipAsync(chunkSize + (chunkSize & 1), stopToken);
            }
        }
        catch
        {
            // The caller never receives the reader on failure, so it is disposed here, which
            // closes the source when ownsSource is true.
            reader.Dispose();
            throw;
        }
    }

    private async Task<byte[]> ReadExactlyAsync(int count, CancellationToken stopToken)
    {
        var buffer = new byte[count];
        // Asks for at least count bytes; fewer means the source ended inside a header field.
        if (await ReadSourceAsync(buffer, count, stopToken) < count)
        {
            throw new ServiceException(ServiceError.WavFileDataReaderUnexpectedEndOfStreamWhileReading);
        }
        return buffer;
    }

    private async Task<string> ReadIdAsync(CancellationToken stopToken) =>
        Encoding.ASCII.GetString(await ReadExactlyAsync(4, stopToken));

    private async Task ExpectIdAsync(string expectedId, CancellationToken stopToken)
    {
        string id = await ReadIdAsync(stopToken);
        if (id != expectedId)
        {
            throw new ServiceException(ServiceError.WavFileDataReaderUnexpectedHeaderId, $"expected '{expectedId}', found '{id}'");
        }
    }

    private async Task<uint> ReadUInt32Async(CancellationToken stopToken) =>
        BinaryPrimitives.ReadUInt32LittleEndian(await ReadExactlyAsync(4, stopToken));

    private async Task SkipAsync(long count, CancellationToken stopToken)
    {
        // The buffer is capped at 81920 bytes; a zero-size chunk gives an empty buffer and the
        // loop does not run.
        var buffer = new byte[(int)Math.Min(count, 81920)];
        while (count > 0)
        {
            // Any positive read makes progress; only 0 means the chunk is cut short.
            int read = await ReadSourceAsync(buffer.AsMemory(0, (int)Math.Min(count, buffer.Length)), 1, stopToken);
            if (read == 0)
            {
                throw new ServiceException(ServiceError.WavFileDataReaderUnexpectedEndOfStreamWhileSkipping);
            }
            count -= read;
        }
    }

    private async Task<int> ReadSourceAsync(Memory<byte> buffer, int minimumBytes, CancellationToken stopToken)
    {
        try
        {
            return await _Source.ReadAtLeastAsync(buffer, minimumBytes, false, stopToken);
        }
        catch (Exception e) when (e is not OperationCanceledException)
        {
            throw new ServiceException(ServiceError.WavFileDataReaderReadError, null, e);
        }
    }

    /// <summary>
    /// Synchronous Read blocks on ReadAsync without a cancellation token.
    /// </summary>
    public override int Read(byte[] buffer, int offset, int count) =>
        ReadAsync(buffer.AsMemory(offset, count)).AsTask().GetAwaiter().GetResult();

    public override async ValueTask<int> ReadAsync(Memory<byte> buffer, CancellationToken cancellationToken = default)
    {
        // Caps the request at the bytes left in the data chunk, so once _Remaining reaches 0 this
        // returns 0 even if the source holds more, such as trailing chunks.
        int count = (int)Math.Min(buffer.Length, _Remaining);
        if (count == 0)
        {
            return 0;
        }

        int read = await ReadSourceAsync(buffer[..count], 1, cancellationToken);
        // The header promised more data but the source ended, which is treated as an error rather
        // than a normal end.
        if (read == 0)
        {
            throw new ServiceException(ServiceError.WavFileDataReaderUnexpectedEndOfStreamWhileReading);
        }

        _Remaining -= read;
        return read;
    }

    public override Task<int> ReadAsync(byte[] buffer, int offset, int count, CancellationToken cancellationToken) =>
        ReadAsync(buffer.AsMemory(offset, count), cancellationToken).AsTask();

    public override bool CanRead => true;
    public override bool CanSeek => false;
    public override bool CanWrite => false;

    public override long Length => throw NotSupported(nameof(Length));

    public override long Position
    {
        get => throw NotSupported(nameof(Position));
        set => throw NotSupported(nameof(Position));
    }

    public override void Flush()
    {
    }

    public override long Seek(long offset, SeekOrigin origin) => throw NotSupported(nameof(Seek));

    public override void SetLength(long value) => throw NotSupported(nameof(SetLength));

    public override void Write(byte[] buffer, int offset, int count) => throw NotSupported(nameof(Write));

    private static ServiceException NotSupported(string operation) =>
        new(ServiceError.WavFileDataReaderNotSupportedOperation, operation);

    protected override void Dispose(bool disposing)
    {
        if (disposing && _OwnsSource)
        {
            _Source.Dispose();
        }
        base.Dispose(disposing);
    }
}
