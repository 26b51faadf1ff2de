namespace TORDALOR.DMOManagement.Operations;

public static class Globals
{
    public const string ServiceName = "Zentevik SpeechLive DMO Management Service";

    /// <summary>
    /// This folder can be accessed by any security context running in the current user context.
    /// </summary>
    public static string PrivateDataPath { get; } = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Zentevik Speech", "DMOManagement");
    
    public static string CommonAppDataPath { get; } = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Zentevik Speech", "DMOManagement");

    public static void Initialize()
    {
        Directory.CreateDirectory(PrivateDataPath);
        Directory.CreateDirectory(CommonAppDataPath);
    }
}
