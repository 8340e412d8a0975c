/*
 * Event payload giving a peripheral's current state and a predicate for checking it against
 * another state.
 */
using ObroRio.OssAccess.Domain.Communication;

namespace ObroRio.OssAccess.Core.Events;

public record PeripheralStateEventArgs(PeripheralState CurrentState, Func<PeripheralState, bool> IsInState);
