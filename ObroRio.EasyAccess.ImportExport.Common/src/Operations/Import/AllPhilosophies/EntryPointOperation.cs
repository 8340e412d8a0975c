/*
 * Imports entry points from XML child elements into the current locking plan and links each one to
 * a mechanical and an electronic component, found by the cylinder number and cylinder code read
 * from the element. Both public methods call DoImport. DoImport loads component lookups and the
 * links of existing entry points once, then reads, resolves and saves each element in its own unit
 * of work. The follow-up variant keeps only elements that resolve to a component and numbers them
 * after the plan's existing entry points.
 */
using System.Linq;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.ImportExport.Common.Operations.Import.Common;
using ObroRio.EasyAccess.ImportExport.Common.Registers;
using ObroRio.EasyAccess.ImportExport.Common.Serializers.Components;
using ObroRio.EasyAccess.Data.DataLayer.UnitOfWorks.Imports;
using System.Collections.Generic;
using System.Xml.Linq;
using System;

namespace ObroRio.EasyAccess.ImportExport.Common.Operations.Import.AllPhilosophies
{
	public class EntryPointOperation : ImportOperation
	{
		public EntryPointOperation(IOperationRegister register, IImportOperationServiceProvider serviceProvider) : base(register, serviceProvider)
		{
		}

		public override void Execute( XElement element )
		{
			// Accepts every element, even one with no resolved component, and keeps the order
			// number the serializer read.
			this.DoImport( element, this.LockingPlanId, ( elecCompId, mechCompId ) => true, false );
		}

		public override void ExecuteNachImport( XElement element )
		{
			// Skips elements where neither component resolves, and appends the new entries after
			// the highest existing order number.
			this.DoImport( element, this.LockingPlanId, ( elecCompId, mechCompId ) => elecCompId.HasValue || mechCompId.HasValue, true );
		}

		/// <summary>
		/// canInsertEvaluator receives the electronic id first, then the mechanical id; elements it
		/// rejects are skipped without being counted.
		/// </summary>
		private void DoImport( XElement element, int planId, Func<int?, int?, bool> canInsertEvaluator, bool insertNewItemsAtTheEnd )
		{
			int maxOrderNumber = 0;
			int allCounter = 0;
			this.Register.OnBegin();

			var serializer = this.ServiceProvider.SerializerFactory.Resolve<IEntryPointXmlSerializer>();

			if ( insertNewItemsAtTheEnd )
			{
				using ( var unitOfWork = this.ServiceProvider.UnitOfWorkFactory.CreateImportUnitOfWork() )
				{
					// DefaultIfEmpty makes a plan with no entry points yield 0 instead of making
					// Max throw.
					maxOrderNumber = unitOfWork.Context.EntryPoints.Where( e => e.LockingplanId == planId ).DefaultIfEmpty().Max( ep => ep == null ? 0 : ep.OrderNumber );
				}
			}

			serializer.SetLockingPlanId( planId );

			Dictionary<int, int> mechanicalComponentIdCylinderNumbers;
			Dictionary<int, int> electronicComponentIdCylinderCodes;
			Tuple<int?, int?>[] existingEntryPoints;

			using ( var unitOfWork = this.ServiceProvider.UnitOfWorkFactory.CreateImportUnitOfWork() )
			{
				// Keys are cylinder numbers and codes, and ToDictionary throws if two components
				// of the plan share one, which stops the import before any element is read.
				mechanicalComponentIdCylinderNumbers = unitOfWork.Context.MechanicalComponents.Where( c => c.LockingplanId == planId ).ToDictionary( mc => mc.CylinderNumber, mc => mc.Id );
				electronicComponentIdCylinderCodes = unitOfWork.Context.ElectronicComponents.Where( c => c.LockingplanId == planId ).ToDictionary( mc => mc.CylinderCode, mc => mc.Id );
				var entryPoints = unitOfWork.Context.EntryPoints.Where( ep => ep.LockingplanId == planId );
				// Item1 holds the mechanical id and Item2 the electronic id; the check below uses
				// them to skip elements whose components are already linked.
				existingEntryPoints = entryPoints.Select( ep => new { ep.MechanicalComponentId, ep.ElectronicComponentId } ).ToArray().Select( t => Tuple.Create( t.MechanicalComponentId, t.ElectronicComponentId ) ).ToArray();
			}
			foreach ( XElement item in element.Elements( serializer.ElementName ) )
			{
				using ( var unitOfWork = this.ServiceProvider.UnitOfWorkFactory.CreateImportUnitOfWork() )
				{
					try
					{
						serializer.SetAvailableHierarchy( unitOfWork.Context.Hierarchies.Where( h => h.LockingplanId == planId ).ToList() );
						EntryPoint entryPoint = serializer.ReadEntity( item );
						entryPoint.LockingplanId = planId;
						if ( insertNewItemsAtTheEnd )
						{
							// allCounter grows for saved and failed elements but not for skipped
							// ones. With a maximum of 5, the first saved element gets 6, and a
							// failed second element takes 7, so the next saved one gets 8.
							entryPoint.OrderNumber = maxOrderNumber + allCounter + 1;
						}

						var cylNumber = serializer.GetCylinderNumber( item );
						var cylCode = serializer.GetCylinderCode( item );
						// A missing or zero number gives null, and the cast to int? makes
						// FirstOrDefault return null rather than 0 when no component matches.
						int? mechCompId = cylNumber.HasValue && cylNumber != 0 ? mechanicalComponentIdCylinderNumbers.Where( c => c.Key == cylNumber ).Select( c => c.Value as int? ).FirstOrDefault() : default;
						// Only positive numbers with no match raise a warning.
						if ( cylNumber is not null && cylNumber.Value > 0 &&  mechCompId is null)
						{
							this.Register.Warn( "Warning : Mechanical component with number {0} not found!", cylNumber.Value );
						}
						int? elecCompId = cylCode.HasValue && cylCode != 0 ? electronicComponentIdCylinderCodes.Where( c => c.Key == cylCode ).Select( c => c.Value as int? ).FirstOrDefault() : default;
						if ( cylCode is not null && cylCode.Value > 0 && elecCompId is null )
						{
							this.Register.Warn( "Warning : Electronic component with number {0} not found!", cylCode.Value );
						}
						if ( !canInsertEvaluator( elecCompId, mechCompId ) )
						{
							continue;
						}
						entryPoint.MechanicalComponentId = mechCompId;
						entryPoint.ElectronicComponentId = elecCompId;
						// An element is skipped if any existing entry point already uses either of
						// its resolved components; if neither resolves, nothing matches and the
						// element is inserted.
						if ( existingEntryPoints.Any( e => ( elecCompId.HasValue && e.Item2 == elecCompId ) || ( mechCompId.HasValue && e.Item1 == mechCompId ) ) )
						{
							continue;
						}
						unitOfWork.SetEntityState( entryPoint, System.Data.Entity.EntityState.Added );
						unitOfWork.SaveChanges();
					}
					catch ( Exception ex )
					{
						this.Register.OnFailure( ex );
						// A failed element still advances allCounter below.
						FailedCounter++;
					}
					allCounter++;
				}
			}
			this.Register.OnEnd( allCounter, FailedCounter );
		}
	}
}
