namespace GalleTec.Protocols.Ddcp.Datagram
{
    /// <summary>What a datagram asks for; a response carries the type of the request it answers.</summary>
    public enum DatagramType : byte
    {
        /// <summary>Asks for the identity and the IP settings of the device.</summary>
        Get = 1,

        /// <summary>Gives the device new IP settings.</summary>
        Set = 2,

        /// <summary>Asks the device to make itself known to the people near it.</summary>
        Announce = 3
    }
}
