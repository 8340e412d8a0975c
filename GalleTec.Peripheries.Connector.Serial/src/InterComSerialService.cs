/*
 * Creates an InterCom service whose physical layer is the given serial port, under a node address
 * picked at random once per process.
 */
using System;
using GalleTec.Protocols.InterCom.Net.Network;
using GalleTec.Protocols.InterCom.Service;

namespace GalleTec.Peripheries.Connector.Serial;

public class InterComSerialService : InterComServiceBase
{
    /// <summary>
    /// Random.Next is non-negative, so the address lies between 0 and int.MaxValue; every instance
    /// in the process shares it.
    /// </summary>
    private static readonly NetworkAddress MyAddress = new NetworkAddress((ulong)new Random().Next());

    public InterComSerialService(string comPort)
        : base(MyAddress, "1.0", new SerialPortPhysicalLayer(comPort))
    {
    }
}
