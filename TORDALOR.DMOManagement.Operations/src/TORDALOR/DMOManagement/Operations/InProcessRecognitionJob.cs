/*
 * Runs one recognition job by driving a DMO process in two sessions. The first session logs in,
 * saves and changes settings, and records while the source audio streams through a virtual
 * microphone. It then reads and uploads the result. The second session logs in with the microphone
 * stored at the first login and restores the saved settings. Each session closes DMO in a finally
 * block, and failures are logged with an automation dump. Every outcome is returned as a status
 * report.
 */
using Microsoft.Extensions.Logging;
using TORDALOR.DMOManagement.Common;

namespace TORDALOR.DMOManagement.Operations;

public class InProcessRecognitionJob
{
    private static readonly ILogger<InProcessRecognitionJob> _Logger = LogHelper.CreateLogger<InProcessRecognitionJob>();
    
    private readonly RecognitionClientSettings _ClientSettings;
    private readonly RecognitionAutomationSettings _AutomationSettings;
    private readonly string _UserName;
    private readonly StorageRef _SourceAudioUri;
    private readonly StorageRef _TargetRecognitionUri;
    private readonly string _ConfigurationOverrideContent;
    /// <summary>
    /// Shared by all instances: it holds the microphone name from the first login until the restore
    /// phase's finally block clears it, so a later login does not overwrite it while it is set.
    /// </summary>
    private static string? _OriginallySelectedMicrophoneName;
    
    public InProcessRecognitionJob(RecognitionClientSettings clientSettings, RecognitionAutomationSettings automationSettings, string configurationOverrideContent, string userName, StorageRef sourceAudioUri, StorageRef targetRecognitionUri)
    {
        _Logger.LogEnter(_Logger.Args(sourceAudioUri, targetRecognitionUri));
        _ClientSettings = clientSettings;
        _AutomationSettings = automationSettings;
        _UserName = userName;
        _SourceAudioUri = sourceAudioUri;
        _TargetRecognitionUri = targetRecognitionUri;
        _ConfigurationOverrideContent = configurationOverrideContent;
    }

    public async Task<RecognitionJobStatusReport> ExecuteAsync(CancellationToken stopToken)
    {
        using var _ = _Logger.LogEnterExit();
        try
        {
            Watchdog.Start(_AutomationSettings, stopToken);
            // The same operation object runs both sessions: it saves the settings in the first and
            // restores them in the second.
            var manager = new DMORecognitionOperation(_ClientSettings, _AutomationSettings, _ConfigurationOverrideContent);
            
            _Logger.LogInformation("Starting recognition job: {@Job}", this);
            RecognitionJobStatusReport statusReport;
            try
            {
                await manager.StartNewProcess(stopToken);

                // login
                var selectedMicrophoneInfo = await manager.ExecuteLoginAsync(_UserName, default, stopToken);
                if (_OriginallySelectedMicrophoneName == null)
                    _OriginallySelectedMicrophoneName = selectedMicrophoneInfo;

                await manager.FindMainWindowAsync(stopToken);
                await manager.UpdateSettings(DMORecognitionOperation.SettingUpdateMode.SaveOriginalAndUpdate, stopToken);

                // create the recognize output window for reading recognition results
                await manager.CreateRecognitionTargetWindow(stopToken);

                // The stream stays open through recording and result upload, and is disposed
                // before the cleanup in finally runs.
                await using (var sourceAudioStream = await manager.OpenSourceAudioAsync(_SourceAudioUri, stopToken))
                {
                    manager.SetFocusToRecognitionTargetText();
                    // start recognize
                    manager.ToggleRecord();
                    manager.SetFocusToRecognitionTargetText();
                    await manager.WaitForMicrophoneOpen(stopToken);
                    // opening the virtual microphone triggers the microphone to open. So sequence matters here!!!
                    using var virtualMicrophoneClient = new VirtualMicrophoneClient(_AutomationSettings);
                    virtualMicrophoneClient.Open();
                    await virtualMicrophoneClient.UploadAsync(sourceAudioStream, stopToken);
                    await manager.WaitBeforeTurningMicrophoneOff(stopToken);
                    // turn off microphone
                    manager.ToggleRecord();
                    await manager.WaitForRecognitionFinishAsync(stopToken);
                    // read report and get results
                    await manager.GetAndUploadRecognitionAsync(_TargetRecognitionUri, stopToken);
                    statusReport = manager.GetSuccessReport();

                }
            }
            catch (Exception ex) when(ex is not OperationCanceledException)
            {
                _Logger.LogError(ex, "Recognition in recognition job failed: {@Job}", this);
                AutomationHelper.DumpFullAutomationInfo();
                statusReport = manager.GetErrorReport(ex);
            }
            finally
            {
                // Cleanup runs after both success and failure. A failed close is only logged and
                // does not replace the status report already set.
                try
                {
                    manager.CloseRecognitionTargetWindow(stopToken);
                    await manager.CloseRunningDMOAsync(true, stopToken);
                }
                catch(Exception ex) when(ex is not OperationCanceledException)
                {
                    _Logger.LogError(ex, "Failed to close DMO after recognition");
                    AutomationHelper.DumpFullAutomationInfo();
                }
            }

            // Reached only when the first session ended without cancellation; statusReport is set
            // by then, whether recognition succeeded or failed.
            await manager.WaitBetweenRecognitionAndRestoreAsync(stopToken);
            _Logger.LogInformation("Restoring the original settings");
            try
            {
                await manager.StartNewProcess(stopToken);
                await manager.ExecuteLoginAsync(_UserName, _OriginallySelectedMicrophoneName, stopToken);
                await manager.FindMainWindowAsync(stopToken);
                await manager.UpdateSettings(DMORecognitionOperation.SettingUpdateMode.RestoreOriginal, stopToken);
            }
            catch(Exception ex) when(ex is not OperationCanceledException)
            {
                _Logger.LogError(ex, "Restoring microphone in recognition job failed: {@Job}", this);
                AutomationHelper.DumpFullAutomationInfo();
            }
            finally
            {
                // Cleared whether restore succeeded or failed, so the next job stores its own
                // first microphone.
                _OriginallySelectedMicrophoneName = null;
                try
                {
                    await manager.CloseRunningDMOAsync(true, stopToken);
                }
                catch (Exception ex)
                {
                    _Logger.LogError(ex, "Failed to close DMO after restoring the settings");
                    AutomationHelper.DumpFullAutomationInfo();
                }
            }

            // Restore failures are only logged; the returned report reflects the recognition
            // session alone.
            return statusReport;
        }
        catch (OperationCanceledException oce) when (oce.CancellationToken == stopToken)
        {
            _Logger.LogInformation("Recognition job was canceled: {@Job}", this);
            return RecognitionJobStatusReporter.CreateErrorReport(ServiceError.RecognitionJobCanceled);
        }
        catch (Exception ex)
        {
            _Logger.LogError(ex, "Recognition job failed: {@Job}", this);
            return RecognitionJobStatusReporter.CreateErrorReport(ex);
        }
    }
}
