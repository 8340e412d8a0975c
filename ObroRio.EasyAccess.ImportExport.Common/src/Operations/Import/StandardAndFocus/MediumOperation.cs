/*
 * Imports media from XML into a locking plan, and for every standard-use electronic medium it also
 * creates an access profile that belongs to that medium alone. Execute reads the media elements in
 * batches of 100. It skips any SeaId already stored, applies rules based on key type, and saves
 * each batch in its own unit of work. ExecuteNachImport creates two per-run collections, runs the
 * base import, and then publishes what the hooks collected: the new medium codes with their access
 * profile ids, and the access profiles still waiting for a time profile. The hooks write to those
 * collections, so they must only run inside ExecuteNachImport, after the collections exist.
 */
#region

using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Xml.Linq;
using GalleTec.Utility.Core.Collections;
using ObroRio.EasyAccess.Common.Core.Helpers;
using ObroRio.EasyAccess.Data.DataLayer.UnitOfWorks.Imports;
using ObroRio.EasyAccess.Data.Model.AccessProfiles;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.Model.Extensions;
using ObroRio.EasyAccess.Data.Model.Media;
using ObroRio.EasyAccess.Data.Model.TimeProfiles;
using ObroRio.EasyAccess.ImportExport.Common.Operations.Import.Common;
using ObroRio.EasyAccess.ImportExport.Common.Registers;
using ObroRio.EasyAccess.ImportExport.Common.Serializers.Media;

#endregion

namespace ObroRio.EasyAccess.ImportExport.Common.Operations.Import.StandardAndFocus
{
    public class MediumOperation : MediumOperationBase
    {
        public MediumOperation(IOperationRegister register, IImportOperationServiceProvider serviceProvider) : base(register, serviceProvider)
        {
        }

        /// <summary>
        /// Returns true only when the article has key type 2 or 3. A missing key type counts as not
        /// allowed, so KeyTypeId 1 or null gives false.
        /// </summary>
        protected bool IsMediumTimeProfileAllowed(StandardUseElectronicMedium medium)
        {
            var allowedArticleTypes = new[] { 2, 3 };
            return medium.Article.KeyTypeId.HasValue && allowedArticleTypes.Contains(medium.Article.KeyTypeId.Value);
        }

        /// <summary>
        /// Uses the same key types as time profiles. When this returns false, callers overwrite
        /// both dates with nullable dates.
        /// </summary>
        protected bool IsStartEndDateAllowed(StandardUseElectronicMedium medium)
        {
            var allowedArticleTypes = new[] { 2, 3 };
            return medium.Article.KeyTypeId.HasValue && allowedArticleTypes.Contains(medium.Article.KeyTypeId.Value);
        }

        /// <summary>
        /// Only key type 3 keeps event and battery-status collection. For example, key type 2
        /// returns false and both flags are cleared.
        /// </summary>
        protected bool AreNetFunctionsAllowed(StandardUseElectronicMedium medium)
        {
            return medium.Article.KeyTypeId.HasValue && medium.Article.KeyTypeId.Value == 3;
        }

        /// <summary>
        /// Maps a time profile name to the access profiles whose time profile was not found in the
        /// database during the Nach import. The profiles are grouped by name and passed to shared
        /// data after the base run.
        /// </summary>
        private IDictionary<string, IList<AccessProfile>> assignedMediaTimeProfiles;

        /// <summary>
        /// Holds pairs of medium code and new access profile. Each profile's Id is read only after
        /// the base run has finished.
        /// </summary>
        private List<Tuple<int, AccessProfile>> newAddedMedia;

