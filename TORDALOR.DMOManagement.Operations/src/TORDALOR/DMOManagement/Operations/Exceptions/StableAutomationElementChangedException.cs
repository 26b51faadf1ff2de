namespace TORDALOR.DMOManagement.Operations.Exceptions;

/// <summary>
/// Thrown when the automation element behind a StableAutomationElement has changed or is gone.
/// </summary>
public class StableAutomationElementChangedException : ServiceException
{
    private StableAutomationElementChangedException(ServiceError errorCode, StableAutomationElement element)
        : base(errorCode, $"AutomationId: {element.AutomationId}")
    {
    }

    public static StableAutomationElementChangedException CreateChanged(StableAutomationElement element) =>
        new(ServiceError.StableAutomationElementChanged, element);

    public static StableAutomationElementChangedException CreateDestroyed(StableAutomationElement element) =>
        new(ServiceError.StableAutomationElementNotAvailableAnymore, element);
}
