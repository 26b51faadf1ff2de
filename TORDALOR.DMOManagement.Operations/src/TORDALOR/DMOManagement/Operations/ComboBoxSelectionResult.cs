/*
 * Declares an immutable positional record that carries one combo box selection's outcome.
 */
using System.Windows;
using System.Windows.Automation;

namespace TORDALOR.DMOManagement.Operations
{
    /// <summary>
    /// Record equality compares ItemList by array reference, not by the elements it holds.
    /// </summary>
    public record ComboBoxSelectionResult(bool Success, string? PreviouslySelectedItemText, string? NewlySelectedItemText, StableAutomationElement[]? ItemList);
}
