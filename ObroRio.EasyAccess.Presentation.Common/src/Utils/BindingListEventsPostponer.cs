/*
 * Suspends ListChanged notifications on one or more BindingLists while the object lives and
 * replaces them with a single reset per list when it is disposed. Construction turns
 * RaiseListChangedEvents off on each list. Dispose turns it back on and calls ResetBindings,
 * marshalled through the dispatcher service when one was supplied. Wrapping bulk edits in a using
 * block thus yields one reset instead of per-item events.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using ObroRio.EasyAccess.Common.Core.Services;

namespace ObroRio.EasyAccess.Presentation.Common.Utils
{
    public class BindingListEventsPostponer<TViewModelItem> : IDisposable
    {
        private readonly IEnumerable<BindingList<TViewModelItem>> bindingLists;

        private readonly IDispatcherService dispatcher;

        /// <summary>
        /// A null or empty array throws ArgumentNullException. The array is copied into a List, so
        /// later changes to the array do not affect which lists are restored.
        /// </summary>
        public BindingListEventsPostponer(params BindingList<TViewModelItem>[] bindingLists)
        {
            if (bindingLists == null || bindingLists.Length == 0)
            {
                throw new ArgumentNullException(nameof(bindingLists));
            }

            this.bindingLists = new List<BindingList<TViewModelItem>>(bindingLists);

            foreach (BindingList<TViewModelItem> bindingList in this.bindingLists)
            {
                bindingList.RaiseListChangedEvents = false;
            }
        }

        /// <summary>
        /// Stores the sequence as given, with no null check. It is enumerated here and again in
        /// Dispose, so both passes need to yield the same lists.
        /// </summary>
        public BindingListEventsPostponer(IEnumerable<BindingList<TViewModelItem>> bindingLists)
        {
            this.bindingLists = bindingLists;

            foreach (BindingList<TViewModelItem> bindingList in this.bindingLists)
            {
                bindingList.RaiseListChangedEvents = false;
            }
        }

        public BindingListEventsPostponer(IEnumerable<BindingList<TViewModelItem>> bindingLists, IDispatcherService dispatcher)
            : this(bindingLists)
        {
            // A null dispatcher behaves like the constructor without one.
            this.dispatcher = dispatcher;
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The finalizer path (disposing false) does nothing. Each call with true raises the resets
        /// again, so disposing twice resets twice.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                foreach (BindingList<TViewModelItem> bindingLisItem in this.bindingLists)
                {
                    // Must come before ResetBindings, because BindingList raises its Reset
                    // ListChanged event only while RaiseListChangedEvents is true.
                    bindingLisItem.RaiseListChangedEvents = true;

                    if (this.dispatcher != null)
                    {
                        // Only the reset goes through the dispatcher; the flag above is switched
                        // back on the calling thread.
                        this.dispatcher.Invoke(() => bindingLisItem.ResetBindings());
                    }
                    else
                    {
                        bindingLisItem.ResetBindings();
                    }
                }
            }
        }
    }
}
