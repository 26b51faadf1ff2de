/*
 * Looks up running processes named SOD and dumps automation information for the process id only
 * when exactly one match exists. No match and several matches are logged instead.
 */
using System.Diagnostics;

using Microsoft.Extensions.Logging;

using TORDALOR.DMOManagement.Common;

namespace TORDALOR.DMOManagement.Operations;

public static class MiniTest
{
    private static readonly ILogger _Logger = LogHelper.CreateLogger(typeof(MiniTest));
    
    public static void DetectCurrentDMOControls()
    {
        _Logger.LogEnter();
        
        var processes = Process.GetProcessesByName("SOD");
        
        switch (processes.Length)
        {
            case 0:
            {
                _Logger.LogInformation("No DMO process found");
                return;
            }
            
            case 1:
            {
                AutomationHelper.DumpFullAutomationInfo(processes.First().Id);
                return;
            }
            
            default:
            {
                // With several matches there is no single process id to pass on, so nothing is
                // dumped.
                _Logger.LogWarning("Multiple DMO processes found");
                return;
            }
        }
    }
}
