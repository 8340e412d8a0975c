using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;

namespace ObroRio.EasyAccess.Presentation.Common.Collection
{
    /// <summary>
    /// A binding list (AddingNew for grids that add rows) that also reports its changes as
    /// collection changes, for controls that watch INotifyCollectionChanged.
    /// </summary>
    public class BindingObservableCollection<T> : BindingList<T>, INotifyCollectionChanged
    {
        public BindingObservableCollection(IEnumerable<T> items)
            : base(items.ToList())
        {
        }

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        /// <summary>
        /// Tells every listener to read the whole list again.
        /// </summary>
        public void UpdateList()
        {
            ResetBindings();
        }

        protected override void OnListChanged(ListChangedEventArgs e)
        {
            base.OnListChanged(e);
            CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }
    }
}
