/*
 * Operations a client may request over the pipe.
 */
namespace TORDALOR.DMOManagement.Service.Protocol;

internal enum RequestOperations
{
    AddRecognitionJob,
    GetConfigurationStatus,
    SetDMOPath,
    GetDMOSetupRegistrySettings,
}
