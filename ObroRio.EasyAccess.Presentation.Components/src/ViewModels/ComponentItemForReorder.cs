/*
 * Wraps one mechanical component, plus an optional entry point, as a row for a reorder grid. The
 * row exposes read-only display values taken from those two objects. It also keeps an editable
 * order number that starts as a copy of the component's own order number. Edits raise change
 * notification through the base Set helper and change only the row's copy, so the original value
 * stays readable for comparison.
 */
namespace ObroRio.EasyAccess.Presentation.Components.ViewModels
{
    using System;
    using ObroRio.EasyAccess.Data.Model.Components;
    using ObroRio.EasyAccess.Presentation.Common.ViewModels;

    ///--------------------------------------------------------------------------
    /// <summary>
    ///   View-model component for entries reordering in ElectronicComponenents grid.
    /// </summary>
    ///--------------------------------------------------------------------------
    public class ComponentItemForReorder : ViewModelBase
    {
        private readonly MechanicalComponent component;
        private readonly EntryPoint entrypoint;
        /// <summary>
        /// Working copy of the order. The shown code never writes it back to the component.
        /// </summary>
        private int orderNumber;

        public ComponentItemForReorder(MechanicalComponent component, EntryPoint entrypoint)
        {
            // Only the component is required; a null entry point is accepted and makes
            // RoomDescription and DoorNumber return empty strings.
            if (component == null)
            {
                throw new ArgumentNullException(nameof(component));
            }

            this.component = component;
            this.entrypoint = entrypoint;
            this.orderNumber = this.component.OrderNumber;
        }

        public Component Component => this.component;

        public int Id => this.component.Id;

        public int LockingPlanId => this.component.LockingplanId;

        public string RoomDescription
        {
            get
            {
                if(entrypoint != null)
                {
                    return this.entrypoint.RoomName;
                }

                return string.Empty;
            }
        }

        public string Position
        {
            get
            {
                // A component without a concept position falls back to its foreign position, which
                // may itself be null.
                if (this.component.ConceptPosition == null)
                {
                    return this.component.ForeignPosition;
                }

                return this.component.ConceptPosition.Position;
            }
        }

        public string DoorNumber
        {
            get
            {
                if (entrypoint != null)
                {
                    return entrypoint.DoorNumber;
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Reads the component each time rather than the working copy: after setting OrderNumber to
        /// 5 on a component whose order is 2, this still returns 2.
        /// </summary>
        public int OriginalOrderNumber => this.component.OrderNumber;


        public int OrderNumber
        {
            get => this.orderNumber;
            // The property is passed by expression so the base helper can name it in the change
            // notification.
            set => Set(() => this.OrderNumber, ref this.orderNumber, value);
        }
    }
}
