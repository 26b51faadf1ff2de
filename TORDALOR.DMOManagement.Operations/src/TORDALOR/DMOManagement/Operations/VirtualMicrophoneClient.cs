/*
 * Writes audio to a virtual microphone driver through a device handle. Open finds the single
 * present device interface of DeviceInterfaceGuid with the Configuration Manager API, opens it
 * with CreateFile and keeps the handle in _Device. UploadAsync then reads the stream in fixed-size
 * chunks and passes each one to SendChunk, which makes one DeviceIoControl call per chunk and maps
 * a failed call, a wrong reply size or a nonzero driver status to a ServiceError. Open must
 * precede UploadAsync, a second Open without Dispose throws, and Dispose clears the handle so Open
 * can run again. Failures are logged and thrown through
 * ExceptionHelper.CreateAndLogServiceException.
 */
using System.Runtime.InteropServices;
using Microsoft.Extensions.Logging;
using Microsoft.Win32.SafeHandles;
using TORDALOR.DMOManagement.Common;
using Windows.Win32.Devices.DeviceAndDriverInstallation;
using Windows.Win32.Foundation;
using Windows.Win32.Storage.FileSystem;
using static Windows.Win32.PInvoke;

namespace TORDALOR.DMOManagement.Operations;

#pragma warning disable CA1416

/// <summary>
/// Client of the virtual microphone driver: the audio sent here is what the recognition client hears.
/// </summary>
internal sealed class VirtualMicrophoneClient : IDisposable
{
    private static readonly ILogger _Logger = LogHelper.CreateLogger<VirtualMicrophoneClient>();

    /// <summary>
    /// Device interface class that the virtual microphone driver registers.
    /// </summary>
    private static readonly Guid DeviceInterfaceGuid = new("6a1f3c52-8d4e-4b7a-9c21-5e0f7d3b8a94");

    /// <summary>
    /// CTL_CODE(FILE_DEVICE_UNKNOWN, 0x800, METHOD_BUFFERED, FILE_WRITE_ACCESS): input is one audio chunk,
    /// output is the driver's Int32 status, 0 when the chunk was taken.
    /// </summary>
    private const uint IoctlSendAudioChunk = 0x0022A000;

    /// <summary>
    /// Bytes per DeviceIoControl call; every chunk is this size except a shorter last one.
    /// </summary>
    private const int AudioChunkSize = 3200;
    /// <summary>
    /// Upper limit of send attempts for the first chunk only; later chunks get a single attempt.
    /// </summary>
    private const int MaxFirstChunkTries = 50;

    private readonly RecognitionAutomationSettings _AutomationSettings;
    /// <summary>
    /// Null until Open succeeds and again after Dispose; UploadAsync refuses to run while it is
    /// null.
    /// </summary>
    private SafeFileHandle? _Device;

    public VirtualMicrophoneClient(RecognitionAutomationSettings automationSettings)
    {
        _AutomationSettings = automationSettings;
    }

    public unsafe void Open()
    {
        _Logger.LogEnter();

        if (_Device != null)
        {
            throw ExceptionHelper.CreateAndLogServiceException(_Logger, ServiceError.VirtualMicrophoneClientDeviceAlreadyOpen);
        }

        string deviceName = GetDeviceName();
        _Logger.LogInformation("Opening virtual microphone device {DeviceName}", deviceName);

        var device = CreateFile(deviceName,
            (uint)(GENERIC_ACCESS_RIGHTS.GENERIC_READ | GENERIC_ACCESS_RIGHTS.GENERIC_WRITE),
            FILE_SHARE_MODE.FILE_SHARE_READ | FILE_SHARE_MODE.FILE_SHARE_WRITE,
            null,
            FILE_CREATION_DISPOSITION.OPEN_EXISTING,
            0,
            IntPtr.Zero);
        if (device.IsInvalid)
        {
            // The error code is captured straight after CreateFile, before the invalid handle is
            // disposed.
            int error = Marshal.GetLastWin32Error();
            // The invalid handle is released here because it is never stored in _Device.
            device.Dispose();
            throw ExceptionHelper.CreateAndLogServiceException(_Logger, ServiceError.VirtualMicrophoneClientDeviceOpenFailed, $"Win32 error {error}");
        }

        _Device = device;
    }

