/*
 * A Prism event that publishes update progress to subscribers as a double value.
 */
using Prism.Events;

namespace ObroRio.OssAccess.Core.Events;

public class UpdateProgressEvent : PubSubEvent<double>
{
}
