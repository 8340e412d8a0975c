/*
 * Wraps a ComponentStatus entity for data binding and exposes its id, name and description as
 * read-only properties.
 */
using System;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;

namespace ObroRio.EasyAccess.Presentation.Components.ViewModels
{
    public class ComponentStatusItemViewModel : ViewModelBase
    {
        public ComponentStatus Entity { get; private set; }

        public int Id
        {
            get { return Entity.Id; }
        }

        public string Name
        {
            get { return Entity.Name; }
        }

        public string Description
        {
            get { return Entity.Description; }
        }

        public void SetEntity(ComponentStatus componentStatus)
        {
            if (componentStatus == null)
            {
                throw new ArgumentNullException("componentStatus");
            }
            Entity = componentStatus;
		    // Id, Name and Description all read Entity, so this must run before they are read. The
		    // empty property name tells listeners that every property changed, which refreshes all
		    // three at once.
		    RaisePropertyChanged(string.Empty);
        }

    }
}
