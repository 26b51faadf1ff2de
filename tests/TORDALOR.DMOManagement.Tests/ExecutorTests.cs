/*
 * xUnit tests for the executor's stream messages, error reports, WavFileDataReader and
 * Watchdog.SafeWaitAsync. Message tests write with StreamMessageCommunicator or the types' own
 * helpers into a MemoryStream and read back in the same order. WAV tests build files in memory
 * with the Wav helper and feed them to WavFileDataReader.CreateAsync. Failures are checked by
 * their ServiceError code, except where the report message itself is being tested.
 */
using System.Diagnostics;
using System.Text;
using System.Text.Json;
using TORDALOR.DMOManagement.Operations;
using TORDALOR.DMOManagement.Operations.Exceptions;

namespace TORDALOR.DMOManagement.Tests;

public class ExecutorTests
{
    /// <summary>
    /// Settings come from the embedded RecognitionSettings.default.json, deserialized with the
    /// source-generated context.
    /// </summary>
    private static RecognitionAutomationSettings DefaultSettings() =>
        JsonSerializer.Deserialize(TestData.ReadResource("RecognitionSettings.default.json"),
            JsonSourceGenerationContext.Default.RecognitionAutomationSettings)!;

    [Fact]
    public async Task RequestResponseAndAck_CrossOneStreamWhole()
    {
        var settings = DefaultSettings();
        var request = new ExecutorRequest
        {
            Operation = ExecutorOperation.RecognitionJob,
            JobData = new RecognitionJobData
            {
                UserName = "user",
                AudioFileUrl = new StorageRef(true, @"C:\audio.wav"),
                ResultUrl = new StorageRef(false, "https://account.example/c/result.txt"),
                ConfigurationOverrideContent = "<configuration />",
            },
            ClientSettings = new RecognitionClientSettings(@"C:\DMO\SOD.exe"),
            AutomationSettings = settings,
        };
        var response = new ExecutorResponse
        {
            Status = ExecutorResponseStatus.Failure,
            JobStatusReport = RecognitionJobStatusReporter.CreateErrorReport(ServiceError.InvalidExecutorRequest),
            StartTime = DateTime.Now,
            Duration = TimeSpan.FromSeconds(3),
        };
        // One shared stream carries the request, the response and the acknowledgement back to
        // back, so each reader must stop exactly at the end of its own message.
        using var stream = new MemoryStream();
        await StreamMessageCommunicator.WriteMessage(stream, request, JsonSourceGenerationContext.Default.ExecutorRequest, default);
        await response.WriteToStdio(stream, default);
        await StreamMessageCommunicator.WriteMessage(stream, new ExecutorResponseAck(), JsonSourceGenerationContext.Default.ExecutorResponseAck, default);
        // Rewinds so reading starts at the request; the reads below follow the write order.
        stream.Position = 0;

        var readRequest = await ExecutorRequest.ReadFromStdIo(stream, default);
        var readResponse = await StreamMessageCommunicator.ReadMessage(stream, JsonSourceGenerationContext.Default.ExecutorResponse, default);
        var readAck = await ExecutorResponseAck.FromStdIo(stream, default);

        Assert.Equal(("user", true, @"C:\audio.wav", false, "https://account.example/c/result.txt", "<configuration />"),
            (readRequest.JobData!.UserName, readRequest.JobData.AudioFileUrl.UseFilePaths, readRequest.JobData.AudioFileUrl.Path,
             readRequest.JobData.ResultUrl.UseFilePaths, readRequest.JobData.ResultUrl.Path, readRequest.JobData.ConfigurationOverrideContent));
        Assert.Equal(request.ClientSettings, readRequest.ClientSettings);
        Assert.Equal(settings.WatchdogSettings, readRequest.AutomationSettings.WatchdogSettings);
        Assert.Equal(settings.LoginSettings.MicrophoneNames, readRequest.AutomationSettings.LoginSettings.MicrophoneNames);
        Assert.Equal(settings.DMOSetupRegistrySettings, readRequest.AutomationSettings.DMOSetupRegistrySettings);
        Assert.Equal((ExecutorResponseStatus.Failure, response.JobStatusReport.Code, response.JobStatusReport.Message, TimeSpan.FromSeconds(3)),
            (readResponse.Status, readResponse.JobStatusReport.Code, readResponse.JobStatusReport.Message, readResponse.Duration));
        Assert.Equal("ACK", readAck.Ack);
    }

