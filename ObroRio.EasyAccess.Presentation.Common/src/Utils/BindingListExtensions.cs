/*
 * Wraps a BindingList in a new BindingListEventsPostponer through an extension call and returns
 * that postponer.
 */
using System.ComponentModel;

namespace ObroRio.EasyAccess.Presentation.Common.Utils
{
    public static class BindingListExtensions
    {
        public static BindingListEventsPostponer<T> PostponeEvents<T>(this BindingList<T> self)
        {
            return new BindingListEventsPostponer<T>(self);
        }
    }
}