        public override void Execute(XElement element)
        {
            var lockingPlan = ServiceProvider.LockingPlanInfo;

            var mediaSerializer = ServiceProvider.SerializerFactory.Resolve<IMediumXmlSerializer>(lockingPlan.Philosophy);
            // Maps designation SeaIds from the XML to ids. An unknown key throws inside the
            // element loop and is counted there as a failure.
            var designations = GetDesignationsForMediaSerializer(mediaSerializer, lockingPlan.Id);
            HashSet<int> mediaIds;
            Dictionary<string, int> timeProfileIds;
            using (var uow = ServiceProvider.UnitOfWorkFactory.CreateImportUnitOfWork())
            {
                // Built once from all stored media of every locking plan. It is not extended
                // inside the loop, so it reflects only media stored before this run.
                mediaIds = new HashSet<int>(uow.Context.Media.Where(m => m.SeaId.HasValue).Select(m => m.SeaId.Value));
                // ToDictionary throws if two time profiles in the plan share a name.
                timeProfileIds = uow.Context.MediaTimeProfiles
                    .Where(c => c.LockingplanId == lockingPlan.Id)
                    .ToDictionary(tp => tp.Name, tp => tp.Id);
            }

            // Each batch of 100 is saved separately, so a failed save leaves earlier batches
            // committed.
            foreach (var elements in element.Elements(mediaSerializer.ElementName).GenerateBatches(100))
            {
                using (var uow = ServiceProvider.UnitOfWorkFactory.CreateImportUnitOfWork())
                {
                    var addedNo = 0;
                    var asOthersCounter = 0;
                    // Entities are registered explicitly through SetEntityState, so automatic
                    // change scanning is switched off for the batch.
                    uow.Context.Configuration.AutoDetectChangesEnabled = false;

                    foreach (var xElement in elements)
                    {
                        try
                        {
                            var medium = mediaSerializer.ReadEntity(xElement);
                            medium.LockingplanId = lockingPlan.Id;
                            var designationId = mediaSerializer.GetDesignationSeaId(xElement);
                            medium.DesignationId = designations[designationId];
                            // A duplicate SeaId is reported as a warning, counted as failed and
                            // not added.
                            if (medium.SeaId != null && mediaIds.Contains(medium.SeaId.Value))
                            {
                                Register.Warn("Medium with SeaId:{0} already exists.", medium.SeaId); 
                                FailedCounter++;
                                continue;
                            }
                            SetMediumManagementStatus(medium);

                            // Mechanical media get no access profile and none of the key-type
                            // rules.
                            if (medium is MechanicalMedium)
                            {
                                uow.SetEntityState(medium, System.Data.Entity.EntityState.Added);
                                addedNo++;
                                continue;
                            }

                            var elctrMedium = medium as StandardUseElectronicMedium;
                            if (elctrMedium == null)
                            {
                                // Other media types are not added. They reach FailedCounter only
                                // if the batch save fails.
                                asOthersCounter++;
                                continue;
                            }
                            var electronicMediumAP = CreateAccessProfile(elctrMedium);
                            if (IsMediumTimeProfileAllowed(elctrMedium))
                            {
                                var timeProfileName = mediaSerializer.ReadMediumTimeProfileName(xElement);
                                // An empty name and an unknown name both give 0, which becomes
                                // null on the next line. A name mapped to 7 yields
                                // MediumTimeProfileId 7.
                                var timeProfileId = string.IsNullOrEmpty(timeProfileName) ? 0 : timeProfileIds.GetValueOrDefault(timeProfileName);
                                electronicMediumAP.MediumTimeProfileId = timeProfileId != 0 ? timeProfileId : (int?)null;
                            }

                            if(!IsStartEndDateAllowed(elctrMedium))
                            {
                                elctrMedium.StartDate = ActivableDateExtensions.CreateNullableDate();
                                elctrMedium.EndDate = ActivableDateExtensions.CreateNullableDate();
                            }

                            if (!AreNetFunctionsAllowed(elctrMedium))
                            {
                                elctrMedium.DoesCollectEvents = false;
                                elctrMedium.DoesCollectBatteryStatus = false;
                            }

                            // The medium and its own profile are added together. The profile links
                            // to the medium through AssignedMedia.
                            uow.SetEntityState(elctrMedium, System.Data.Entity.EntityState.Added);
                            uow.SetEntityState(electronicMediumAP, System.Data.Entity.EntityState.Added);
                            addedNo++;
                        }
                        catch (Exception ex)
                        {
                            // Only this element is dropped; the rest of the batch continues.
                            Register.OnFailure(ex);
                            FailedCounter++;
                        }
                    }
                    try
                    {
                        // Counter grows by the added entities only when the whole batch saves.
                        uow.SaveChanges();
                        Counter += addedNo;
                    }
                    catch (Exception ex)
                    {
                        Register.OnFailure(ex);
                        // On a failed save, only the skipped other-type media are added to
                        // FailedCounter, not addedNo.
                        FailedCounter += asOthersCounter;
                    }
                }
            }
        }

