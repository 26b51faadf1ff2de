/*
 * Wraps UI Automation for finding windows and controls in a target process and acting on them.
 * Window lookup first lists every top-level HWND through Win32 EnumWindows, then keeps only those
 * whose owning process ID matches, and tests each with automation-ID conditions. Control lookup
 * either queries the live automation tree under a window or filters an element list captured
 * earlier by GetElementInformationList. The action helpers (set text, click, select, toggle, read
 * text or selection) each unwrap the StableAutomationElement and call one UIA pattern on it.
 * Missing patterns either throw a logged service exception or are only logged, depending on the
 * method.
 */
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Automation;
using static Windows.Win32.PInvoke;
using Windows.Win32.Foundation;
using Windows.Win32.UI.WindowsAndMessaging;
using TORDALOR.DMOManagement.Common;

namespace TORDALOR.DMOManagement.Operations
{
    /// <summary>
    /// Stateless static helpers; the only shared member is the logger, and most methods are
    /// extension methods on StableAutomationElement.
    /// </summary>
    internal static class AutomationHelper
    {
        private static readonly ILogger _Logger = LogHelper.CreateLogger(typeof(AutomationHelper));

        /// <summary>
        /// Returns the first window that FindAllWindows yields, or null when no window of the
        /// process matches any of the IDs.
        /// </summary>
        public static StableAutomationElement TryFindWindow(int processId, IEnumerable<string> windowAutomationIdList)
        {
            _Logger.LogEnter(_Logger.Args(processId, windowAutomationIdList));

            return FindAllWindows(processId, windowAutomationIdList).FirstOrDefault();
        }

        /// <summary>
        /// Handles are collected first and filtered afterwards, so the UIA calls run outside the
        /// EnumWindows callback. Only top-level windows are considered, because the conditions are
        /// tested with TreeScope.Element on each window itself. A match also requires
        /// ControlType.Window and IsOffscreen false. The result is empty rather than null when
        /// nothing matches.
        /// </summary>
        public static unsafe StableAutomationElement[] FindAllWindows(int processId, IEnumerable<string> windowAutomationIdList)
        {
            _Logger.LogEnter(_Logger.Args(processId, windowAutomationIdList));

            // Signal watchdog before attempting to find windows
            Watchdog.SignalActivity("FindAllWindows");

            // Get all top-level windows using EnumWindows
            var allWindowHandles = new List<HWND>();
            // Returning true from the callback keeps EnumWindows going. A failure while adding one
            // handle is logged and skipped, so it does not cut the list short.
            EnumWindows((hWnd, _) =>
            {
                try
                {
                    allWindowHandles.Add(hWnd);
                    return true;
                }
                catch (Exception ex)
                {
                    _Logger.LogError(ex, "Error in EnumWindows callback in FindAllWindows");
                    return true; // Continue enumeration
                }
            }, IntPtr.Zero);

            _Logger.LogInformation("EnumWindows found {Count} windows", allWindowHandles.Count);

            // Each automation ID becomes one AND condition. ToArray enumerates the caller's ID
            // list exactly once, so the emptiness check below and the per-window loop both work on
            // the same snapshot.
            var windowAndConditionList = windowAutomationIdList
               .Select(automationId => new AndCondition(
                   new PropertyCondition(AutomationElement.AutomationIdProperty, automationId),
                   new PropertyCondition(AutomationElement.ControlTypeProperty, ControlType.Window),
                   new PropertyCondition(AutomationElement.IsOffscreenProperty, false))
               ).ToArray();

            // An empty ID list fails only after EnumWindows has already run, and it fails even
            // when the process has no windows.
            if (windowAndConditionList.Length == 0)
            {
                throw ExceptionHelper.CreateAndLogServiceException(
                    _Logger,
                    ServiceError.MissingWindowIdListInConfiguration
                );
            }

            var resultList = new List<StableAutomationElement>();

            // Process each window handle and check process ID + automation ID
            foreach (var hWnd in allWindowHandles)
            {
                // Signal watchdog periodically during processing
                Watchdog.SignalActivity("FindAllWindows");

                // Get process ID from window handle
                uint windowProcessId = 0;
                // Writes the owning process ID through the pointer, which is why the method is
                // unsafe. The uint result is compared with the int processId argument below.
                GetWindowThreadProcessId(hWnd, &windowProcessId);

                // Check if this window belongs to our target process
                if (windowProcessId == processId)
                {
                    // A null element is logged and only that window is skipped; the search
                    // continues with the next handle.
                    var attachedWindowAutomationElement = AutomationElement.FromHandle(hWnd);
                    if (attachedWindowAutomationElement == null)
                    {
                        _Logger.LogError("Failed to get AutomationElement from window handle {WindowHandle}", hWnd.Value.ToInt64());
                        continue;
                    }

                    // SingleOrDefault runs every condition against this one window and throws if
                    // more than one returns an element. For example, an ID listed twice that
                    // matches this window produces two hits and an InvalidOperationException.
                    var matchingElement =
                        windowAndConditionList
                            .Select(condition => attachedWindowAutomationElement.FindFirst(TreeScope.Element, condition))
                            .SingleOrDefault(element => element != null);

                    if (matchingElement != null)
                    {
                        _Logger.LogInformation("Found the window: {@Window}", matchingElement.Current);
                        resultList.Add(StableAutomationElement.Create(matchingElement));
                    }
                }
            }

            return resultList.ToArray();
        }

