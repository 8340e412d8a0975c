/*
 * Reports misuse of the connector, such as a second connection attempt, with a message.
 */
using System;

namespace ObroRio.EasyAccess.Communication.ProgrammingDevice.Devices
{
    [Serializable]
    public class DeviceConnectorException : Exception
    {
        public DeviceConnectorException(string msg) : base(msg) { }
    }
}
