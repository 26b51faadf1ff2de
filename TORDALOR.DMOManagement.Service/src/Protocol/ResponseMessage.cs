/*
 * Shapes the JSON reply sent for every request: a numeric result code with its name, plus optional
 * fields that only some operations fill.
 */
using System.Collections.Generic;
using TORDALOR.DMOManagement.Operations;

namespace TORDALOR.DMOManagement.Service.Protocol;

public enum ResponseResultCode
{
    Success = 0,
    RequestParsingError = 20_000,
    UnsupportedOperation = 20_001,
}

public class ResponseMessage
{
    public ResponseMessage(ResponseResultCode resultCode)
    {
        // UnsupportedOperation, for instance, yields ResultCode 20001 and ResultMessage
        // "UnsupportedOperation".
        ResultCode = (int)resultCode;
        ResultMessage = resultCode.ToString();
    }

    public int ResultCode { get; init; }
    public string ResultMessage { get; init; }
    public string? AdditionalMessage { get; init; }
    public ClientConfiguredData? ClientConfigured { get; init; }
    public IEnumerable<DMOSetupRegistrySettings>? DMOSetupRegistrySettings { get; init; }
}

public class ClientConfiguredData
{
    public bool ExecutablePathConfigured { get; init; }
}
