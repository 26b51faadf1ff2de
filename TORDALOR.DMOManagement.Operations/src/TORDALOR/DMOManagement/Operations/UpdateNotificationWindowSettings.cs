/*
 * Identifier lists used to find update-notice windows and their close buttons.
 */
using System.Collections.Generic;

namespace TORDALOR.DMOManagement.Operations;

public record UpdateNotificationWindowSettings
(
    IEnumerable<string> WindowIds,
    IEnumerable<string> CloseButtonIds
);
