/*
 * Serves read-only lookups for mass-editing the electronic components of one locking plan. Each
 * query method opens its own unit of work from the factory and materializes its results with
 * ToList before the unit of work is disposed, so callers get fully loaded, detached lists. The two
 * status lookup tables are loaded once, shared by all instances, and handed out as copies. The
 * detail query runs several separate queries and joins their results in memory.
 */
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

using ObroRio.EasyAccess.Data.DataLayer.Repositories;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.Model.Helpers;
using ObroRio.EasyAccess.Data.Model.Media;
using ObroRio.EasyAccess.Data.ReadStore.Components.Common;
using ObroRio.EasyAccess.Data.ReadStore.Components.Models.MassEdit.FocusPro;

using System.Data.Entity;

namespace ObroRio.EasyAccess.Data.ReadStore.Components.FocusPro
{
	public class FocusProElectronicComponentMassEditQuery : MassEditQuery, IFocusProElectronicComponentMassEditQuery
	{
		/// <summary>
		/// Shared id-to-name tables, filled once by the static constructor.
		/// </summary>
		private static readonly Dictionary<int, string> PreloadedBatteryOffStatues;
		private static readonly Dictionary<int, string> PreloadedValidationModes;

		static FocusProElectronicComponentMassEditQuery()
		{
			PreloadedBatteryOffStatues = StaticTableHelper.GetTableIdToNameMapping(typeof (BatteryOffStatus));
			PreloadedValidationModes = StaticTableHelper.GetTableIdToNameMapping(typeof (ValidationMode));
		}
		
		public FocusProElectronicComponentMassEditQuery(IUnitOfWorkFactory uowFactory) : base(uowFactory)
		{
		}

		public IEnumerable<Model.Components.DoorGroup> GetDoorGroupsInCurrentLockingPlan(int lockingPlanId)
		{
			using (var uow = UowFactory.Create())
			{
				// ToList runs the query while the context is still open; a deferred query would
				// run only after disposal and fail.
				return uow.Context.DoorGroups.Where(dogr => dogr.LockingplanId == lockingPlanId).ToList();
			}
		}

		public IEnumerable<Model.Media.ElectronicMediumBase> GetElectronicMediaForDialogList(int lockingPlanId)
		{
			using (var uow = UowFactory.Create())
			{
				// Designation and Person are loaded eagerly because lazy loading cannot work once
				// the unit of work is disposed.
				return
					uow.Context.ElectronicMedia.Where(v => v.LockingplanId == lockingPlanId)
						.Include(h => h.Designation).Include(p => p.Person).ToList();
			}
		}

		public Dictionary<int, string> GetBatteryOffStates()
		{
			// A new dictionary is returned, so callers can change it without altering the shared
			// static table.
			return PreloadedBatteryOffStatues.ToDictionary(e => e.Key, e => e.Value);
		}

		public Dictionary<int, string> GetValidationModes()
		{
			return PreloadedValidationModes.ToDictionary(e => e.Key, e => e.Value);
		}

		public IEnumerable<FocusProMechatronicComponent> GetAllElectronicComponentsWithDetails(int lockingPlanId)
		{
			using (var uow = UowFactory.Create())
			{
				// The hierarchies are loaded untracked with three levels of parents, so the parent
				// chain stays readable after disposal.
				var hierarchies = uow.Context.Hierarchies.AsNoTracking()
					.Include(h => h.Parent.Parent.Parent)
					.Where(h => h.LockingplanId == lockingPlanId)
					.ToList();

				// Left join: a component with no entry point yields one row with a null
				// EntryPoint, and a component with two entry points yields two rows.
				var componentsWithEntryPoints = (from ec in uow.Context.ElectronicComponents
					join ep in uow.Context.EntryPoints on ec.Id equals ep.ElectronicComponentId into eps
					where ec.LockingplanId == lockingPlanId
					from ep in eps.DefaultIfEmpty()
					select new { ElectronicComponent = ec, EntryPoint = ep }).ToList();

				// Uses the same plan filter as the join, so the lookups below find every component
				// id; a component with no denied media maps to an empty array.
				var deniedMediaByComponent = uow.Context.ElectronicComponents
					.Where(m => m.LockingplanId == lockingPlanId)
					.Select(c => new { EcId = c.Id, DeniedMedia = c.DeniedMedia.Select(m => m.Id) })
					.ToDictionary(v => v.EcId, v => v.DeniedMedia.ToArray());

				var doorGroupsByComponent = uow.Context.ElectronicComponents
					.Where(m => m.LockingplanId == lockingPlanId)
					.Select(c => new { EcId = c.Id, DoorGroups = c.DoorGroups.Select(d => d.Id) })
					.ToDictionary(v => v.EcId, v => v.DoorGroups.ToArray());

				var result = new List<FocusProMechatronicComponent>();
				foreach (var item in componentsWithEntryPoints)
				{
					var element = new FocusProMechatronicComponent
					{
						ElectronicComponent = item.ElectronicComponent,
						EntryPoint = item.EntryPoint,
						DeniedMedia = deniedMediaByComponent[item.ElectronicComponent.Id],
						DoorGroups = doorGroupsByComponent[item.ElectronicComponent.Id]
					};

					if (element.EntryPoint != null)
					{
						// Matched against the plan's hierarchy list in memory; this is null when
						// no hierarchy has that id.
						element.EntryPoint.Hierarchy = hierarchies.FirstOrDefault(h => h.Id == element.EntryPoint.HierarchyId);
					}

					result.Add(element);
				}

				return result;
			}
		}
	}
}
