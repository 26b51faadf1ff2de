namespace Windows.Win32.Devices.DeviceAndDriverInstallation;

[System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.106+a37a0b4b70")]
internal enum CM_GET_DEVICE_INTERFACE_LIST_FLAGS : uint
{
    CM_GET_DEVICE_INTERFACE_LIST_PRESENT = 0,
    CM_GET_DEVICE_INTERFACE_LIST_ALL_DEVICES = 1,
    CM_GET_DEVICE_INTERFACE_LIST_BITS = 1,
}
