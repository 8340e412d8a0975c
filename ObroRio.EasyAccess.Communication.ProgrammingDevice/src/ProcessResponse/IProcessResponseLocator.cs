/*
 * Chooses the response processor for a sent packet, and separately supplies the
 * MutationMediumJobResultsProcessor, which is not chosen by packet.
 */
using ObroRio.EasyAccess.Communication.ProgrammingDevice.Packets;

namespace ObroRio.EasyAccess.Communication.ProgrammingDevice.ProcessResponse
{
    public interface IProcessResponseLocator
    {
        IProcessResponse ResolveProcessor(PacketBaseTx requestCall);

        MutationMediumJobResultsProcessor GetMutationMediumJobResultsProcessor();
    }
}
