using System.Collections.Generic;
using System.Threading.Tasks;

namespace TORDALOR.DMOManagement.Operations;

/// <summary>
/// Interface for ComboBox automation operations via UI Automation
/// </summary>
public interface IComboBoxAutomation
{
    /// <summary>
    /// Get the currently selected ComboBox item and select the item by text
    /// </summary>
    /// <param name="comboBoxElement">The automation element representing the ComboBox</param>
    /// <param name="itemTextsToSelect">Text to find and select in the items</param>
    /// <returns>The ComboBox selection result</returns>
    Task<ComboBoxSelectionResult> GetSelectedItemAndSelectItemByText(
        StableAutomationElement comboBoxElement, 
        IEnumerable<string> itemTextsToSelect);

    /// <summary>
    /// Get the text of the currently selected ComboBox item
    /// </summary>
    /// <param name="comboBoxElement">The automation element representing the ComboBox</param>
    /// <returns>The text of the currently selected item, or null if none selected</returns>
    Task<string?> GetSelectedComboBoxItemText(StableAutomationElement comboBoxElement);
}
