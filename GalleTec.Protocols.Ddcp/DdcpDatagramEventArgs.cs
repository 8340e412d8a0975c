/*
 * Event data that carries one decoded DDCP datagram, typed as a request or a response; DdcpServer
 * raises it for each response it receives.
 */
using System;

namespace GalleTec.Protocols.Ddcp
{
    public class DdcpDatagramEventArgs<T> : EventArgs where T : DdcpDatagram
    {
        public DdcpDatagramEventArgs(T datagram)
        {
            Datagram = datagram;
        }

        public T Datagram { get; }
    }
}