        /// <summary>
        /// Takes a snapshot of the container and its whole subtree, because the scope includes
        /// Element. Each node is wrapped through the constructor, and the resulting array can then
        /// be searched by the list overloads of TryFindControl without further UIA queries.
        /// </summary>
        public static StableAutomationElement[] GetElementInformationList(StableAutomationElement containerElement)
        {
            _Logger.LogEnter(_Logger.Args(containerElement.AutomationId));

            return containerElement
               .GetOriginalElement(true)
               .FindAll(TreeScope.Element | TreeScope.Children | TreeScope.Descendants, Condition.TrueCondition)
               .Cast<AutomationElement>()
               .Select(e => new StableAutomationElement(e))
               .ToArray();
        }

        /// <summary>
        /// Compares two snapshots as sets, using the comparer that also takes Name into account.
        /// Order is ignored, and the length check must pass first.
        /// </summary>
        public static bool AreSame(StableAutomationElement[] left, StableAutomationElement[] right)
        {
            if (left.Length != right.Length)
            {
                return false;
            }

            var automationElementComparer = StableAutomationElement.ComparerIncludingName;

            // Duplicates are not counted. For example, left [A, A] and right [A, B] have equal
            // lengths and every left item is in right, so the result is true.
            return left.All(element => right.Contains(element, automationElementComparer));
        }

        /// <summary>
        /// Same search as the overload below, without a control-type filter.
        /// </summary>
        public static StableAutomationElement TryFindControl(this StableAutomationElement window, IEnumerable<string> elementAutomationIdList)
        {
            return TryFindControl(window, null, elementAutomationIdList);
        }

        /// <summary>
        /// Searches the live tree under the window, including the window element itself. A match
        /// must be enabled, on screen and, if controlType is given, of that type.
        /// </summary>
        public static StableAutomationElement TryFindControl(this StableAutomationElement window, ControlType? controlType, IEnumerable<string> elementAutomationIdList)
        {
            _Logger.LogEnter(_Logger.Args(window.AutomationId, controlType?.ProgrammaticName, elementAutomationIdList));

            var conditionList =
                elementAutomationIdList
                    .Select(automationId =>
                    {
                        var automationIdCondition = new PropertyCondition(AutomationElement.AutomationIdProperty, automationId);
                        var enabledCondition = new PropertyCondition(AutomationElement.IsEnabledProperty, true);
                        var offscreenCondition = new PropertyCondition(AutomationElement.IsOffscreenProperty, false);

                        // When controlType is given, the type test is added as a fourth condition;
                        // otherwise the AND condition has the three shared ones.
                        return new AndCondition(
                            controlType is null
                                ? [automationIdCondition, enabledCondition, offscreenCondition]
                                : [automationIdCondition, enabledCondition, offscreenCondition, new PropertyCondition(AutomationElement.ControlTypeProperty, controlType)]
                        );
                    })
                    .ToArray();

            if (conditionList.Length == 0)
            {
                throw ExceptionHelper.CreateAndLogServiceException(
                    _Logger,
                    ServiceError.MissingElementIdListInConfiguration
                );
            }

            // Select is lazy, so FirstOrDefault stops at the first condition that finds something.
            // ID order therefore sets priority: with IDs [x, y], y is queried only when x finds
            // nothing. GetOriginalElement is called once per condition tried.
            var element =
                conditionList
                    .Select(condition => window.GetOriginalElement(true).FindFirst(TreeScope.Element | TreeScope.Children | TreeScope.Descendants, condition))
                    .FirstOrDefault(element => element != null);

            if (element is null)
            {
                return null;
            }

            _Logger.LogInformation("Found control: {@Element}", element.Current);
            return StableAutomationElement.Create(element);
        }

