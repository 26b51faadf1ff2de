/*
 * Reads and changes a UI Automation combo box's selection through its expand/collapse pattern,
 * keeping the dropdown open while items and the current text are read. Each method expands the
 * list, waits the configured delay, reads, then collapses, relying on inherited helpers for
 * reading and selecting. An empty item list yields a failed result with null texts and no items.
 */
using System.Windows.Automation;
using Microsoft.Extensions.Logging;
using TORDALOR.DMOManagement.Common;

namespace TORDALOR.DMOManagement.Operations;

/// <summary>
/// Automation for combined steps seems to work better for newer DMOs, starting around 2025.
/// </summary>
internal class ComboBoxAutomationV2Combined : ComboBoxAutomationBase, IComboBoxAutomation
{
  private static readonly ILogger _Logger = LogHelper.CreateLogger<ComboBoxAutomationV2Combined>();

  /// <summary>
  /// Pause after each Expand, set once in the constructor and used by both methods, so the list can
  /// populate before it is read.
  /// </summary>
  private readonly TimeSpan _WaitTimeAfterDropDownOpen;

  public ComboBoxAutomationV2Combined(TimeSpan waitTimeAfterDropDownOpen)
  {
    _WaitTimeAfterDropDownOpen = waitTimeAfterDropDownOpen;
  }

  /// <summary>
  /// Gets the selected combo box item and selects item by text, executing the following steps:
  /// Expand dropdown, wait, get items, get current item. 
  /// Collapse dropdown, select new item
  /// </summary>
  async Task<ComboBoxSelectionResult> IComboBoxAutomation.GetSelectedItemAndSelectItemByText(
      StableAutomationElement comboBoxElement,
      IEnumerable<string> itemTextsToSelect)
  {
    _Logger.LogEnter(_Logger.Args(comboBoxElement.AutomationId, itemTextsToSelect));

    var expandPattern = (ExpandCollapsePattern)comboBoxElement.GetOriginalElement(true).GetCurrentPattern(ExpandCollapsePattern.Pattern);

    expandPattern.Expand();

    await Task.Delay(_WaitTimeAfterDropDownOpen);

    StableAutomationElement[] items = GetComboBoxItems(comboBoxElement);

    if (items.Length == 0)
    {
      _Logger.LogError("ComboBox '{Id}' has no items.", comboBoxElement.AutomationId);
      // Collapse before returning so the failure path also leaves the dropdown closed.
      expandPattern.Collapse();
      return new ComboBoxSelectionResult(false, null, null, []);
    }

    // Read while still expanded, unlike the sequential variant, which collapses first.
    string currentTextPriorToSelect = GetSelectedComboBoxItemText(comboBoxElement);

    expandPattern.Collapse();

    // Selection runs after Collapse, using the items captured while the list was open.
    string textSelected = SelectItemByText(items, itemTextsToSelect);

    return new ComboBoxSelectionResult(true, currentTextPriorToSelect, textSelected, items);
  }


  async Task<string> IComboBoxAutomation.GetSelectedComboBoxItemText(StableAutomationElement comboBoxElement)
  {
    _Logger.LogEnter(_Logger.Args(comboBoxElement.AutomationId));

    var expandPattern = (ExpandCollapsePattern)comboBoxElement.GetOriginalElement(true).GetCurrentPattern(ExpandCollapsePattern.Pattern);

    expandPattern.Expand();

    await Task.Delay(_WaitTimeAfterDropDownOpen);

    string textSelected = GetSelectedComboBoxItemText(comboBoxElement);

    // Collapse only after reading, restoring the closed state.
    expandPattern.Collapse();

    return textSelected;
  }

}
