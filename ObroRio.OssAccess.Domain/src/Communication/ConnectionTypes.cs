/*
 * Names the kinds of peripheral link; SerialPort shares Serial's value.
 */
namespace ObroRio.OssAccess.Domain.Communication;

public enum ConnectionTypes
{
    None,
    Serial,
    Bluetooth,

    SerialPort = Serial
}
