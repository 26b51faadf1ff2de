using System.Windows.Automation;
using Microsoft.Extensions.Logging;
using TORDALOR.DMOManagement.Common;

namespace TORDALOR.DMOManagement.Operations;

/// <summary>
/// This automation of sequential steps seems to work better on older DMOs from around 2022.
/// </summary>
internal class ComboBoxAutomationV1SequentialSteps : ComboBoxAutomationBase, IComboBoxAutomation
{
  private static readonly ILogger _Logger = LogHelper.CreateLogger<ComboBoxAutomationV1SequentialSteps>();

  /// <summary>
  /// Gets the selected combo box item and selects item by text, executing the following steps:
  /// Expand dropdown, get current item, get items. 
  /// Collapse dropdown, select new item.
  /// </summary>
  Task<ComboBoxSelectionResult> IComboBoxAutomation.GetSelectedItemAndSelectItemByText(
    StableAutomationElement comboBoxElement,
    IEnumerable<string> itemTextsToSelect)
  {
    _Logger.LogEnter(_Logger.Args(comboBoxElement.AutomationId, itemTextsToSelect));

    // Expand and collapse dropdown menu to make list visible.
    var expandPattern = (ExpandCollapsePattern)comboBoxElement.GetOriginalElement(true).GetCurrentPattern(ExpandCollapsePattern.Pattern);
    expandPattern.Expand();
    expandPattern.Collapse();

    StableAutomationElement[] items = GetComboBoxItems(comboBoxElement);

    if (items.Length == 0)
    {
      _Logger.LogError("ComboBox '{Id}' has no items.", comboBoxElement.AutomationId);
      return Task.FromResult(new ComboBoxSelectionResult(false, null, null, []));
    }

    string currentTextPriorToSelect = GetSelectedComboBoxItemText(comboBoxElement);

    string textSelected = SelectItemByText(items, itemTextsToSelect);

    return Task.FromResult(new ComboBoxSelectionResult(true, currentTextPriorToSelect, textSelected, items));
  }

  Task<string> IComboBoxAutomation.GetSelectedComboBoxItemText(StableAutomationElement comboBoxElement)
  {
    _Logger.LogEnter(_Logger.Args(comboBoxElement.AutomationId));

    // Expand and collapse dropdown menu to make list visible.
    var expandPattern = (ExpandCollapsePattern)comboBoxElement.GetOriginalElement(true).GetCurrentPattern(ExpandCollapsePattern.Pattern);
    expandPattern.Expand();
    expandPattern.Collapse();

    string textSelected = GetSelectedComboBoxItemText(comboBoxElement);

    return Task.FromResult(textSelected);
  }
}
