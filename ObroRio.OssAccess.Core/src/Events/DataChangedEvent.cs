/*
 * Prism pub-sub event whose payload pairs a DataChangedType with an integer Id.
 */
using Prism.Events;

namespace ObroRio.OssAccess.Core.Events;

public class DataChangedEvent : PubSubEvent<DataChangedEventArgs>
{
}

public record DataChangedEventArgs (DataChangedType ChangedType, int Id);
