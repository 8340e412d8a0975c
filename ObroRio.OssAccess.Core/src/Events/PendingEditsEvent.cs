/*
 * A Prism event with a bool payload that tells subscribers a pending-edits flag.
 */
using Prism.Events;

namespace ObroRio.OssAccess.Core.Events;

public class PendingEditsEvent : PubSubEvent<bool>
{
}
