/*
 * Imports medium time profiles from XML elements into the data context. It can import them
 * plainly, or, after the main import, only when they link to medium access profiles. Execute and
 * ExecuteNachImport both call DoImport, which reads each matching child element, stamps it with
 * the locking plan id and saves it with its own SaveChanges call. ExecuteNachImport passes a
 * filter that attaches each profile to its access profiles and skips profiles that have none.
 * Register brackets the run with OnBegin and OnEnd, which receive the Counter and FailedCounter
 * totals.
 */
namespace ObroRio.EasyAccess.ImportExport.Common.Operations.Import.StandardAndFocus
{
    using System;
    using System.Linq;
    using System.Xml.Linq;
    using Data.Model.TimeProfiles;
    using Registers;
    using ImportExport.Common.Operations.Import.Common;
    using ImportExport.Common.Serializers.TimeProfiles.StandardFocus;

    /// <summary>
    /// The Medium time profile import operation.
    /// </summary>
    public class MediumTimeProfileOperation : UpgradeDeleteEntitiesOperationBase<MediumTimeProfile>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MediumTimeProfileOperation"/> class.
        /// </summary>
        /// <param name="register">The import register.</param>
        /// <param name="serviceProvider">The <see cref="IImportOperationServiceProvider"/>.</param>
        public MediumTimeProfileOperation(IOperationRegister register, IImportOperationServiceProvider serviceProvider) : base(register, serviceProvider) { }

        /// <inheritdoc />
        public override void Execute(XElement element) => DoImport(element);

        /// <summary>
        /// The optional filter gets each freshly read profile and the context's access profile set.
        /// Returning false skips the element, which then counts as neither imported nor failed.
        /// With a null filter, every element that reads without error is added.
        /// </summary>
        private void DoImport(XElement element, Func<MediumTimeProfile, System.Data.Entity.IDbSet<Data.Model.AccessProfiles.AccessProfile>, bool> processNewProfileFunc = null)
        {
            Register.OnBegin();
            var lockingPlanInfo = ServiceProvider.LockingPlanInfo;
            // The serializer is chosen by the locking plan's philosophy, and its ElementName
            // decides which direct children of the element are read; other children are ignored.
            var mediumTimeProfileXmlSerializer = ServiceProvider.SerializerFactory.Resolve<IMediumTimeProfileXmlSerializer>(lockingPlanInfo.Philosophy);
            var mediumTimeProfileElements = element.Elements(mediumTimeProfileXmlSerializer.ElementName);

            // One unit of work serves the whole loop, so entities from earlier elements stay
            // tracked while later ones are processed.
            using (var unitOfWork = ServiceProvider.UnitOfWorkFactory.CreateImportUnitOfWork())
            {
                var accessProfiles = unitOfWork.Context.AccessProfiles;

                foreach (var mediumTimeProfileXElement in mediumTimeProfileElements)
                {
                    MediumTimeProfile mediumTimeProfile = null;
                    try
                    {
                        mediumTimeProfile = mediumTimeProfileXmlSerializer.ReadEntity(mediumTimeProfileXElement);
                        mediumTimeProfile.LockingplanId = lockingPlanInfo.Id;

                        if (processNewProfileFunc != null && !processNewProfileFunc(mediumTimeProfile, accessProfiles)) continue;

                        unitOfWork.SetEntityState(mediumTimeProfile, System.Data.Entity.EntityState.Added);
                        // Saving per element keeps a failure local to its own profile: with five
                        // elements and the third failing, Counter rises by four and FailedCounter
                        // by one.
                        unitOfWork.SaveChanges();
                        Counter++;
                    }
                    catch (Exception ex)
                    {
                        // A failing element is counted and reported, and the loop carries on with
                        // the next element.
                        // The time zones added along with the failed profile are detached too; a zone
                        // left tracked would be saved later without its profile.
                        if (mediumTimeProfile != null)
                        {
                            mediumTimeProfile.TimeZones.ToList().ForEach(tz => unitOfWork.SetEntityState(tz, System.Data.Entity.EntityState.Detached));
                            unitOfWork.SetEntityState(mediumTimeProfile, System.Data.Entity.EntityState.Detached);
                        }
                        FailedCounter++;
                        Register.OnFailure(ex);
                    }
                }
            }
            Register.OnEnd(Counter, FailedCounter);
        }

        /// <inheritdoc />
        public override void ExecuteNachImport(XElement element)
            => DoImport(element, 
            (mediumTimeProfile, accessProfiles) =>
            {
                // The access profile ids are looked up in shared data by the time profile's name,
                // not by its id.
                var mediaApIds = ServiceProvider.SharedData.GetMediaAccessProfileIdsForTimeProfile(mediumTimeProfile.Name);
                if (!mediaApIds.Any()) return false;
                // Only access profiles in this operation's LockingPlanId with owner type Medium
                // and an id from that list qualify.
                var mediaAPs = accessProfiles.Where(a => a.LockingplanId == LockingPlanId && a.OwnerTypeId == Data.Model.AccessProfiles.AccessProfileOwnerType.Medium && mediaApIds.Contains(a.Id)).ToArray();
                if (!mediaAPs.Any()) return false;

                foreach (var mAP in mediaAPs)
                {
                    // These access profiles come from the same context as the profile, so the
                    // SaveChanges in DoImport stores the new link together with the added profile.
                    mAP.MediumTimeProfile = mediumTimeProfile;
                }

                return true;
            });

        /// <inheritdoc />
        protected override System.Data.Entity.IDbSet<MediumTimeProfile> GetDbSet(Data.DataLayer.Contexts.ISoltaTra context) => context.MediaTimeProfiles;

    }
}
