/*
 * Timeouts and control identifier lists for opening, navigating, setting text mode in, applying
 * and closing the options window.
 */
using System;
using System.Collections.Generic;

namespace TORDALOR.DMOManagement.Operations;

/// <summary>
/// Record equality compares these sequence members by reference, not by their contents.
/// </summary>
public record OptionsWindowSettings
(
    TimeSpan OpenAndSetTimeout,
    IEnumerable<string> WindowIds,
    IEnumerable<string> ApplyButtonIds,
    IEnumerable<string> CloseButtonIds,
    IEnumerable<string> GeneralPageButtonIds,
    IEnumerable<string> TextInputPageButtonIds,
    IEnumerable<string> PlainTextModeSelectorIds,
    IEnumerable<string> FormattedTextModeSelectorIds,
    TimeSpan CloseTimeout
);
