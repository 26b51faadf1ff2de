/*
 * Builds a ServiceException from an error code, an optional message and an optional inner
 * exception, logs its Message at error level, and returns the exception so the caller can throw
 * it.
 */
using Microsoft.Extensions.Logging;
using TORDALOR.DMOManagement.Operations.Exceptions;

namespace TORDALOR.DMOManagement.Operations;

public static class ExceptionHelper
{
    public static ServiceException CreateAndLogServiceException(this ILogger logger, ServiceError errorCode, string? additionalMessage=null, Exception? innerException=null)
    {
        var serviceException = new ServiceException(errorCode, additionalMessage, innerException);
        logger.LogError(serviceException.Message);
        return serviceException;
    }
}
