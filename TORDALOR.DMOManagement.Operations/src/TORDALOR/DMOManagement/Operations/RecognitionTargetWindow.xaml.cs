/*
 * Exposes this window's native handle and its text box contents to other code.
 */
using System;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Controls;

namespace TORDALOR.DMOManagement.Operations;

public partial class RecognitionTargetWindow : Window
{
    public RecognitionTargetWindow()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Zero until the native window is created, for example by Show.
    /// </summary>
    public IntPtr Handle => new WindowInteropHelper(this).Handle;

    public string GetRecognitionTargetText() => RecognitionTargetText.Text;
}
