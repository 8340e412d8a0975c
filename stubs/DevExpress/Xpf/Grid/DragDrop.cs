// Stand-in for DevExpress WPF 17.2 (DevExpress.Xpf.Grid.DragDrop): the list-box drag-and-drop manager
// with its events and arguments, as far as the project's code uses them. Nothing drags here; the
// events are raised by whoever drives the manager.
using System;
using System.Collections;
using System.Windows;

namespace DevExpress.Xpf.Grid.DragDrop
{
    public delegate void ListBoxStartDragEventHandler(object sender, ListBoxStartDragEventArgs e);

    public delegate void ListBoxDropEventHandler(object sender, ListBoxDropEventArgs e);

    public delegate void ListBoxDroppedEventHandler(object sender, ListBoxDroppedEventArgs e);

    public delegate void ListBoxDragOverEventHandler(object sender, ListBoxDragOverEventArgs e);

    public delegate void DragLeaveEventHandler(object sender, DragLeaveEventArgs e);

    /// <summary>Drags rows out of and into a list box; DraggingRows holds the rows being dragged.</summary>
    public class ListBoxDragDropManager : DependencyObject
    {
        public ListBoxDragDropManager()
        {
            DraggingRows = new ArrayList();
        }

        public IList DraggingRows { get; set; }

        public event ListBoxStartDragEventHandler StartDrag;

        public event ListBoxDropEventHandler Drop;

        public event ListBoxDroppedEventHandler Dropped;

        public event DragLeaveEventHandler DragLeave;

        public event ListBoxDragOverEventHandler DragOver;
    }

    public class ListBoxStartDragEventArgs : EventArgs
    {
        public ListBoxStartDragEventArgs(ListBoxDragDropManager manager)
        {
            Manager = manager;
        }

        public ListBoxDragDropManager Manager { get; private set; }
    }

    /// <summary>Rows about to be dropped: a handler may replace DraggedRows or set Handled to refuse.</summary>
    public class ListBoxDropEventArgs : EventArgs
    {
        public ListBoxDropEventArgs(ListBoxDragDropManager manager, IList draggedRows)
        {
            Manager = manager;
            DraggedRows = draggedRows;
        }

        public ListBoxDragDropManager Manager { get; private set; }

        public IList DraggedRows { get; private set; }

        public bool Handled { get; set; }
    }

    public class ListBoxDroppedEventArgs : EventArgs
    {
        public ListBoxDroppedEventArgs(ListBoxDragDropManager manager, IList draggedRows)
        {
            Manager = manager;
            DraggedRows = draggedRows;
        }

        public ListBoxDragDropManager Manager { get; private set; }

        public IList DraggedRows { get; private set; }
    }

    public class ListBoxDragOverEventArgs : EventArgs
    {
        public ListBoxDragOverEventArgs(ListBoxDragDropManager manager, IList draggedRows)
        {
            Manager = manager;
            DraggedRows = draggedRows;
        }

        public ListBoxDragDropManager Manager { get; private set; }

        public IList DraggedRows { get; private set; }

        public bool Handled { get; set; }
    }

    public class DragLeaveEventArgs : EventArgs
    {
        public DragLeaveEventArgs(ListBoxDragDropManager manager)
        {
            Manager = manager;
        }

        public ListBoxDragDropManager Manager { get; private set; }
    }
}
