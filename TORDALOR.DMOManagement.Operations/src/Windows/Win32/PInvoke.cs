/*
 * Declares the USER32, CFGMGR32 and KERNEL32 entry points the operations call. The wide-character
 * exports are named explicitly with ExactSpelling and CharSet.Unicode, so strings are passed as
 * UTF-16. Pointer parameters make the class unsafe, and callers must pin or stack-allocate what
 * they pass.
 */
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;
using Windows.Win32.Devices.DeviceAndDriverInstallation;
using Windows.Win32.Foundation;
using Windows.Win32.Security;
using Windows.Win32.Storage.FileSystem;
using Windows.Win32.UI.WindowsAndMessaging;

namespace Windows.Win32;

/// <summary>
/// The Win32 functions that the operations call.
/// </summary>
internal static unsafe class PInvoke
{
    [DllImport("USER32.dll", ExactSpelling = true)]
    internal static extern BOOL EnumWindows(WNDENUMPROC lpEnumFunc, LPARAM lParam);

    [DllImport("USER32.dll", ExactSpelling = true)]
    internal static extern uint GetWindowThreadProcessId(HWND hWnd, uint* lpdwProcessId);

    [DllImport("CFGMGR32.dll", ExactSpelling = true, EntryPoint = "CM_Get_Device_Interface_List_SizeW", CharSet = CharSet.Unicode)]
    internal static extern CONFIGRET CM_Get_Device_Interface_List_Size(uint* pulLen, Guid* InterfaceClassGuid, string? pDeviceID,
        CM_GET_DEVICE_INTERFACE_LIST_FLAGS ulFlags);

    [DllImport("CFGMGR32.dll", ExactSpelling = true, EntryPoint = "CM_Get_Device_Interface_ListW", CharSet = CharSet.Unicode)]
    internal static extern CONFIGRET CM_Get_Device_Interface_List(Guid* InterfaceClassGuid, string? pDeviceID, char* Buffer, uint BufferLen,
        CM_GET_DEVICE_INTERFACE_LIST_FLAGS ulFlags);

    /// <summary>
    /// SetLastError is set only on CreateFile and DeviceIoControl, so Marshal.GetLastWin32Error is
    /// meaningful after those two. The CM functions report failure through their CONFIGRET result
    /// instead.
    /// </summary>
    [DllImport("KERNEL32.dll", ExactSpelling = true, EntryPoint = "CreateFileW", CharSet = CharSet.Unicode, SetLastError = true)]
    internal static extern SafeFileHandle CreateFile(string lpFileName, uint dwDesiredAccess, FILE_SHARE_MODE dwShareMode,
        SECURITY_ATTRIBUTES* lpSecurityAttributes, FILE_CREATION_DISPOSITION dwCreationDisposition, uint dwFlagsAndAttributes,
        IntPtr hTemplateFile);

    /// <summary>
    /// Taking a SafeHandle lets the marshaler keep the handle from being closed while the call
    /// runs.
    /// </summary>
    [DllImport("KERNEL32.dll", ExactSpelling = true, SetLastError = true)]
    internal static extern BOOL DeviceIoControl(SafeHandle hDevice, uint dwIoControlCode, void* lpInBuffer, uint nInBufferSize,
        void* lpOutBuffer, uint nOutBufferSize, uint* lpBytesReturned, NativeOverlapped* lpOverlapped);
}
