/*
 * Serves one listening slot of the service's named pipe: it repeatedly creates a pipe instance
 * with an access list, waits for a client, and then reads messages until that client disconnects.
 * Each read is decoded as UTF-8, parsed and dispatched by ProcessMessage to the settings manager
 * or the job queue, and answered with a JSON ResponseMessage that WriteResponseMessage writes to
 * the same stream. Several handlers run side by side, each owning its own pipe instance, and
 * cancelling the stopping token ends both loops.
 */
using System;
using System.IO;
using System.IO.Pipes;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using TORDALOR.DMOManagement.Common;
using TORDALOR.DMOManagement.Operations;
using TORDALOR.DMOManagement.Service.Protocol;

namespace TORDALOR.DMOManagement.Service;

internal class NamedPipeConnectionHandler
{
    public NamedPipeConnectionHandler(int index, ILogger<NamedPipeConnectionHandler>? logger = null)
    {
        _Index = index;
        _Logger = logger ?? LogHelper.CreateLogger<NamedPipeConnectionHandler>();
        
        _Logger.LogEnter(index);
    }

    public async Task ExecuteAsync(CancellationToken stoppingToken)
    {
        using var loggerScope = _Logger.BeginScope("Named pipe server #{ServerIndex}", _Index);
        using var logEnterExit = _Logger.LogEnterExit(_Index);

        // Each pass serves one client on a fresh pipe instance; after the client disconnects or an
        // error is logged, the loop builds a new instance so this slot keeps listening.
        while (!stoppingToken.IsCancellationRequested)
        {
            try
            {
                var pipeSecurity = new PipeSecurity();

                pipeSecurity.AddAccessRule(new PipeAccessRule(new SecurityIdentifier(WellKnownSidType.BuiltinUsersSid, null),
                                                              PipeAccessRights.ReadData
                                                              | PipeAccessRights.WriteData
                                                              | PipeAccessRights.ReadExtendedAttributes
                                                              | PipeAccessRights.WriteExtendedAttributes
                                                              | PipeAccessRights.ReadAttributes
                                                              | PipeAccessRights.WriteAttributes
                                                              | PipeAccessRights.ReadPermissions,
                                                              AccessControlType.Allow));
                pipeSecurity.AddAccessRule(new PipeAccessRule(new SecurityIdentifier(WellKnownSidType.LocalSystemSid, null), PipeAccessRights.FullControl, AccessControlType.Allow));
                // Only the account the service runs under creates further instances of the pipe; users connect to them
                using var serviceIdentity = WindowsIdentity.GetCurrent();
                pipeSecurity.AddAccessRule(new PipeAccessRule(serviceIdentity.User!, PipeAccessRights.FullControl, AccessControlType.Allow));

                // The pipe runs in message mode with asynchronous I/O; ConcurrentListeners caps
                // the number of instances of this name, and MaxMessageSize sets both the in and
                // out buffer sizes.
                var pipeServerStream = NamedPipeServerStreamAcl.Create(PipeName,
                                                                       PipeDirection.InOut,
                                                                       ConcurrentListeners,
                                                                       PipeTransmissionMode.Message,
                                                                       PipeOptions.Asynchronous,
                                                                       MaxMessageSize,
                                                                       MaxMessageSize,
                                                                       pipeSecurity);
                await using (pipeServerStream)
                {
                    _Logger.LogInformation("Server created and waiting for connection");
                    // Cancelling the stopping token here throws OperationCanceledException, which
                    // the outer catch turns into leaving the loop.
                    await pipeServerStream.WaitForConnectionAsync(stoppingToken);
                    
                    _Logger.LogInformation("Client connected");

                    var readBuffer = new byte[MaxMessageSize];

                    while (!stoppingToken.IsCancellationRequested)
                    {
                        var bytesRead = await pipeServerStream.ReadAsync(readBuffer, stoppingToken);
                        // A zero-byte read means the client closed its end, so this connection
                        // ends and the outer loop creates a new instance.
                        if (bytesRead == 0)
                        {
                            _Logger.LogInformation("Client disconnected");
                            break;
                        }

                        var message = _Encoding.GetString(readBuffer, 0, bytesRead);

                        _Logger.LogInformation("Message received {@message}", new { bytesRead, message });

                        // ProcessMessage writes its response before the next read, so a client
                        // sends one request and waits for its reply.
                        await ProcessMessage(message, pipeServerStream, stoppingToken);
                    }

                    _Logger.LogInformation("Operation finished");
                }
            }
            catch (OperationCanceledException)
            {
                // Raised by a cancelled wait, read or write; it stops this handler for good,
                // unlike other exceptions.
                _Logger.LogInformation("Server stopped");
                break;
            }
            catch (Exception ex)
            {
                // Any other failure, including one thrown while processing a request, drops the
                // current connection without a response, and the loop starts over with a new
                // instance.
                _Logger.LogError(ex, "Error in named pipe server");
            }
        }
    }

