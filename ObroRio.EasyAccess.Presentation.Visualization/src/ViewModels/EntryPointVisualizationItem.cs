/*
 * Wraps an EntryPoint entity for binding, exposing its label fields and two UI flags, highlighting
 * and floor-plan placement. MapPosition and IsAssignedToFloorPlan are kept consistent: setting a
 * position sets the flag to whether it is non-null, and clearing the flag drops the position.
 * Setting the flag to true leaves the position as it is.
 */
#region using

using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using System.Collections.Generic;
using ObroRio.EasyAccess.Data.Model.Visualization;

#endregion

namespace ObroRio.EasyAccess.Presentation.Visualization.ViewModels
{
	public class EntryPointVisualizationItem : EntityViewModel<EntryPoint>
    {
		#region Private Fields
		
        private bool isHighlighted;
        private bool isAssignedToFloorPlan;
        private EntryPointMapPosition mapPosition;
        #endregion

        #region Properties

        /// <summary>
        /// Null when there is no entity.
        /// </summary>
        public int? ElectronicComponentId
        {
            get { return this.Entity?.ElectronicComponentId; }
        }
        
        public string EntryPointLabel
        {
            get
            {
                // RoomName "Lab" and DoorNumber "12" give "Lab [12]"; a door number alone gives "
                // [12]"; both empty give an empty string.
                if (!string.IsNullOrEmpty(this.RoomName) || !string.IsNullOrEmpty(this.DoorNumber))
                {
                    return string.Format("{0} [{1}]", this.RoomName, this.DoorNumber);
                }

                return string.Empty;
            }
        }
        
        public string DoorNumber
        {
            get
            {
                if (this.Entity == null)
                {
                    return string.Empty;
                }

                return this.Entity.DoorNumber;
            }
        }

        public string RoomName
        {
            get
            {
                if (this.Entity == null)
                {
                    return string.Empty;
                }

                return this.Entity.RoomName;
            }
        }

        public ICollection<DoorGroup> DoorGroups
        {
            // Null if the entity or its electronic component is null.
            get { return this.Entity?.ElectronicComponent?.DoorGroups; }
        }

        public EntryPointMapPosition MapPosition
        {
	        get { return this.mapPosition; }
	        set
	        {
		        // Only an actual change notifies and updates the flag.
		        if (this.mapPosition != value)
		        {
			        this.mapPosition = value;
			        this.RaisePropertyChanged(() => this.MapPosition);
			        // Assigning null sets the flag false, whose setter assigns null back here, but
			        // the change guard ends that loop.
			        this.IsAssignedToFloorPlan = this.mapPosition != null;
		        }
	        }
        }
        
        public bool IsAssignedToFloorPlan
        {
            get { return this.isAssignedToFloorPlan; }
            set
            {
                if (this.isAssignedToFloorPlan != value)
                {
                    this.isAssignedToFloorPlan = value;
                    this.RaisePropertyChanged(() => this.IsAssignedToFloorPlan);

                    // Only clearing the flag touches the position; the position's own setter then
                    // reasserts false, which the guard ignores.
                    if (!this.isAssignedToFloorPlan)
                    {
	                    this.MapPosition = null;
                    }
                }
            }
        }
        
        public bool IsHighlighted
        {
            get { return this.isHighlighted; }
            set
            {
                if (this.isHighlighted != value)
                {
                    this.isHighlighted = value;
                    this.RaisePropertyChanged(() => this.IsHighlighted);                                        
                }
            }
        }
		
        #endregion

        #region Constructors
        
        /// <summary>
        /// Fields are written directly, so construction raises no property changes; the flag
        /// follows whether a position was passed.
        /// </summary>
        public EntryPointVisualizationItem(EntryPoint entryPoint, EntryPointMapPosition mapPosition = null)
		{
			this.SetEntity(entryPoint);

			this.mapPosition = mapPosition;
			this.isAssignedToFloorPlan = this.mapPosition != null;			
		}

		#endregion
	}
}
