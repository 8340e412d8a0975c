/*
 * Applies initialization medium data from XML child elements to the media already stored for the
 * current locking plan; the serializer updates the medium that matches an element, or returns null
 * when none does. Execute saves each update directly and adds to the inherited counters.
 * ExecuteNachImport saves through SaveAndTrackChanges, warns on unmatched elements and reports its
 * own totals to the register.
 */
using System.Linq;
using System.Xml.Linq;
using ObroRio.EasyAccess.Data.Model.Media;
using ObroRio.EasyAccess.ImportExport.Common.Operations.Import.Common;
using ObroRio.EasyAccess.ImportExport.Common.Registers;
using ObroRio.EasyAccess.ImportExport.Common.Serializers.Media;
using System;

namespace ObroRio.EasyAccess.ImportExport.Common.Operations.Import.AllPhilosophies
{
	public class InitializationMediumOperation : ImportOperation
	{
		public InitializationMediumOperation(IOperationRegister register, IImportOperationServiceProvider serviceProvider) : base(register, serviceProvider)
		{
		}

		public override void Execute( XElement element )
		{
			var serializer = this.ServiceProvider.SerializerFactory.Resolve<IInitializationMediumXmlSerializer>();

			// One unit of work serves every element, so entities changed by earlier elements stay
			// tracked while later elements are saved.
			using ( var unitOfWork = this.ServiceProvider.UnitOfWorkFactory.CreateImportUnitOfWork() )
			{
				var existingMedia = unitOfWork.Context.Media.OfType<InitializationMedium>().Where( m => m.LockingplanId == this.LockingPlanId ).ToList();

				foreach ( XElement item in element.Elements( serializer.ElementName ) )
				{
					InitializationMedium medium = null;
					try
					{
						medium = serializer.UpdateMedium( existingMedia, item );
						if ( medium == null )
						{
							// Unmatched elements are skipped with no warning and no count.
							continue;
						}
						unitOfWork.SetEntityState( medium, System.Data.Entity.EntityState.Modified );
						unitOfWork.SaveChanges();
						this.Counter++;
					}
					catch ( Exception ex )
					{
						if ( medium != null )
						{
							// Setting the failed medium back to Unchanged stops the next
							// SaveChanges in the shared unit of work from trying to save its
							// rejected changes again.
							unitOfWork.SetEntityState( medium, System.Data.Entity.EntityState.Unchanged );
						}
						this.Register.OnFailure( ex );
						FailedCounter++;
					}
				}
			}
		}

		public override void ExecuteNachImport( XElement element )
		{
			int allCounter = 0;
			// OnEnd reports these local counters rather than the inherited ones, and allCounter
			// counts only media that were saved.
			int failedCounter = 0;
			this.Register.OnBegin();

			var serializer = this.ServiceProvider.SerializerFactory.Resolve<IInitializationMediumXmlSerializer>();

			using ( var unitOfWork = this.ServiceProvider.UnitOfWorkFactory.CreateImportUnitOfWork() )
			{
				var existingMedia = unitOfWork.Context.Media.OfType<InitializationMedium>().Where( m => m.LockingplanId == this.LockingPlanId ).ToList();

				foreach ( XElement item in element.Elements( serializer.ElementName ) )
				{
					InitializationMedium medium = null;
					try
					{
						medium = serializer.UpdateMedium( existingMedia, item );
						if ( medium != null )
						{
							this.SaveAndTrackChanges( unitOfWork );
							allCounter++;
						}
						else
						{
							// Unmatched elements are counted neither as saved nor as failed.
							this.Register.Warn( "No initialization media for element." );
						}
					}
					catch ( Exception ex )
					{
						if ( medium != null )
						{
							unitOfWork.SetEntityState( medium, System.Data.Entity.EntityState.Unchanged );
						}
						this.Register.OnFailure( ex );
						failedCounter++;
					}
				}
			}
			this.Register.OnEnd( allCounter, failedCounter );
		}
	}
}
