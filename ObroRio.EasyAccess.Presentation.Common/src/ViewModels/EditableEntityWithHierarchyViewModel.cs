using GalleTec.Utility.Core.Collections;
using ObroRio.EasyAccess.Common.Core.Helpers;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Data.DataLayer.Facades;
using ObroRio.EasyAccess.Data.Model;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.Model.Visualization;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ObroRio.EasyAccess.Presentation.Common.ViewModels
{
	/// <summary>
	/// Represents base class for ViewModels of editable entities with hierarchy
	/// </summary>
	/// <typeparam name="TEntity">Entity type</typeparam>
	public abstract class EditableEntityWithHierarchyViewModel<TEntity> : EditableEntityViewModel<TEntity>, IEditableEntityWithHierarchyViewModel
		where TEntity : class, IEntityWithHierarchy<int>
	{
		/// <summary>
		/// Entry point position manager
		/// </summary>
		protected readonly IEntryPointMapPositionManager EntryPointPositionManager;

		/// <summary>
		/// Gets selected property name
		/// </summary>
		public string PropertyName
		{
			get => propertyName;
			private set
			{
				propertyName = value;
				RaisePropertyChanged( () => PropertyName );
			}
		}

		/// <summary>
		/// Gets selected building name
		/// </summary>
		public string BuildingName
		{
			get => buildingName;
			private set
			{
				buildingName = value;
				RaisePropertyChanged( () => BuildingName );
			}
		}

		/// <summary>
		/// Gets selected floor name
		/// </summary>
		public string FloorName
		{
			get => floorName;
			private set
			{
				floorName = value;
				RaisePropertyChanged( () => FloorName );
			}
		}

		/// <summary>
		/// Gets selected tenant company name
		/// </summary>
		public string TenantCompany
		{
			get => tenantCompany;
			private set
			{
				tenantCompany = value;
				RaisePropertyChanged( () => TenantCompany );
			}
		}

		/// <summary>
		/// Gets available property list
		/// </summary>
		public IEnumerable<HierarchyItem> AvailableProperties
		{
			get => availablePropertyList;
			private set
			{
				availablePropertyList = value;
				RaisePropertyChanged( () => AvailableProperties );
			}
		}

		/// <summary>
		/// Gets available building list
		/// </summary>
		public IEnumerable<HierarchyItem> AvailableBuildings
		{
			get => availableBuildingList;
			private set
			{
				availableBuildingList = value;
				RaisePropertyChanged( () => AvailableBuildings );
			}
		}

		/// <summary>
		/// Gets available floor list
		/// </summary>
		public IEnumerable<HierarchyItem> AvailableFloors
		{
			get => availableFloorList;
			private set
			{
				availableFloorList = value;
				RaisePropertyChanged( () => AvailableFloors );
			}
		}

		/// <summary>
		/// Gets available tenant company list
		/// </summary>
		public IEnumerable<HierarchyItem> AvailableCompanies
		{
			get => availableCompanyList;
			private set
			{
				availableCompanyList = value;
				RaisePropertyChanged( () => AvailableCompanies );
			}
		}

		/// <summary>
		/// Gets or sets selected property id
		/// </summary>
		public int? PropertyId
		{
			get => propertyId;
			set
			{
				// Ignored until SetAvailableHierarchyTree enables editing and while OnSetEntity
				// loads an entity, so bound controls pushing values during a load do not rewrite
				// Entity.HierarchyId.
				if ( allowHierarchyEdititing && propertyId != value )
				{
					propertyId = value;

					RaisePropertyChanged( () => PropertyId );

					// Searches the whole flat tree. A null or unknown id gives an empty name.
					Hierarchy property = planHierarchyTree.FirstOrDefault( h => h.Id == value );
					PropertyName = property == null ? string.Empty : property.Name;

					// Reset dependent properties
					BuildingName = string.Empty;
					FloorName = string.Empty;
					TenantCompany = string.Empty;

					// Backing fields are cleared directly so the lower setters do not cascade or
					// call UpdateEntityHierarchy again, and their notifications are raised by
					// hand.
					buildingId = null;
					RaisePropertyChanged( () => BuildingId );

					floorId = null;
					RaisePropertyChanged( () => FloorId );

					companyId = null;
					RaisePropertyChanged( () => CompanyId );

					// Reset hierarchy lists
					ResetHierarchyLists( 1 );

					// Update hierarchy
					UpdateEntityHierarchy();
				}
			}
		}

		/// <summary>
		/// Gets or sets selected building id
		/// </summary>
		public int? BuildingId
		{
			get => buildingId;
			set
			{
				// Same guard as PropertyId. Only floor and company are reset here, and level 2
				// rebuilds floors and companies from the new building.
				if ( allowHierarchyEdititing && buildingId != value )
				{
					buildingId = value;

					RaisePropertyChanged( () => BuildingId );

					Hierarchy building = planHierarchyTree.FirstOrDefault( h => h.Id == value );
					BuildingName = building == null ? string.Empty : building.Name;

					FloorName = string.Empty;
					TenantCompany = string.Empty;

					floorId = null;
					RaisePropertyChanged( () => FloorId );

					companyId = null;
					RaisePropertyChanged( () => CompanyId );

					// Reset hierarchy lists
					ResetHierarchyLists( 2 );

					// Update hierarchy
					UpdateEntityHierarchy();
				}
			}
		}

		/// <summary>
		/// Gets or sets selected floor id
		/// </summary>
		public int? FloorId
		{
			get => floorId;
			set
			{
				// Only the company below a floor depends on it, so level 3 rebuilds just the
				// company list.
				if ( allowHierarchyEdititing && floorId != value )
				{
					floorId = value;

					RaisePropertyChanged( () => FloorId );

					Hierarchy floor = planHierarchyTree.FirstOrDefault( h => h.Id == value );
					FloorName = floor == null ? string.Empty : floor.Name;

					TenantCompany = string.Empty;

					companyId = null;
					RaisePropertyChanged( () => CompanyId );

					// Reset hierarchy lists
					ResetHierarchyLists( 3 );

					// Update hierarchy
					UpdateEntityHierarchy();
				}
			}
		}

		/// <summary>
		/// Gets or sets selected tenant company id
		/// </summary>
		public int? CompanyId
		{
			get => companyId;
			set
			{
				// Unlike the other setters there is no equality check, so re-selecting the same
				// company still notifies and rewrites Entity.HierarchyId. Nothing sits below it to
				// reset.
				if ( allowHierarchyEdititing )
				{
					companyId = value;
					RaisePropertyChanged( () => CompanyId );

					Hierarchy tenant = planHierarchyTree.FirstOrDefault( h => h.Id == value );
					TenantCompany = tenant == null ? string.Empty : tenant.Name;

					// Update hierarchy
					UpdateEntityHierarchy();
				}
			}
		}

		/// <summary>
		/// Sets plan hierarchy tree
		/// </summary>
		/// <param name="hierarchyList">Plan hierarchy list</param>
		public void SetAvailableHierarchyTree( IEnumerable<Hierarchy> hierarchyList )
		{
			if ( hierarchyList == null )
			{
				throw new ArgumentNullException( nameof( hierarchyList ) );
			}

			// Flat list of every level. Level 0 items become the property choices.
			planHierarchyTree = hierarchyList.CastToList();
			AvailableProperties = planHierarchyTree.Where( h => h.GetHierarchyLevel() == 0 ).Select( h => new HierarchyItem( h ) ).ToList();
			// Uses the ids loaded by OnSetEntity, so this must follow SetEntity for the building,
			// floor and company lists to match the entity.
			ResetHierarchyLists( 1 );

			// Enabled last, after the lists exist. OnSetEntity turns it off again, so this must be
			// called after every SetEntity.
			allowHierarchyEdititing = true;
		}

		/// <summary>
		/// Cleans up hierarchy lists
		/// </summary>
		public void HierarchyListCleanup()
		{
			// After this the setters are ignored, and ApplyHierarchyChange must not be called
			// because the tree is gone.
			allowHierarchyEdititing = false;
			planHierarchyTree = null;
			availablePropertyList = null;
			availableBuildingList = null;
			availableFloorList = null;
			availableCompanyList = null;
		}

		/// <summary>
		/// Apply hierarchy changes
		/// </summary>
		public void ApplyHierarchyChange()
		{
			// A null or unknown HierarchyId gives null, which deletes any map position below.
			Hierarchy newHierarchyTree = planHierarchyTree.FirstOrDefault( h => h.Id == Entity.HierarchyId );

			// No stored position for this entity means there is nothing to keep or delete.
			Tuple<EntryPointMapPosition, Hierarchy> entryPointPosition = EntryPointPositionManager.GetEntryPointPosition( Id );
			if ( entryPointPosition == null )
			{
				return;
			}

			if ( newHierarchyTree != null )
			{
				// If there is any floor map position then delete it if new hierarchy is different then floor map
				Hierarchy floorHierarchyTree = newHierarchyTree;
				bool foundNewFloorMap = false;

				// Walks up through Parent from the new node. The position is kept if its hierarchy
				// is the new node or an ancestor. Example: position on floor 7, new tenant 12
				// under floor 7 keeps it; moving to building 3 above floor 7 deletes it.
				while ( floorHierarchyTree != null && !foundNewFloorMap )
				{
					foundNewFloorMap = floorHierarchyTree.Id == entryPointPosition.Item2.Id;
					floorHierarchyTree = floorHierarchyTree.Parent;
				}

				if ( !foundNewFloorMap )
				{
					EntryPointPositionManager.DeleteEntryPointMapPosition( entryPointPosition.Item1 );
				}
			}
			else
			{
				// If there is any floor map position then delete it
				EntryPointPositionManager.DeleteEntryPointMapPosition( entryPointPosition.Item1 );
			}
		}

		/// <summary>
		/// Called end-user when entity has been set
		/// </summary>
		/// <param name="newEntity">new entity</param>
		protected override void OnSetEntity( TEntity newEntity )
		{
			// Disabled before the ids are loaded, so that no setter cascade runs during the load.
			allowHierarchyEdititing = false;
			base.OnSetEntity( newEntity );

			Hierarchy hierarchy = newEntity.Hierarchy.GetHierarchyAtLevel( 0 );
			// Backing fields are set directly so the loaded ids do not reset lower levels or
			// change HierarchyId.
			propertyId = hierarchy?.Id;
			PropertyName = hierarchy == null ? string.Empty : hierarchy.Name;

			hierarchy = newEntity.Hierarchy.GetHierarchyAtLevel( 1 );
			buildingId = hierarchy?.Id;
			BuildingName = hierarchy == null ? string.Empty : hierarchy.Name;

			hierarchy = newEntity.Hierarchy.GetHierarchyAtLevel( 2 );
			floorId = hierarchy?.Id;
			FloorName = hierarchy == null ? string.Empty : hierarchy.Name;

			hierarchy = newEntity.Hierarchy.GetHierarchyAtLevel( 3 );
			companyId = hierarchy?.Id;
			TenantCompany = hierarchy == null ? string.Empty : hierarchy.Name;
		}

		/// <summary>
		/// Sets entity hierarchy id to the most-specific hierarchy
		/// </summary>
		private void UpdateEntityHierarchy()
		{
			// The most specific non-null id wins. Example: property 1, building 3, floor null
			// gives HierarchyId 3. If all are null, HierarchyId becomes null.
			if ( companyId != null )
			{
				Entity.HierarchyId = companyId;
			}
			else if ( floorId != null )
			{
				Entity.HierarchyId = floorId;
			}
			else if ( buildingId != null )
			{
				Entity.HierarchyId = buildingId;
			}
			else
			{
				Entity.HierarchyId = propertyId;
			}
		}

		/// <summary>
		/// Rebuilds every list below the given level: 1 rebuilds buildings, floors and companies,
		/// while 3 rebuilds only companies. A null parent id yields a null list, not an empty one.
		/// </summary>
		private void ResetHierarchyLists( int hierarchyLevel )
		{
			if ( hierarchyLevel <= 1 )
			{
				AvailableBuildings = propertyId != null ? planHierarchyTree.Where( h => h.ParentId == propertyId.Value ).Select( h => new HierarchyItem( h ) ).ToList() : null;
			}

			if ( hierarchyLevel <= 2 )
			{
				AvailableFloors = buildingId != null ? planHierarchyTree.Where( h => h.ParentId == buildingId.Value ).Select( h => new HierarchyItem( h ) ).ToList() : null;
			}

			if ( hierarchyLevel <= 3 )
			{
				AvailableCompanies = floorId != null ? planHierarchyTree.Where( h => h.ParentId == floorId.Value ).Select( h => new HierarchyItem( h ) ).ToList() : null;
			}
		}

		private string propertyName;
		private string buildingName;
		private string floorName;
		private string tenantCompany;

		private int? propertyId;
		private int? buildingId;
		private int? floorId;
		private int? companyId;

		private List<Hierarchy> planHierarchyTree;
		private IEnumerable<HierarchyItem> availablePropertyList;
		private IEnumerable<HierarchyItem> availableBuildingList;
		private IEnumerable<HierarchyItem> availableFloorList;
		private IEnumerable<HierarchyItem> availableCompanyList;

		private bool allowHierarchyEdititing;

		protected EditableEntityWithHierarchyViewModel( IEntityManipulator<TEntity, int> manipulator, IUnitOfWorkService unitOfWork,
			IUiServicesFacade uiServicesFacade, IEntryPointMapPositionManager entryPointPositionManager, ViewModelParameters viewModelParameters = null )
			: base( manipulator, unitOfWork, uiServicesFacade, viewModelParameters )
		{
			EntryPointPositionManager = entryPointPositionManager;
		}
	}
}
