namespace GalleTec.Peripheries.Connector.Abstractions
{
    /// <summary>
    /// Represents the event arguments for when the status of a peripheral changes.
    /// </summary>
    public record PeripheralStateEventArgs(PeripheralState CurrentState,
                                            PeripheralState PreviousState,
                                            System.Func<PeripheralState, bool> IsInState);
}
