using System.Windows.Automation;

namespace TORDALOR.DMOManagement.Operations;

internal interface IComboBoxAutomation
{
  Task<ComboBoxSelectionResult> GetSelectedItemAndSelectItemByText(
    StableAutomationElement comboBoxElement,
    IEnumerable<string> itemTextsToSelect);

  Task<string> GetSelectedComboBoxItemText(StableAutomationElement comboBoxElement);
}

/// <summary>
/// Base for automation of Combobox and List elements.
/// </summary>
internal abstract class ComboBoxAutomationBase
{
  /// <summary>
  /// Gets the text in the edit field of the combo box.
  /// </summary>
  protected static string GetSelectedComboBoxItemText(StableAutomationElement comboBoxElement)
  {
    return comboBoxElement.GetCurrentText() ?? string.Empty;
  }

  /// <summary>
  /// List of combobox list items. 
  /// </summary>
  protected static StableAutomationElement[] GetComboBoxItems(StableAutomationElement comboBoxElement)
  {
    return comboBoxElement.FindAllDescendants(ControlType.ListItem);
  }

  /// <summary>
  /// Compares name of LIST ITEM, if contained in list of text to select and selects this item.
  /// </summary>
  /// <returns>Returns the text of the item, selected.</returns>
  protected static string SelectItemByText(StableAutomationElement[] items, IEnumerable<string> itemTextsToSelect)
  {
    StableAutomationElement? itemToSelect = null;
    foreach (StableAutomationElement item in items)
    {
      string itemText = item.GetCurrentText() ?? string.Empty;

      foreach (string itemToMatch in itemTextsToSelect)
      {
        if (itemText.Contains(itemToMatch))
        {
          itemToSelect = item;
          break;
        }
      }

      if (itemToSelect != null)
      {
        break;
      }
    }

    if (itemToSelect == null)
    {
      return string.Empty;
    }

    string itemTextSelected = itemToSelect.GetCurrentText() ?? string.Empty;

    var selectionPattern = (SelectionItemPattern)itemToSelect.GetOriginalElement(true).GetCurrentPattern(SelectionItemPattern.Pattern);
    selectionPattern.Select();

    return itemTextSelected;
  }

}