        /// <summary>
        /// Unlike ClickButton, a missing ValuePattern here is only logged, and the caller gets no
        /// sign that the text was not set.
        /// </summary>
        public static void SetElementText(this StableAutomationElement control, string text)
        {
            _Logger.LogEnter(_Logger.Args(control.AutomationId, text));

            if (control.GetOriginalElement(true).TryGetCurrentPattern(ValuePattern.Pattern, out var valuePattern))
            {
                ((ValuePattern)valuePattern).SetValue(text);
            }
            else
            {
                _Logger.LogError("Cannot set text on {@Control}", control);
            }
        }

        /// <summary>
        /// Requires InvokePattern; without it a logged service exception naming the automation ID
        /// is thrown.
        /// </summary>
        public static void ClickButton(this StableAutomationElement buttonElement)
        {
            _Logger.LogEnter(_Logger.Args(buttonElement.AutomationId));

            if (buttonElement.GetOriginalElement(true).TryGetCurrentPattern(InvokePattern.Pattern, out var invokePattern))
            {
                ((InvokePattern)invokePattern).Invoke();
            }
            else
            {
                throw ExceptionHelper.CreateAndLogServiceException(
                        _Logger,
                        ServiceError.NoInvokePatternOnButton,
                        $"Element Id: {buttonElement.AutomationId}"
                    );

            }
        }

        /// <summary>
        /// Calls GetOriginalElement with false, whereas the other action helpers pass true. It
        /// throws when SelectionItemPattern is missing.
        /// </summary>
        public static void SelectElement(this StableAutomationElement element)
        {
            _Logger.LogEnter(_Logger.Args(element.Name));

            if (element.GetOriginalElement(false).TryGetCurrentPattern(SelectionItemPattern.Pattern, out var selectionPattern))
            {
                ((SelectionItemPattern)selectionPattern).Select();
            }
            else
            {
                throw ExceptionHelper.CreateAndLogServiceException(
                       _Logger,
                       ServiceError.NoSelectionItemPatternOnElement,
                       $"Element Id: {element.AutomationId}"
                   );
            }
        }

        /// <summary>
        /// Diagnostic dump. It logs every element's Current properties for each top-level window,
        /// optionally limited to one process ID. Windows that fail are logged and skipped.
        /// </summary>
        public static unsafe void DumpFullAutomationInfo(int? processIdFilter = null)
        {
            _Logger.LogEnter();

            // Signal watchdog before attempting to enumerate windows
            Watchdog.SignalActivity("DumpFullAutomationInfo");

            // Get all top-level windows using EnumWindows
            var windowList = new List<(nint Handle, uint ProcessId)>();
            // Records the process ID inside the callback, so the filter below needs no further
            // Win32 calls. Errors are logged and enumeration continues.
            EnumWindows((hWnd, lParam) =>
            {
                try
                {
                    uint windowProcessId = 0;
                    GetWindowThreadProcessId(hWnd, &windowProcessId);
                    windowList.Add((hWnd, windowProcessId));
                    return true;
                }
                catch (Exception ex)
                {
                    _Logger.LogError(ex, "Error in EnumWindows callback in DumpFullAutomationInfo");
                    return true; // Continue enumeration
                }
            }, IntPtr.Zero);

            // With processIdFilter null, every top-level window on the desktop is dumped.
            foreach (var (hWndPtr, windowProcessId) in windowList)
            {
                // Apply process ID filter if specified
                if (processIdFilter.HasValue && windowProcessId != processIdFilter.Value)
                {
                    continue;
                }

                // Signal watchdog before each potentially slow operation
                Watchdog.SignalActivity("DumpFullAutomationInfo");

                // The try/catch is per window, so a window that disappears or rejects UIA calls
                // does not stop the dump of the rest.
                try
                {
                    var window = AutomationElement.FromHandle(hWndPtr);
                    if (window == null)
                    {
                        _Logger.LogError("Failed to get AutomationElement from window handle {WindowInfo}", new { HWnd = hWndPtr.ToInt64(), ProcessId = windowProcessId });
                        continue;
                    }

                    // Copies each element's Current property block into an array, so the log call
                    // serializes plain values rather than live elements.
                    var elementList = window
                    .FindAll(TreeScope.Element | TreeScope.Children | TreeScope.Descendants, Condition.TrueCondition)
                    .Cast<AutomationElement>()
                        .Select(e => e.Current)
                    .ToArray();

                    _Logger.LogInformation("Window: {@WindowInfo}", new { HWnd = hWndPtr.ToInt64(), ProcessId = windowProcessId, Elements = elementList });
                }
                catch (Exception ex)
                {
                    _Logger.LogError(ex, "Error in DumpFullAutomationInfo while processing the list of windows");
                }
            }
        }

