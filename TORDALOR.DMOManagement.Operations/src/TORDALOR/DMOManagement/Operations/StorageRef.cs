/*
 * Points at content that lives either on local disk or in Azure Blob Storage, as chosen by
 * UseFilePaths, and reads or writes it through one API. With file paths, Path is opened directly.
 * Otherwise Path is parsed as a blob URI and a new BlobClient is built for each call. When the
 * static ProxyOptions asks for the system web proxy, those clients share one lazily created
 * HttpClient routed through that proxy; otherwise the default client options apply.
 */
using System.IO;
using System;
using System.Threading.Tasks;
using TORDALOR.DMOManagement.Common;
using Azure.Storage.Blobs;
using System.Threading;
using System.Net.Http;
using System.Net;
using Azure.Core.Pipeline;
using Azure.Storage.Blobs.Models;
using Microsoft.Extensions.Logging;

namespace TORDALOR.DMOManagement.Operations
{
    public class StorageRef
    {
        private static readonly ILogger<StorageRef> _Logger = LogHelper.CreateLogger<StorageRef>();

        /// <summary>
        /// Static and write-only from outside, so it affects every later blob call made through
        /// CreateBlobClient by any instance.
        /// </summary>
        public static ProxyOptions? ProxyOptions { private get; set; }

        private static HttpClient? _ProxyHttpClient;

        public StorageRef(bool useFilePaths, string path)
        {
            _Logger.Args(useFilePaths, path).LogEnter();

            UseFilePaths = useFilePaths;
            Path = path;
        }

        public bool UseFilePaths { get; init; }

        public string Path { get; init; }

        /// <summary>
        /// The caller owns the returned stream and must dispose it; for blobs it is the streaming
        /// download content, which is read from the network as it is consumed.
        /// </summary>
        public async Task<Stream> OpenReadStream(CancellationToken stopToken)
        {
            _Logger.Args(UseFilePaths, Path).LogEnter();

            Stream stream;

            if (UseFilePaths)
            {
                stream = File.OpenRead(Path);

                _Logger.LogInformation("Opened source audio file stream: {@SourceAudio}", new { path = Path });

                return stream;
            }

            var sourceFileUri = new Uri(Path);

            var result = await CreateBlobClient(sourceFileUri).DownloadStreamingAsync(null, stopToken) ??
                throw ExceptionHelper.CreateAndLogServiceException(_Logger, ServiceError.OpenAudioBlobReturnedNull);

            stream = result.Value.Content;

            _Logger.LogInformation("Opened source audio file stream: {@SourceAudio}",
                new { blobUri = sourceFileUri, length = result.Value.Details.ContentLength });

            return stream;
        }

        public async Task WriteAllText(string text, bool overwrite, CancellationToken stopToken)
        {
            _Logger.Args(UseFilePaths, Path, text).LogEnter();

            if (UseFilePaths)
            {
                // When overwrite is true, FileMode.Create truncates an existing file; when false,
                // CreateNew throws if the file exists. The blob branch passes the same flag to
                // UploadAsync.
                await using var fs = File.Open(Path, overwrite ? FileMode.Create : FileMode.CreateNew);
                // StreamWriter's default encoding is UTF-8 without a byte order mark.
                await using var sw = new StreamWriter(fs);

                await sw.WriteAsync(text);
                await sw.FlushAsync(stopToken);

                return;
            }

            var fileUri = new Uri(Path);

            // BinaryData encodes the string as UTF-8, matching the file branch.
            await CreateBlobClient(fileUri).UploadAsync(new BinaryData(text), overwrite, stopToken);
        }

        private static BlobClient CreateBlobClient(Uri source)
        {
            _Logger.Args(source).LogEnter();

            BlobClientOptions? options = null;

            // Only an explicit true turns on the proxy; a null ProxyOptions or a false flag leaves
            // options null, which gives BlobClient its default transport.
            if (ProxyOptions?.UseSystemWebProxy == true)
            {
                _Logger.LogInformation("Using system web proxy");

                // One client for every blob reference, so that connections are reused and not left open per call
                _ProxyHttpClient ??= new HttpClient(new HttpClientHandler
                {
                    Proxy = WebRequest.GetSystemWebProxy(),
                    UseProxy = true
                });

                options = new BlobClientOptions()
                {
                    Transport = new HttpClientTransport(_ProxyHttpClient)
                };
            }

            return new BlobClient(source, options);
        }
    }
}
