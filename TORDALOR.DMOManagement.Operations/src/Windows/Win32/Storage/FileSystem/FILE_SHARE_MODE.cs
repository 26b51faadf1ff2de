using System;

namespace Windows.Win32.Storage.FileSystem;

[Flags]
[System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.106+a37a0b4b70")]
internal enum FILE_SHARE_MODE : uint
{
    FILE_SHARE_NONE = 0,
    FILE_SHARE_DELETE = 0x00000004,
    FILE_SHARE_READ = 0x00000001,
    FILE_SHARE_WRITE = 0x00000002,
}
