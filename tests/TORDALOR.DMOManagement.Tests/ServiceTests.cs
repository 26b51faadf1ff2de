using System.Text.Json;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using TORDALOR.DMOManagement.Common;
using TORDALOR.DMOManagement.Operations;
using TORDALOR.DMOManagement.Service.Protocol;
using JsonSourceGenerationContext = TORDALOR.DMOManagement.Service.JsonSourceGenerationContext;
using RecognitionJobData = TORDALOR.DMOManagement.Service.Protocol.RecognitionJobData;

namespace TORDALOR.DMOManagement.Tests;

public class ServiceTests
{
    [Fact]
    public void TryParse_AcceptsTheFourRequests()
    {
        Assert.True(RequestMessage.TryParse("""
            {"operation":"AddRecognitionJob","jobData":{"userName":"jdoe","audioFileUrl":"https://account.example/c/audio.wav",
             "resultUrl":"https://account.example/c/result.txt","statusUrl":"https://account.example/c/status.json"}}
            """, out var add));
        Assert.Equal((RequestOperations.AddRecognitionJob, "jdoe", "https://account.example/c/status.json"),
            (add.Operation, add.JobData!.UserName, add.JobData.StatusUrl));

        Assert.True(RequestMessage.TryParse("""{"operation":"SetDMOPath","dmoPath":"C:\\DMO\\SOD.exe"}""", out var setPath));
        Assert.Equal((RequestOperations.SetDMOPath, @"C:\DMO\SOD.exe"), (setPath.Operation, setPath.DMOPath));

        Assert.True(RequestMessage.TryParse("""{"operation":"GetConfigurationStatus"}""", out var status));
        Assert.Equal(RequestOperations.GetConfigurationStatus, status.Operation);

        Assert.True(RequestMessage.TryParse("""{"operation":"GetDMOSetupRegistrySettings"}""", out var registry));
        Assert.Equal(RequestOperations.GetDMOSetupRegistrySettings, registry.Operation);
    }

    [Theory]
    [InlineData("""{"operation":"AddRecognitionJob","jobData":{"userName":"u","audioFileUrl":"audio.wav","resultUrl":"https://a.example/r","statusUrl":"https://a.example/s"}}""")]
    [InlineData("""{"operation":"AddRecognitionJob","dmoPath":"C:\\SOD.exe","jobData":{"userName":"u","audioFileUrl":"https://a.example/a","resultUrl":"https://a.example/r","statusUrl":"https://a.example/s"}}""")]
    [InlineData("""{"operation":"SetDMOPath","dmoPath":" "}""")]
    [InlineData("""{"operation":"GetConfigurationStatus","jobData":{"userName":"u"}}""")]
    [InlineData("""{}""")]
    [InlineData("not json")]
    public void TryParse_RefusesMalformedRequests(string message)
    {
        Assert.False(RequestMessage.TryParse(message, out _));
    }

    [Theory]
    [InlineData(null, "https://a.example/x", true)]
    [InlineData(false, "relative/x", false)]
    [InlineData(true, "relative/x", true)]
    [InlineData(true, " ", false)]
    public void RecognitionJobData_IsValid_NeedsAbsoluteUrlsUnlessFilePaths(bool? useFilePaths, string url, bool valid)
    {
        var data = new RecognitionJobData { UserName = "u", UseFilePaths = useFilePaths, AudioFileUrl = url, ResultUrl = url, StatusUrl = url };
        Assert.Equal(valid, data.IsValid());
    }

    [Fact]
    public void ResponseMessage_IsWrittenCamelCase_WithoutNulls()
    {
        var registry = JsonSerializer.Serialize(new ResponseMessage(ResponseResultCode.Success)
        {
            DMOSetupRegistrySettings = [new DMOSetupRegistrySettings("HKEY_CURRENT_USER", @"Software\Key", "Value")],
        }, JsonSourceGenerationContext.Default.ResponseMessage);
        Assert.Equal("""{"resultCode":0,"resultMessage":"Success","dmoSetupRegistrySettings":[{"rootName":"HKEY_CURRENT_USER","keyName":"Software\\Key","valueName":"Value"}]}""",
            JsonSerializer.Serialize(JsonDocument.Parse(registry)));

        var configured = JsonSerializer.Serialize(new ResponseMessage(ResponseResultCode.RequestParsingError)
        {
            ClientConfigured = new ClientConfiguredData { ExecutablePathConfigured = true },
        }, JsonSourceGenerationContext.Default.ResponseMessage);
        Assert.Equal("""{"resultCode":20000,"resultMessage":"RequestParsingError","clientConfigured":{"executablePathConfigured":true}}""",
            JsonSerializer.Serialize(JsonDocument.Parse(configured)));
    }

    [Fact]
    public void InitializeLogging_WritesTextAndJsonLogs_AndBacktraceOldestFirst()
    {
        var builder = Host.CreateApplicationBuilder();
        builder.Configuration.AddInMemoryCollection(new Dictionary<string, string?> { ["LogConfiguration:DefaultLevel"] = "Verbose" });
        LoggerConfiguration.InitializeLogging(builder, "LoggingTest");
        using var host = builder.Build();
        var logger = host.Services.GetRequiredService<ILoggerFactory>().CreateLogger("LoggingTest");

        logger.LogInformation("first event");
        logger.LogWarning("second event");
#if DEBUG
        string message = RecognitionJobStatusReporter.CreateErrorReport(ServiceError.UnexpectedError).Message;
        Assert.InRange(message.IndexOf("first event", StringComparison.Ordinal), 0, message.IndexOf("second event", StringComparison.Ordinal) - 1);
#endif
        LoggerConfiguration.Close();

        string logs = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Zentevik Speech", "DMOManagement", "Logs");
        Assert.Contains("second event", File.ReadAllText(Directory.GetFiles(Path.Combine(logs, "text"), "LoggingTest*.log").Single()));
        Assert.Contains("second event", File.ReadAllText(Directory.GetFiles(Path.Combine(logs, "json"), "LoggingTest*.log").Single()));
    }
}
