using System.ComponentModel;
using System.Reflection;

namespace TORDALOR.DMOManagement.Operations.Exceptions;

/// <summary>
/// Exception carrying a ServiceError code; its message is the code's description with the extra info.
/// </summary>
public class ServiceException : Exception
{
    public ServiceException(ServiceError errorCode, string? extraInfo = null, Exception? innerException = null)
        : base(extraInfo is null ? GetMessageText(errorCode) : $"{GetMessageText(errorCode)} ({extraInfo})", innerException)
    {
        ErrorCode = errorCode;
    }

    public ServiceError ErrorCode { get; }

    /// <summary>
    /// Returns the description text of the error code.
    /// </summary>
    public static string GetMessageText(ServiceError errorCode)
    {
        return typeof(ServiceError).GetField(errorCode.ToString())?.GetCustomAttribute<DescriptionAttribute>()?.Description
               ?? errorCode.ToString();
    }
}
