/*
 * Declares a state machine that tracks a peripheral's state, is driven by medium registration and
 * peripheral or component connection notifications, and reads its surroundings through a context
 * supplied by SetContext.
 */
using ObroRio.OssAccess.Domain.Communication;

namespace ObroRio.OssAccess.InterCom.InterCom;

public interface IPeripheralStateMachine {
    PeripheralState State { get; }
    bool IsInState(PeripheralState state);
    void SetContext(IPeripheralStateMachineContext context);
    void MediumRegistered();
    void MediumUnregistered();
    void PeripheralConnectionChanged(bool connected, string? peripheralSerialNumber = null);
    void ComponentConnectionChanged(bool connected);
}