        protected override void OnNewMediumInNachImport(Medium medium, string timeProfileName, IImportUnitOfWork uow)
        {
            // Only standard-use electronic media receive a medium-owned access profile.
            var elctrMedium = medium as StandardUseElectronicMedium;
            if(elctrMedium == null)
            {
                return;
            }

            var electronicMediumAP = CreateAccessProfile(elctrMedium);

            uow.SetEntityState(electronicMediumAP, System.Data.Entity.EntityState.Added);
            // Keeps the medium code with its profile so the profile's Id can be published once the
            // base run ends.
            newAddedMedia.Add(Tuple.Create(elctrMedium.MediumCode, electronicMediumAP));

            if (!string.IsNullOrWhiteSpace(timeProfileName) && IsMediumTimeProfileAllowed(elctrMedium))
            {
                // Selecting int? with DefaultIfEmpty gives null when no profile matches.
                // SingleOrDefault still throws if two profiles in the plan share the name.
                var timeProfileId = uow.Context.MediaTimeProfiles
                    .AsNoTracking()
                    .Where(c => c.LockingplanId == LockingPlanId && c.Name == timeProfileName)
                    .Select(c => (int?)c.Id)
                    .DefaultIfEmpty()
                    .SingleOrDefault();

                if (timeProfileId.HasValue)
                {
                    electronicMediumAP.MediumTimeProfileId = timeProfileId;
                }
                else
                {
                    // The time profile is not stored yet, so the access profile is parked under
                    // the name and published for later assignment instead of being linked now.
                    if (!assignedMediaTimeProfiles.ContainsKey(timeProfileName))
                    {
                        assignedMediaTimeProfiles[timeProfileName] = new List<AccessProfile>();
                    }
                    assignedMediaTimeProfiles[timeProfileName].Add(electronicMediumAP);
                }
            }

            if (!IsStartEndDateAllowed(elctrMedium))
            {
                elctrMedium.StartDate = ActivableDateExtensions.CreateNullableDate();
                elctrMedium.EndDate = ActivableDateExtensions.CreateNullableDate();
            }

            if (!AreNetFunctionsAllowed(elctrMedium))
            {
                elctrMedium.DoesCollectEvents = false;
                elctrMedium.DoesCollectBatteryStatus = false;
            }
        }

        protected override void OnDeleteMediumInNachImport(IImportUnitOfWork uow, Medium medium)
        {
            var electronicMedium = medium as StandardUseElectronicMedium;
            if (electronicMedium == null)
            {
                return;
            }

            // Deletes only medium-owned profiles whose single assigned medium is this one, before
            // the base removes the medium itself.
            uow.BulkDelete(uow.Context.AccessProfiles
                .Where(ap => ap.OwnerTypeId == AccessProfileOwnerType.ElectronicMedium
                    && ap.AssignedMedia.Count == 1 && ap.AssignedMedia.Any(m => m.Id == electronicMedium.Id))
                .ToList());

            base.OnDeleteMediumInNachImport(uow, medium);
        }

        /// <summary>
        /// Builds a profile named "MediumAP_" plus the medium code, so code 1234 gives
        /// "MediumAP_1234". It has no allowed components and runs from CreateMin to CreateMax.
        /// </summary>
        private AccessProfile CreateAccessProfile(StandardUseElectronicMedium elctrMedium)
        {
            return new AccessProfile
            {
                Name = string.Concat("MediumAP_", elctrMedium.MediumCode),
                LockingplanId = LockingPlanId,
                OwnerTypeId = AccessProfileOwnerType.ElectronicMedium,
                AllowedComponents = new System.Collections.ObjectModel.Collection<ElectronicComponent>(),
                AssignedMedia = new System.Collections.ObjectModel.Collection<StandardUseElectronicMedium>() { elctrMedium },
                StartDate = ActivableDateExtensions.CreateMin(false),
                EndDate = ActivableDateExtensions.CreateMax(false)
            };
        }

        public override void ExecuteNachImport(XElement element)
        {
            // Both collections are recreated before the base call because the hooks add to them
            // during it.
            assignedMediaTimeProfiles = new Dictionary<string, IList<AccessProfile>>();
            newAddedMedia = new List<Tuple<int, AccessProfile>>();
            
            base.ExecuteNachImport(element);

            // Sends the collected codes with their profile ids as pairs, for example (1234, 56).
            ServiceProvider.SharedData.AddNewMediaIds(newAddedMedia.Select(c => Tuple.Create(c.Item1, c.Item2.Id)).ToArray());
            newAddedMedia.Clear();

            foreach(string timeProfileName in assignedMediaTimeProfiles.Keys)
            {
                // Keeps only profiles with a positive Id; a profile still at 0 is left out.
                int[] apIds = assignedMediaTimeProfiles[timeProfileName].Where(a => a.Id > 0).Select(ap => ap.Id).ToArray();
                ServiceProvider.SharedData.AddMediumAccessProfileIdToTimeProfile(timeProfileName, apIds);
            }

            // Emptied after publishing so no entries carry over once the run is done.
            assignedMediaTimeProfiles.Clear();
        }
    }
}