    /// <summary>
    /// Parsing and validation happen in RequestMessage.TryParse, so each case below can rely on the
    /// fields its operation needs being present and on the fields it does not use being null.
    /// </summary>
    private async Task ProcessMessage(string messageText, Stream pipeServerStream, CancellationToken stoppingToken)
    {
        _Logger.LogEnter(messageText);

        ResponseMessage responseMessage;

        if (RequestMessage.TryParse(messageText, out var requestMessage)
            && requestMessage.Operation is {} requestOperation)
        {
            switch (requestOperation)
            {
                case RequestOperations.AddRecognitionJob:
                    _Logger.LogInformation("AddRecognitionJob request received");

                    // If ThrowIfInvalid throws, the job is not queued, no response is written, and
                    // the catch in ExecuteAsync closes the connection.
                    RecognitionSettingsManager.GetClientSettings().ThrowIfInvalid();

                    // JobData and its strings are non-null here because TryParse accepts
                    // AddRecognitionJob only when JobData.IsValid() is true.
                    await JobQueue.Instance.AddRecognitionJob(requestMessage.JobData.UserName,
                                                              requestMessage.JobData.UseFilePaths,
                                                              requestMessage.JobData.AudioFileUrl,
                                                              requestMessage.JobData.ResultUrl,
                                                              requestMessage.JobData.StatusUrl,
                                                              stoppingToken);
                    responseMessage = new ResponseMessage(ResponseResultCode.Success);
                    break;

                case RequestOperations.GetConfigurationStatus:
                    _Logger.LogInformation("GetConfigurationStatus request received");
                    var clientSettings = RecognitionSettingsManager.GetClientSettings();

                    // The path counts as configured only if it is non-blank and names an existing
                    // file; a blank path gives false without touching the file system.
                    var executablePathConfigured = !string.IsNullOrWhiteSpace(clientSettings.DMOExePath) && File.Exists(clientSettings.DMOExePath);

                    responseMessage = new ResponseMessage(ResponseResultCode.Success)
                    {
                        ClientConfigured = new ClientConfiguredData
                        {
                            ExecutablePathConfigured = executablePathConfigured,
                        }
                    };

                    break;

                case RequestOperations.SetDMOPath:
                    _Logger.LogInformation("SetDMOPath request received");

                    RecognitionSettingsManager.SetDMOPath(requestMessage.DMOPath);

                    responseMessage = new ResponseMessage(ResponseResultCode.Success);
                    break;

                case RequestOperations.GetDMOSetupRegistrySettings:
                    _Logger.LogInformation("GetDMOSetupRegistrySettings request received");

                    var registrySettings = RecognitionSettingsManager.GetAutomationSettings().DMOSetupRegistrySettings;

                    responseMessage = new ResponseMessage(ResponseResultCode.Success)
                    {
                        DMOSetupRegistrySettings = registrySettings,
                    };
                    break;

                // TryParse rejects any operation outside the four handled above, so this branch is
                // reached only if RequestMessage.IsValid accepts an operation that has no case
                // here.
                default:
                    _Logger.LogWarning("Unknown operation: {operation}", requestMessage.Operation);
                    responseMessage = new ResponseMessage(ResponseResultCode.UnsupportedOperation)
                    {
                        AdditionalMessage = $"Unsupported operation: {requestMessage.Operation}"
                    };
                    break;
            }
        }
        else
        {
            // Malformed JSON and requests whose fields do not fit their operation both end here
            // and get RequestParsingError.
            _Logger.LogWarning("Invalid message received: {@messageText}", new { messageText });
            responseMessage = new ResponseMessage(ResponseResultCode.RequestParsingError)
            {
                AdditionalMessage = "Invalid message received"
            };
        }

        await WriteResponseMessage(responseMessage, pipeServerStream, stoppingToken);
    }

    /// <summary>
    /// The whole response goes out in a single write, which in message mode reaches the client as
    /// one message.
    /// </summary>
    private async Task WriteResponseMessage(ResponseMessage responseMessage, Stream pipeServerStream, CancellationToken stoppingToken)
    {
        _Logger.LogEnter(responseMessage);

        var responseJson = JsonSerializer.Serialize(responseMessage, JsonSourceGenerationContext.Default.ResponseMessage);
        var responseBuffer = _Encoding.GetBytes(responseJson);

        _Logger.LogInformation("Sending response {@Message}", new { MessageLength = responseBuffer.Length, ResponseMessage = responseJson });

        await pipeServerStream.WriteAsync(responseBuffer, stoppingToken);
        await pipeServerStream.FlushAsync(stoppingToken);
    }

    private readonly int _Index;
    private readonly ILogger<NamedPipeConnectionHandler> _Logger;
    
    /// <summary>
    /// Shared with WindowsService, which starts this many handlers, and passed to the pipe as its
    /// instance limit, so every handler can hold an instance at once.
    /// </summary>
    internal const int ConcurrentListeners = 4;
    private const string PipeName = "ZentevikSpeechLiveDMOManagementServer";
    private const int MaxMessageSize = 20000;
    private static readonly UTF8Encoding _Encoding = new(false);
}