        /// <summary>
        /// Reads text in a fixed order of fallbacks: ValuePattern value, then the full TextPattern
        /// document, then the element's Name. It never returns because a pattern is missing.
        /// </summary>
        public static string GetText(this StableAutomationElement element)
        {
            _Logger.LogEnter(_Logger.Args(element.AutomationId));

            if (element.GetOriginalElement(true).TryGetCurrentPattern(ValuePattern.Pattern, out var valuePattern))
            {
                _Logger.LogInformation("get text from ValuePattern");
                return ((ValuePattern)valuePattern).Current.Value;
            }

            if (element.GetOriginalElement(true).TryGetCurrentPattern(TextPattern.Pattern, out var textPattern))
            {
                _Logger.LogInformation("get text from TextPattern");
                // A maxLength of -1 asks UIA for the whole range with no truncation.
                return ((TextPattern)textPattern).DocumentRange.GetText(-1);
            }

            _Logger.LogInformation("get text from Name");
            return element.Name;
        }

        /// <summary>
        /// Logs a reduced view of each element with five fields. The projection is lazy and is
        /// enumerated only when the logger serializes it.
        /// </summary>
        public static void LogElementList(this ILogger logger, StableAutomationElement[] currentElementList)
        {
            var currentElementInfoList =
                currentElementList
                    .Select(elementInfo => new
                    {
                        AutomationId = elementInfo.AutomationId,
                        Name = elementInfo.Name,
                        ControlType = elementInfo.ControlTypeName,
                        IsEnabled = elementInfo.IsEnabled,
                        IsOffscreen = elementInfo.IsOffscreen
                    });


            logger.LogInformation("Current elements: {@ElementList}", currentElementInfoList);
        }

        /// <summary>
        /// List-based counterpart of the window search, without a control-type filter.
        /// </summary>
        public static StableAutomationElement TryFindControl(this IReadOnlyCollection<StableAutomationElement> sourceList, IEnumerable<string> elementAutomationIdList)
        {
            return TryFindControl(sourceList, null, elementAutomationIdList);
        }

        /// <summary>
        /// Filters an already captured list instead of querying UIA. Unlike the live search,
        /// priority here follows the source list's order, not the ID list's order: the first
        /// element whose ID is in the list wins.
        /// </summary>
        public static StableAutomationElement TryFindControl(this IReadOnlyCollection<StableAutomationElement> sourceList, ControlType? controlType, IEnumerable<string> elementAutomationIdList)
        {
            _Logger.LogEnter(_Logger.Args(controlType?.ProgrammaticName, elementAutomationIdList));

            // The property pattern checks the stored IsEnabled and IsOffscreen values, and the
            // type test compares ControlTypeName with the ProgrammaticName string. A null element
            // in the list fails the pattern and is skipped.
            var element =
                    sourceList.Where(element =>
                            elementAutomationIdList.Contains(element.AutomationId) &&
                            element is
                            {
                                IsEnabled: true,
                                IsOffscreen: false
                            } &&
                            (controlType is null || element.ControlTypeName == controlType.ProgrammaticName)
                        )
                        .FirstOrDefault();

            if (element is not null)
            {
                _Logger.LogInformation("Found control: {@Element}", element);
            }
            return element;
        }

        /// <summary>
        /// Calls Toggle once on the TogglePattern, moving the element to its next toggle state. It
        /// throws a logged service exception when the pattern is missing.
        /// </summary>
        public static void Toggle(this StableAutomationElement buttonElement)
        {
            _Logger.LogEnter(_Logger.Args(buttonElement.AutomationId));
            if (buttonElement.GetOriginalElement(true).TryGetCurrentPattern(TogglePattern.Pattern, out object togglePatternObj))
            {
                ((TogglePattern)togglePatternObj).Toggle();
            }
            else
            {
                throw ExceptionHelper.CreateAndLogServiceException(
                        _Logger,
                        ServiceError.NoTogglePatternOnElement,
                        $"Element Id: {buttonElement.AutomationId}"
                    );

            }
        }

        /// <summary>
        /// Returns a three-state result: true or false from SelectionItemPattern, or null when the
        /// element does not support selection, so callers can tell "not selected" apart from "not
        /// selectable".
        /// </summary>
        public static bool? IsSelected(this StableAutomationElement element)
        {
            _Logger.LogEnter(_Logger.Args(element.AutomationId));
            if (element.GetOriginalElement(true).TryGetCurrentPattern(SelectionItemPattern.Pattern, out object selectionPattern))
            {
                return ((SelectionItemPattern)selectionPattern).Current.IsSelected;
            }

            return null;
        }
    }
}