    private static unsafe string GetDeviceName()
    {
        // A local copy, because C# allows & only on a fixed variable such as a local, not on a
        // static field.
        Guid interfaceGuid = DeviceInterfaceGuid;
        uint length = 0;

        // First asks for the list length in characters, counting every terminating zero, so the
        // buffer below can hold the whole list.
        var result = CM_Get_Device_Interface_List_Size(&length, &interfaceGuid, null, CM_GET_DEVICE_INTERFACE_LIST_FLAGS.CM_GET_DEVICE_INTERFACE_LIST_PRESENT);
        if (result != CONFIGRET.CR_SUCCESS)
        {
            throw ExceptionHelper.CreateAndLogServiceException(_Logger, ServiceError.VirtualMicrophoneClientGetDeviceInterfaceListSizeFailed, $"{result}");
        }

        // Zero-terminated names followed by one more zero; only that zero when no device is present
        if (length <= 1)
        {
            throw ExceptionHelper.CreateAndLogServiceException(_Logger, ServiceError.VirtualMicrophoneClientDeviceNameNotFound);
        }

        var buffer = new char[length];
        fixed (char* bufferPointer = buffer)
        {
            result = CM_Get_Device_Interface_List(&interfaceGuid, null, bufferPointer, length, CM_GET_DEVICE_INTERFACE_LIST_FLAGS.CM_GET_DEVICE_INTERFACE_LIST_PRESENT);
        }
        if (result != CONFIGRET.CR_SUCCESS)
        {
            throw ExceptionHelper.CreateAndLogServiceException(_Logger, ServiceError.VirtualMicrophoneClientGetDeviceInterfaceListFailed, $"{result}");
        }

        // TrimEnd drops the trailing zeros before splitting: "A\0\0" gives ["A"], and "A\0B\0\0"
        // gives ["A", "B"], which the next check rejects as more than one device.
        string[] names = new string(buffer).TrimEnd('\0').Split('\0');
        if (names.Length > 1)
        {
            throw ExceptionHelper.CreateAndLogServiceException(_Logger, ServiceError.VirtualMicrophoneClientMultipleDeviceNameFound, string.Join(", ", names));
        }

        // Rejects a list whose only name is blank.
        if (string.IsNullOrWhiteSpace(names[0]))
        {
            throw ExceptionHelper.CreateAndLogServiceException(_Logger, ServiceError.VirtualMicrophoneClientDeviceNameEmpty);
        }

        return names[0];
    }

    /// <summary>
    /// Sends the audio in chunks; the first chunk is retried until the device takes it.
    /// </summary>
    public async Task UploadAsync(Stream audio, CancellationToken stopToken)
    {
        _Logger.LogEnter();

        if (_Device == null)
        {
            throw ExceptionHelper.CreateAndLogServiceException(_Logger, ServiceError.VirtualMicrophoneClientDeviceNotOpen);
        }

        // One buffer is reused for all chunks; SendChunk is given read, so a short last chunk
        // sends only its filled bytes.
        var chunk = new byte[AudioChunkSize];
        bool first = true;
        long total = 0;
        int read;
        // With throwOnEndOfStream false, ReadAtLeastAsync fills the whole chunk unless the stream
        // ends first. It then returns what is left, and finally 0, which ends the loop: 7000 bytes
        // are sent as 3200, 3200 and 600.
        while ((read = await audio.ReadAtLeastAsync(chunk, chunk.Length, false, stopToken)) > 0)
        {
            for (int tries = 1; ; tries++)
            {
                ServiceError? error = SendChunk(chunk, read, out string details);
                if (error == null)
                {
                    break;
                }

                // A failure after the first chunk is thrown at once with its specific error; only
                // the first chunk is retried.
                if (!first)
                {
                    throw ExceptionHelper.CreateAndLogServiceException(_Logger, error.Value, details);
                }

                // After 50 failed tries the first chunk gives up, reporting the number of tries
                // and the last error.
                if (tries >= MaxFirstChunkTries)
                {
                    throw ExceptionHelper.CreateAndLogServiceException(_Logger, ServiceError.VirtualMicrophoneClientSendAudioChunkFailedWithRetries,
                        $"{tries} tries, last: {error} {details}");
                }

                // SafeWaitAsync keeps signalling the watchdog during the pause, so retries do not
                // look like a freeze, and it throws if stopToken is cancelled.
                await Watchdog.SafeWaitAsync(_AutomationSettings.WaitTimeBetweenRetries, stopToken, nameof(UploadAsync));
            }

            first = false;
            total += read;
            // Each delivered chunk counts as activity for the watchdog.
            Watchdog.SignalActivity(nameof(UploadAsync));
        }

        _Logger.LogInformation("Audio sent to virtual microphone: {Bytes} bytes", total);
    }

    private unsafe ServiceError? SendChunk(byte[] chunk, int length, out string details)
    {
        int driverStatus = 0;
        uint bytesReturned = 0;
        BOOL success;
        fixed (byte* chunkPointer = chunk)
        {
            // The input is only the first length bytes of the chunk; the output buffer holds
            // exactly one Int32 for the driver status.
            success = DeviceIoControl(_Device!, IoctlSendAudioChunk, chunkPointer, (uint)length, &driverStatus, sizeof(int), &bytesReturned, null);
        }

        if (!success)
        {
            details = $"Win32 error {Marshal.GetLastWin32Error()}";
            return ServiceError.VirtualMicrophoneClientSendAudioChunkFailedInClient;
        }

        // A successful call must still return exactly four bytes, or driverStatus was not written
        // by the driver.
        if (bytesReturned != sizeof(int))
        {
            details = $"response size {bytesReturned}";
            return ServiceError.VirtualMicrophoneClientInvalidResponseSize;
        }

        details = $"driver status {driverStatus}";
        // Status 0 means the chunk was taken and yields null. details is set on every path for the
        // caller's error message.
        return driverStatus == 0 ? null : ServiceError.VirtualMicrophoneClientSendAudioChunkFailedInDriver;
    }

    public void Dispose()
    {
        _Device?.Dispose();
        _Device = null;
    }
}
