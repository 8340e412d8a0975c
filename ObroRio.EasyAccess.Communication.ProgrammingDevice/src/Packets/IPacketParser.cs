/*
 * Contract for a parser bound to a named element and run through Parse.
 */
namespace ObroRio.EasyAccess.Communication.ProgrammingDevice.Packets
{
    public interface IPacketParser
    {
        string ElementName { get; }

        void Parse();
    }
}
