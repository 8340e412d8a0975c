/*
 * A Prism event for a medium search, carrying an Identifier and a Uid string.
 */
using Prism.Events;
using ObroRio.OssAccess.Domain.Devices.Models;

namespace ObroRio.OssAccess.Core.Events
{
    public class MediumSearchEvent : PubSubEvent<MediumSearchEventArgs>
    {
    }

    public record MediumSearchEventArgs(Identifier Identifier, string Uid);
}