    [Fact]
    public async Task ReadMessage_RefusesTruncatedAndNullMessages()
    {
        using var whole = new MemoryStream();
        await StreamMessageCommunicator.WriteMessage(whole, new ExecutorResponseAck(), JsonSourceGenerationContext.Default.ExecutorResponseAck, default);
        // Built by hand as a four-byte length of 4 followed by the JSON text null: complete in
        // size, yet expected to be refused as StdIoInvalidMessage.
        byte[] nullMessage = [.. BitConverter.GetBytes(4), .. Encoding.UTF8.GetBytes("null")];

        foreach (var (bytes, expected) in new[]
                 {
                     (whole.ToArray()[..2], ServiceError.StdIoNotEnoughData),
                     (whole.ToArray()[..^3], ServiceError.StdIoNotEnoughData),
                     (nullMessage, ServiceError.StdIoInvalidMessage),
                 })
        {
            // Each case reads from a fresh MemoryStream. Two bytes, and the whole message less its
            // last three bytes, are both expected to fail as StdIoNotEnoughData.
            var error = await Assert.ThrowsAsync<ServiceException>(() => ExecutorResponseAck.FromStdIo(new MemoryStream(bytes), default));
            Assert.Equal(expected, error.ErrorCode);
        }
    }

    [Fact]
    public void ErrorReport_CarriesServiceErrorCode_OrUnexpectedError()
    {
        // The message is expected to be the error description followed by the extra info in
        // parentheses, the format the ServiceException constructor builds.
        var report = RecognitionJobStatusReporter.CreateErrorReport(new ServiceException(ServiceError.WavFileDataReaderUnexpectedHeaderId, "RIFX"));
        Assert.Equal((RecognitionJobStatus.Error, "100035"), (report.Status, report.Code));
        Assert.Contains("Unexpected header ID in WAV file (RIFX)", report.Message);

        // Any exception that is not a ServiceException is expected under code 100000, with its own
        // message kept.
        var unexpected = RecognitionJobStatusReporter.CreateErrorReport(new InvalidOperationException("boom"));
        Assert.Equal("100000", unexpected.Code);
        Assert.Contains("boom", unexpected.Message);
    }

    /// <summary>
    /// Builds a RIFF/WAVE file from id and data pairs. Each chunk gets its id, an Int32 size from
    /// BitConverter and its data, and non-data chunks of odd length get one zero pad byte. The RIFF
    /// size is the body length.
    /// </summary>
    private static byte[] Wav(params (string Id, byte[] Data)[] chunks)
    {
        var body = new MemoryStream();
        body.Write(Encoding.ASCII.GetBytes("WAVE"));
        foreach (var (id, data) in chunks)
        {
            body.Write(Encoding.ASCII.GetBytes(id));
            body.Write(BitConverter.GetBytes(data.Length));
            body.Write(data);
            // The data chunk is left unpadded; the reader stops at its size anyway.
            if (data.Length % 2 == 1 && id != "data")
            {
                body.WriteByte(0);
            }
        }
        return [.. Encoding.ASCII.GetBytes("RIFF"), .. BitConverter.GetBytes((int)body.Length), .. body.ToArray()];
    }

