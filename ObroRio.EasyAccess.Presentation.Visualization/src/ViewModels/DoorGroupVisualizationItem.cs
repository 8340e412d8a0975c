/*
 * Wraps a DoorGroup entity for display. It exposes the entity's name and electronic components,
 * and adds a highlight flag that DoorGroupListViewModel sets from entry-point selection.
 */
using System.Collections.Generic;
using GalaSoft.MvvmLight;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;

namespace ObroRio.EasyAccess.Presentation.Visualization.ViewModels
{
    public class DoorGroupVisualizationItem : EntityViewModel<DoorGroup>
    {
        private bool isHighlighted;

        public string DoorGroupName
        {
            get
            {
                return Entity.Name;
            }
        }

        public ICollection<ElectronicComponent> ElectronicComponents
        {
            get
            {
                // The null-conditional access returns null when there is no entity. The highlight
                // loop treats null as having no matching component.
                return Entity?.ElectronicComponents;
            }
        }
        
        public bool IsHighlighted
        {
            get
            {
                return isHighlighted;
            }
            set
            {
                // Notifies only on an actual change. Recomputing the highlights across the whole
                // list raises events only for the groups that flip.
                if (isHighlighted != value)
                {
                    isHighlighted = value;
                    RaisePropertyChanged(() => IsHighlighted);
                }
            }
        }

        public DoorGroupVisualizationItem(DoorGroup doorGroup)
        {
            SetEntity(doorGroup); 
        }
    }
}
