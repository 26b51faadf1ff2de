/*
 * Static helpers for UI Automation combo boxes, used by derived classes. GetComboBoxItems lists
 * the ListItem children of a combo box as StableAutomationElement wrappers. SelectItemByText picks
 * one of those items by text, and GetSelectedComboBoxItemText finds the child that
 * SelectionItemPattern reports as selected. Only direct children are searched, so the items must
 * already be in the tree under the combo box element when these run. Each method logs its
 * arguments on entry.
 */
using Microsoft.Extensions.Logging;
using TORDALOR.DMOManagement.Common;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Automation;

namespace TORDALOR.DMOManagement.Operations
{
    internal abstract class ComboBoxAutomationBase
    {
        private static readonly ILogger _Logger = LogHelper.CreateLogger<ComboBoxAutomationBase>();

        /// <summary>
        /// Tries the candidate texts in the given order and selects the first item whose Name
        /// contains the current text as an ordinal, case-sensitive substring, so earlier texts take
        /// priority. For texts ["Mic 2", "Mic"] and items "Mic 1", "Mic 2", the result is "Mic 2".
        /// Returns that item's Name, or null when no text matches any item or the text list is
        /// empty.
        /// </summary>
        protected static string SelectItemByText(StableAutomationElement[] comboBoxItems, IEnumerable<string> itemTextsToSelect)
        {
            _Logger.LogEnter(_Logger.Args(itemTextsToSelect));

            string selectedItem = null;

            foreach (var currentText in itemTextsToSelect)
            {
                var itemToSelect = comboBoxItems.FirstOrDefault(item => item.Name.Contains(currentText));
                if (itemToSelect != null)
                {
                    itemToSelect.SelectElement();
                    selectedItem = itemToSelect.Name;
                    // Stops after the first selection so a later text cannot select a second item.
                    break;
                }
            }

            return selectedItem;
        }

        protected static StableAutomationElement[] GetComboBoxItems(StableAutomationElement comboBoxElement)
        {
            _Logger.LogEnter(_Logger.Args(comboBoxElement.AutomationId));
            return comboBoxElement
                .GetOriginalElement(true)
                .FindAll(TreeScope.Children, new PropertyCondition(AutomationElement.ControlTypeProperty, ControlType.ListItem))
                .Cast<AutomationElement>()  // Note: without this cast, .Select throws an exception: "Cannot find a Cast method because the following assemblies could not be loaded: UIAutomationClient."
                .Select(e => new StableAutomationElement(e))
                .ToArray();
        }

        /// <summary>
        /// Returns the Name of the first direct ListItem child marked as selected, or null when
        /// there is none.
        /// </summary>
        protected static string GetSelectedComboBoxItemText(StableAutomationElement comboBoxElement)
        {
            _Logger.LogEnter(_Logger.Args(comboBoxElement.AutomationId));

            var selectedItemCondition = new AndCondition(
                    new PropertyCondition(AutomationElement.ControlTypeProperty, ControlType.ListItem),
                    new PropertyCondition(SelectionItemPattern.IsSelectedProperty, true)
                );

            var selectedItemElement =
                comboBoxElement
                    .GetOriginalElement(true)
                    .FindAll(TreeScope.Children, selectedItemCondition)
                    .Cast<AutomationElement>()  // Note: without this cast, .Select throws an exception: "Cannot find a Cast method because the following assemblies could not be loaded: UIAutomationClient."
                    .Select(e => new StableAutomationElement(e))
                    .ToArray()
                    .FirstOrDefault();

            return selectedItemElement?.Name;
        }
    }
}
