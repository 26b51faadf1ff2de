/*
 * Process-stop settings: a timeout and whether an already running process is stopped.
 */
using System;

namespace TORDALOR.DMOManagement.Operations;

public record DMOProcessSettings
(
    TimeSpan StopKillTimeout,
    bool StopPreexistingDMOProcess
);