    [Fact]
    public async Task WavFileDataReader_YieldsOnlyTheDataBytes()
    {
        // 1001 bytes, an odd count, with values wrapping from 255 back to 0.
        byte[] samples = Enumerable.Range(0, 1001).Select(i => (byte)i).ToArray();
        // The 7-byte LIST chunk is padded to 8, so the reader must skip 8 bytes to reach the data
        // header.
        byte[] wav = Wav(("fmt ", new byte[16]), ("LIST", new byte[7]), ("data", samples));

        await using var reader = await WavFileDataReader.CreateAsync(new MemoryStream(wav), true, default);
        var read = new MemoryStream();
        // CopyToAsync reads until ReadAsync returns 0, which happens once the data chunk's size is
        // used up.
        await reader.CopyToAsync(read);

        Assert.Equal(samples, read.ToArray());
    }

    [Fact]
    public async Task WavFileDataReader_RefusesWrongHeaderAndCutFiles()
    {
        byte[] wav = Wav(("fmt ", new byte[16]), ("data", new byte[100]));
        // Only the first id is replaced; the rest of the valid file follows it.
        byte[] wrongHeader = [.. Encoding.ASCII.GetBytes("RIFX"), .. wav[4..]];

        // Byte offsets are RIFF 0 to 3, size 4 to 7, WAVE 8 to 11, fmt id 12 to 15, fmt size 16 to
        // 19 and fmt data 20 to 35. Cutting at 10 leaves half of WAVE, which fails while reading
        // an id. Cutting at 30 leaves 10 of the 16 fmt bytes, which fails while skipping.
        foreach (var (bytes, expected) in new[]
                 {
                     (wrongHeader, ServiceError.WavFileDataReaderUnexpectedHeaderId),
                     (wav[..10], ServiceError.WavFileDataReaderUnexpectedEndOfStreamWhileReading),
                     (wav[..30], ServiceError.WavFileDataReaderUnexpectedEndOfStreamWhileSkipping),
                 })
        {
            var error = await Assert.ThrowsAsync<ServiceException>(() => WavFileDataReader.CreateAsync(new MemoryStream(bytes), true, default));
            Assert.Equal(expected, error.ErrorCode);
        }

        // The last 50 of the 100 data bytes are cut off. CreateAsync still succeeds because it
        // reads only headers; the shortfall shows up only while copying the data.
        await using var cutInData = await WavFileDataReader.CreateAsync(new MemoryStream(wav[..^50]), true, default);
        var dataError = await Assert.ThrowsAsync<ServiceException>(() => cutInData.CopyToAsync(Stream.Null));
        Assert.Equal(ServiceError.WavFileDataReaderUnexpectedEndOfStreamWhileReading, dataError.ErrorCode);
    }

    [Fact]
    public async Task Watchdog_SafeWaitAsync_WaitsItsTimeInSteps_AndStopsOnCancellation()
    {
        var settings = DefaultSettings();
        // Start stores these WatchdogSettings, which SafeWaitAsync reads for its step length.
        Watchdog.Start(settings with { WatchdogSettings = new WatchdogSettings(false, TimeSpan.FromSeconds(1), TimeSpan.FromSeconds(1), TimeSpan.FromMilliseconds(20)) },
            CancellationToken.None);

        var watch = Stopwatch.StartNew();
        // Asserts that the 300 ms wait lasts between 290 ms and 5 s.
        await Watchdog.SafeWaitAsync(TimeSpan.FromMilliseconds(300), CancellationToken.None);
        Assert.InRange(watch.ElapsedMilliseconds, 290, 5000);

        // The token fires after 100 ms, long before the 30 s wait ends, so SafeWaitAsync must stop
        // through Task.Delay's cancellation, well under 5 s.
        using var cancel = new CancellationTokenSource(TimeSpan.FromMilliseconds(100));
        watch.Restart();
        await Assert.ThrowsAnyAsync<OperationCanceledException>(() => Watchdog.SafeWaitAsync(TimeSpan.FromSeconds(30), cancel.Token));
        Assert.True(watch.Elapsed < TimeSpan.FromSeconds(5));
    }
}
