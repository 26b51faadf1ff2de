/*
 * Wraps a UI Automation element and records its identifying properties when created, so later code
 * can tell whether the live element has drifted. IsChanged reads the live element again and
 * compares AutomationId, control type, IsEnabled and IsOffscreen with the recorded values.
 * GetOriginalElement uses that check to log and, by default, throw before handing out the
 * underlying element. An element that is no longer available raises a destroyed-element exception,
 * except in GetCurrentIsOffscreenWithoutChangedCheck, which treats it as offscreen. A separate
 * comparer checks the recorded values of two wrappers against each other, Name included.
 */
using System;
using System.Collections.Generic;
using System.Windows.Automation;
using AutomationElement = System.Windows.Automation.AutomationElement;
using TORDALOR.DMOManagement.Common;
using TORDALOR.DMOManagement.Operations.Exceptions;
using System.Diagnostics.CodeAnalysis;
using Microsoft.Extensions.Logging;

namespace TORDALOR.DMOManagement.Operations
{
    public sealed class StableAutomationElement
    {
        private static readonly ILogger _Logger = LogHelper.CreateLogger(typeof(StableAutomationElement));

        private readonly AutomationElement _OriginalElement;

        public string AutomationId { get; }
        public string Name { get; }
        public string ControlTypeName { get; }
        public bool IsEnabled { get; }
        public bool IsOffscreen { get; }

        /// <summary>
        /// Copied at creation but settable, and not part of the change check or equality, so
        /// changing it affects neither.
        /// </summary>
        public int NativeWindowHandle { get; set; }

        /// <summary>
        /// Even with throwIfChanged false, an element that is gone still throws, because IsChanged
        /// turns ElementNotAvailableException into a destroyed-element exception.
        /// </summary>
        public AutomationElement GetOriginalElement(bool throwIfChanged = true)
        {
            if (IsChanged(out var current))
            {
                _Logger.Log(throwIfChanged ? LogLevel.Error : LogLevel.Warning,
                    "The automation element has changed since the creation of StableAutomationElement: {@State}",
                    new
                    {
                        State = new
                        {
                            AutomationId,
                            Name,
                            ControlTypeName,
                            IsEnabled,
                            IsOffscreen
                        },
                        CurrentState = current,
                        ThrowIfChanged = throwIfChanged,
                    });

                // With throwIfChanged false, the change is only logged at warning level and the
                // original element is returned anyway.
                if (throwIfChanged)
                {
                    throw StableAutomationElementChangedException.CreateChanged(this);
                }
            }

            return _OriginalElement;
        }

        public StableAutomationElement(AutomationElement originalElement)
        {
            _OriginalElement = originalElement;

            // Store the properties of the original element to detect changes later

            var info = _OriginalElement.Current;

            AutomationId = info.AutomationId;
            Name = info.Name;
            ControlTypeName = info.ControlType.ProgrammaticName;
            IsEnabled = info.IsEnabled;
            IsOffscreen = info.IsOffscreen;
            NativeWindowHandle = info.NativeWindowHandle;
        }

        public bool IsChanged() { return IsChanged(out _); }

        private bool IsChanged(out AutomationElement.AutomationElementInformation current)
        {
            current = default;

            try
            {
                var info = _OriginalElement.Current;

                // Name is left out, so an element with a new label but the same id, type and state
                // does not count as changed here, though ComparerIncludingName would treat it as
                // different.
                var isChanged = info.AutomationId != AutomationId ||
                                info.ControlType.ProgrammaticName != ControlTypeName ||
                                info.IsEnabled != IsEnabled ||
                                info.IsOffscreen != IsOffscreen;

                // current stays default unless a change is found, so the log in GetOriginalElement
                // shows the live state only for real changes.
                if (isChanged) { current = info; }

                return isChanged;
            }
            catch (ElementNotAvailableException)
            {
                _Logger.LogError("The referenced automation element is not available anymore: {ElementId}", AutomationId);
                throw StableAutomationElementChangedException.CreateDestroyed(this);
            }
        }

        [return: NotNullIfNotNull("element")]
        public static StableAutomationElement? Create(AutomationElement? element) => element != null ? new StableAutomationElement(element) : null;

        /// <summary>
        /// Returns a new comparer on each access. Equality and hash use the same five recorded
        /// values, so equal wrappers hash alike.
        /// </summary>
        public static IEqualityComparer<StableAutomationElement> ComparerIncludingName => new EqualityComparerImpl();

        private class EqualityComparerImpl : IEqualityComparer<StableAutomationElement>
        {
            public bool Equals(StableAutomationElement? x, StableAutomationElement? y)
            {
                if (ReferenceEquals(x, y)) return true;

                if (x is null || y is null) return false;

                return x.AutomationId == y.AutomationId &&
                       x.Name == y.Name &&
                       x.ControlTypeName == y.ControlTypeName &&
                       x.IsEnabled == y.IsEnabled &&
                       x.IsOffscreen == y.IsOffscreen;
            }

            public int GetHashCode(StableAutomationElement obj)
            {
                return HashCode.Combine(obj.AutomationId, obj.Name, obj.ControlTypeName, obj.IsEnabled, obj.IsOffscreen);
            }
        }

        public bool GetCurrentIsOffscreenWithoutChangedCheck()
        {
            try
            {
                // Reads the live value without comparing it to the recorded values, so a changed
                // element does not throw here.
                return _OriginalElement.Current.IsOffscreen;
            }
            catch (ElementNotAvailableException)
            {
                // The element is gone, e.g. its window has closed
                return true;
            }
        }
    }
}
