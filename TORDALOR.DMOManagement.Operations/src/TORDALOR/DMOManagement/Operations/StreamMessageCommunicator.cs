/*
 * Frames JSON messages on a stream as a four-byte length prefix followed by exactly that many
 * bytes of UTF-8 JSON, so two ends can exchange whole messages over a plain byte stream.
 * WriteMessage serializes with the supplied JsonTypeInfo, writes the prefix and then the body, and
 * flushes. ReadMessage reads the prefix, then loops until exactly that many body bytes have
 * arrived, and only then deserializes.
 */
using System;
using System.IO;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;
using System.Threading;
using System.Threading.Tasks;
using TORDALOR.DMOManagement.Common;
using TORDALOR.DMOManagement.Operations.Exceptions;
using Microsoft.Extensions.Logging;

namespace TORDALOR.DMOManagement.Operations
{
    public static class StreamMessageCommunicator
    {
        private static readonly ILogger _Logger = LogHelper.CreateLogger(typeof(StreamMessageCommunicator));

        public static async Task WriteMessage<TMessage>(Stream stream, TMessage message, JsonTypeInfo<TMessage> jsonTypeInfo, CancellationToken stopToken)
        {
            _Logger.Args(message).LogEnter();

            var content = JsonSerializer.SerializeToUtf8Bytes<TMessage>(message, jsonTypeInfo);

            // BitConverter uses the machine's byte order, so both ends must use the same byte
            // order for the prefix to decode correctly.
            var contentLengthBytes = BitConverter.GetBytes(content.Length);

            _Logger.LogDebug("Writing to stream: length={contentLength}", content.Length);

            await stream.WriteAsync(contentLengthBytes, stopToken);
            await stream.WriteAsync(content, stopToken);
            await stream.FlushAsync(stopToken);
        }

        public static async Task<TMessage> ReadMessage<TMessage>(Stream stream, JsonTypeInfo<TMessage> jsonTypeInfo, CancellationToken stopToken)
        {
            _Logger.LogEnter();

            var contentLengthBytes = new byte[4];

            // If the stream ends before four bytes arrive, the method reports missing data instead
            // of decoding a partial length.
            if (await stream.ReadAtLeastAsync(contentLengthBytes.AsMemory(), contentLengthBytes.Length, false, stopToken) != contentLengthBytes.Length)
            {
                throw new ServiceException(ServiceError.StdIoNotEnoughData, extraInfo: "length");
            }

            var contentLength = BitConverter.ToInt32(contentLengthBytes);

            _Logger.LogDebug("Reading from stream: length={contentLength}", contentLength);

            // A negative length, such as one from corrupted prefix bytes, is rejected before it
            // can size the buffer.
            if (contentLength < 0)
            {
                throw new ServiceException(ServiceError.StdIoInvalidMessage, extraInfo: $"length = {contentLength}");
            }

            // Read the content in chunks so that memory grows only with the data actually received
            using var contentStream = new MemoryStream();
            // The buffer is capped at 81920 bytes. A 200000-byte message is read in pieces of at
            // most 81920, 81920 and 36160 bytes, and any single read may return fewer.
            var buffer = new byte[Math.Min(contentLength, 81920)];
            var remaining = contentLength;

            while (remaining > 0)
            {
                var read = await stream.ReadAsync(buffer.AsMemory(0, Math.Min(remaining, buffer.Length)), stopToken);

                // A read of zero bytes means the stream ended early, so the message is incomplete.
                if (read == 0)
                {
                    throw new ServiceException(ServiceError.StdIoNotEnoughData, extraInfo: $"content (length = {contentLength})");
                }

                contentStream.Write(buffer, 0, read);
                remaining -= read;
            }

            // GetBuffer avoids a copy, but its array may be larger than the data, so the span is
            // cut to the written length.
            var message = JsonSerializer.Deserialize<TMessage>(contentStream.GetBuffer().AsSpan(0, (int)contentStream.Length), jsonTypeInfo);

            // A JSON null deserializes to null and is treated as an invalid message.
            if (message == null)
            {
                throw new ServiceException(ServiceError.StdIoInvalidMessage);
            }

            return message;
        }
    }
}
