/*
 * Extends the DevExpress list box drag-drop manager so that XAML can bind ICommand objects to its
 * drag events. The constructor subscribes one private handler to each of five events: StartDrag,
 * Drop, Dropped, DragLeave and DragOver. Each event has a matching dependency property that holds
 * a command. When an event fires, its handler passes the event's own argument object to that
 * command's CanExecute and then to its Execute. The handler does nothing when no command is bound
 * or when CanExecute returns false.
 */
using System.Windows;
using System.Windows.Input;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Grid.DragDrop;

namespace ObroRio.EasyAccess.Presentation.Visualization.Extensions
{
    public class ListBoxDragDropManagerExtended : ListBoxDragDropManager
    {
        public ListBoxDragDropManagerExtended()
            : base()
        {
            // The manager subscribes to its own events, so no other object is kept alive by these
            // handlers and no unsubscription is needed when the manager is discarded.
            StartDrag += new ListBoxStartDragEventHandler(ListBoxDragStartDragManagerExtended_StartDrag);
            Drop += new ListBoxDropEventHandler(ListBoxDragDropManagerExtended_Drop);
            Dropped += new ListBoxDroppedEventHandler(ListBoxDragDroppedManagerExtended_Dropped);
            DragLeave += new DragLeaveEventHandler(ListBoxDragDragLeaveManagerExtended_DragLeave);
            DragOver += new ListBoxDragOverEventHandler(ListBoxDragDragOverManagerExtended_DragOver);
        }

        #region StartDrag

        /// <summary>
        /// Registered without metadata, so the default value is null and bound commands get no
        /// change callback. The other four registrations pass null metadata explicitly, which has
        /// the same effect.
        /// </summary>
        public static readonly DependencyProperty StartDragCommandProperty =
            DependencyProperty.Register("StartDragCommand", typeof(ICommand), typeof(ListBoxDragDropManagerExtended));

        public ICommand StartDragCommand
        {
            get { return (ICommand)GetValue(StartDragCommandProperty); }
            set { SetValue(StartDragCommandProperty, value); }
        }

        void ListBoxDragStartDragManagerExtended_StartDrag(object sender, ListBoxStartDragEventArgs e)
        {
            // The same ListBoxStartDragEventArgs instance goes to both CanExecute and Execute, so
            // the command receives the live event arguments and not a copy of selected fields.
            if (StartDragCommand != null && StartDragCommand.CanExecute(e))
            {
                StartDragCommand.Execute(e);
            }
        }

        #endregion //StartDrag

        #region Drop

        public static readonly DependencyProperty DropCommandProperty =
            DependencyProperty.Register("DropCommand", typeof(ICommand), typeof(ListBoxDragDropManagerExtended), null);

        public ICommand DropCommand
        {
            get { return (ICommand)GetValue(DropCommandProperty); }
            set { SetValue(DropCommandProperty, value); }
        }

        void ListBoxDragDropManagerExtended_Drop(object sender, ListBoxDropEventArgs e)
        {
            // The DevExpress ListBoxDropEventArgs object is the command parameter, so a bound
            // command must expect that type and not the dropped data itself.
            if (DropCommand != null && DropCommand.CanExecute(e))
            {
                DropCommand.Execute(e);
            }
        }

        #endregion //Drop

        #region Dropped

        public static readonly DependencyProperty DroppedCommandProperty =
            DependencyProperty.Register("DroppedCommand", typeof(ICommand), typeof(ListBoxDragDropManagerExtended), null);

        public ICommand DroppedCommand
        {
            get { return (ICommand)GetValue(DroppedCommandProperty); }
            set { SetValue(DroppedCommandProperty, value); }
        }

        void ListBoxDragDroppedManagerExtended_Dropped(object sender, ListBoxDroppedEventArgs e)
        {
            // This runs after the drop has completed, while DropCommand runs on the earlier Drop
            // event. A view model can bind both commands to act at either stage.
            if (DroppedCommand != null && DroppedCommand.CanExecute(e))
            {
                DroppedCommand.Execute(e);
            }
        }

        #endregion //Dropped

        #region DragLeave

        public static readonly DependencyProperty DragLeaveCommandProperty =
            DependencyProperty.Register("DragLeaveCommand", typeof(ICommand), typeof(ListBoxDragDropManagerExtended), null);

        public ICommand DragLeaveCommand
        {
            get { return (ICommand)GetValue(DragLeaveCommandProperty); }
            set { SetValue(DragLeaveCommandProperty, value); }
        }

        /// <summary>
        /// This handler takes the general DragLeaveEventArgs and not a ListBox-specific type. A
        /// command bound to DragLeaveCommand therefore receives that type as its parameter.
        /// </summary>
        void ListBoxDragDragLeaveManagerExtended_DragLeave(object sender, DragLeaveEventArgs e)
        {
            if (DragLeaveCommand != null && DragLeaveCommand.CanExecute(e))
            {
                DragLeaveCommand.Execute(e);
            }
        }

        #endregion //DragLeave

        #region DragOver

        public static readonly DependencyProperty DragOverCommandProperty =
            DependencyProperty.Register("DragOverCommand", typeof(ICommand), typeof(ListBoxDragDropManagerExtended), null);

        public ICommand DragOverCommand
        {
            get { return (ICommand)GetValue(DragOverCommandProperty); }
            set { SetValue(DragOverCommandProperty, value); }
        }

        void ListBoxDragDragOverManagerExtended_DragOver(object sender, ListBoxDragOverEventArgs e)
        {
            // DragOver fires many times during a drag, so the bound command's CanExecute and
            // Execute run on each of those calls.
            if (DragOverCommand != null && DragOverCommand.CanExecute(e))
            {
                DragOverCommand.Execute(e);
            }
        }

        #endregion //DragOver
    }
}
