/*
 * Reads, validates and summarises media (mechanical, foreign and electronic) stored per locking
 * plan, on top of a locking-plan-scoped base repository. Most query methods pass a different set
 * of navigation properties to the base's include helper and narrow the result with OfType, leaving
 * the queries deferred for the caller to run. LoadReportDataSource and ToMediaInfo flatten media
 * into MediaInfo rows, and GetInitializationMediumDetails joins an initialization medium's
 * cylinder-code range against components, entry points and stored results. Validate and CanDelete
 * extend the base checks with date-range, access-profile and medium-code rules. The property paths
 * built in the constructor key the property errors those checks report.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using Autofac;
using ObroRio.EasyAccess.Common.Core.Helpers;
using ObroRio.EasyAccess.Common.Core.Reports;
using ObroRio.EasyAccess.Common.Core.Validations;
using ObroRio.EasyAccess.Common.Localization.Presentation.Media;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Validation;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.Model.Media;
using Utility.Logging;
using MediumTypeNames = ObroRio.EasyAccess.Common.Localization.Model.Medium.MediumType.EnumNames;

namespace ObroRio.EasyAccess.Data.DataLayer.Repositories.Media
{
    /// <summary>
    /// Adds medium-specific queries and validation rules to the generic locking-plan repository for
    /// Medium entities with int keys.
    /// </summary>
    public class MediaRepository : RepositoryForLockingplan<Medium, int>, IMediaRepository
    {
        /// <summary>
        /// Supplies the configured limit on access profiles per medium that
        /// ValidateAssignedAccessProfiles checks against.
        /// </summary>
        private readonly IDataValidation dataValidation;
        private readonly ILogger         logger;

        /// <summary>
        /// Property name used as the error key when an electronic medium code is duplicated within
        /// a locking plan.
        /// </summary>
        private readonly string mediumCodePropertyName;

        /// <summary>
        /// Dotted paths such as the start date's Date member, built once in the constructor so that
        /// date errors point at the nested member rather than the outer property.
        /// </summary>
        private readonly string startDatumActivePropertyName;
        private readonly string endDatumActivePropertyName;

        /// <summary>
        /// Only dataValidation is null-checked here; unitOfWork and logger go straight to the base
        /// constructor.
        /// </summary>
        public MediaRepository(IDataValidation dataValidation, IUnitOfWork unitOfWork, ILogger logger) :
            base(unitOfWork, logger)
        {
            if (dataValidation == null)
            {
                throw new ArgumentNullException(nameof(dataValidation));
            }
            this.dataValidation = dataValidation;
            this.logger         = logger;

            // Resolves the name from the lambda's member expression, so the error key follows any
            // rename of MediumCode.
            mediumCodePropertyName = PropertyHelper.GetPropertyName((StandardUseElectronicMedium m) => m.MediumCode);

            // Joins the two member names with a dot to form a nested property path for the
            // start-date errors.
            startDatumActivePropertyName =
                string.Join(".",
                            PropertyHelper.GetPropertyName((StandardUseElectronicMedium em) => em.StartDate),
                            PropertyHelper.GetPropertyName((ActivableDate ad) => ad.Date));
            endDatumActivePropertyName   =
                string.Join(".",
                            PropertyHelper.GetPropertyName((StandardUseElectronicMedium em) => em.EndDate),
                            PropertyHelper.GetPropertyName((ActivableDate ad) => ad.Date));
        }

        #region IMediaRepository Members
        /// <summary>
        /// Returns a deferred query over every medium kind in the plan with the common detail set;
        /// see AllForLockingPlanWithDetails.
        /// </summary>
        public IQueryable<Medium> GetAllForLockingPlanWithDetails(int lockingPlanId)
        {
            return AllForLockingPlanWithDetails(lockingPlanId);
        }

        /// <summary>
        /// Loads the common detail set, including the article's contact technology, service
        /// function and key type, then keeps only mechanical media.
        /// </summary>
        public IQueryable<MechanicalMedium> GetAllMechanicalForLockingPlanWithDetails(int lockingPlanId)
        {
            return
                AllForLockingplanIncluding(lockingPlanId,
                                           m => m.Lockingplan,
                                           m => m.Designation,
                                           m => m.Article,
                                           m => m.Article.ContactTechnology,
                                           m => m.Article.ServiceFunction,
                                           m => m.Article.KeyType,
                                           m => m.MediumType,
                                           m => m.FunctionalStatus,
                                           m => m.MediumManagementStatus,
                                           m => m.Person,
                                           m => m.Depot).OfType<MechanicalMedium>();
        }

        /// <summary>
        /// Same include set as the mechanical query, narrowed to foreign media.
        /// </summary>
        public IQueryable<ForeignMedium> GetAllForeignForLockingPlanWithDetails(int lockingPlanId)
        {
            return
                AllForLockingplanIncluding(lockingPlanId,
                                           m => m.Lockingplan,
                                           m => m.Designation,
                                           m => m.Article,
                                           m => m.Article.ContactTechnology,
                                           m => m.Article.ServiceFunction,
                                           m => m.Article.KeyType,
                                           m => m.MediumType,
                                           m => m.FunctionalStatus,
                                           m => m.MediumManagementStatus,
                                           m => m.Person,
                                           m => m.Depot).OfType<ForeignMedium>();
        }

        /// <summary>
        /// Adds the electronic-only collections (access profiles, denied components, capacity)
        /// through casts inside the include lambdas, then narrows to StandardUseElectronicMedium.
        /// </summary>
        public IQueryable<StandardUseElectronicMedium> GetAllElectronicForLockingPlanWithDetails(int lockingPlanId)
        {
            return
                AllForLockingplanIncluding(lockingPlanId,
                                           m => m.Lockingplan,
                                           m => m.Designation,
                                           m => m.Article,
                                           m => m.Article.ContactTechnology,
                                           m => m.Article.ServiceFunction,
                                           m => m.Article.KeyType,
                                           m => m.MediumType,
                                           m => m.FunctionalStatus,
                                           m => m.MediumManagementStatus,
                                           m => m.Person,
                                           m => m.Depot,
                                           m => (m as StandardUseElectronicMedium).AccessProfiles,
                                           m => (m as StandardUseElectronicMedium).ElectronicComponentsWhichMediumIsDenied,
                                           m => (m as StandardUseElectronicMedium).MediumCapacity).OfType<StandardUseElectronicMedium>();
        }

        /// <summary>
        /// Only the common details are loaded, with no access profiles, denied components or
        /// capacity, so those collections are not eagerly filled.
        /// </summary>
        public IQueryable<StandardUseElectronicMedium> GetAllElectronicForLockingPlanWithShallowDetails(int lockingPlanId)
        {
            return AllForLockingPlanWithDetails(lockingPlanId).OfType<StandardUseElectronicMedium>();
        }

        /// <summary>
        /// Like GetAllElectronicForLockingPlanWithDetails, but also loads each access profile's
        /// allowed components.
        /// </summary>
        public IQueryable<StandardUseElectronicMedium> GetAllElectronicForLockingPlanWithDetailsForStandardAndFocus(int lockingPlanId)
        {
            return
                AllForLockingplanIncluding(lockingPlanId,
                                           m => m.Lockingplan,
                                           m => m.Designation,
                                           m => m.Article,
                                           m => m.Article.ContactTechnology,
                                           m => m.Article.ServiceFunction,
                                           m => m.Article.KeyType,
                                           m => m.MediumType,
                                           m => m.FunctionalStatus,
                                           m => m.MediumManagementStatus,
                                           m => m.Person,
                                           m => m.Depot,
                                           m => (m as StandardUseElectronicMedium).AccessProfiles,
                                           m => (m as StandardUseElectronicMedium).AccessProfiles.Select(ap => ap.AllowedComponents),
                                           m => (m as StandardUseElectronicMedium).ElectronicComponentsWhichMediumIsDenied,
                                           m => (m as StandardUseElectronicMedium).MediumCapacity).OfType<StandardUseElectronicMedium>();
        }

        /// <summary>
        /// Passes no include expressions, so only the medium rows are fetched.
        /// </summary>
        public IQueryable<StandardUseElectronicMedium> GetAllElectronicForLockingPlan(int lockingPlanId)
        {
            return AllForLockingplanIncluding(lockingPlanId).OfType<StandardUseElectronicMedium>();
        }

        /// <summary>
        /// Loads the article and the full access-profile graph: allowed and denied components, door
        /// groups, the time profile and its time zones. It skips person, depot and the status
        /// lookups.
        /// </summary>
        public IQueryable<StandardUseElectronicMedium> GetAllElectronicForLockingPlanWithDetailsAndProfiles(int lockingPlanId)
        {
            return
                AllForLockingplanIncluding(lockingPlanId,
                                           m => m.Article,
                                           m => (m as StandardUseElectronicMedium).AccessProfiles,
                                           m => (m as StandardUseElectronicMedium).AccessProfiles.Select(ap => ap.AllowedComponents),
                                           m => (m as StandardUseElectronicMedium).AccessProfiles.Select(ap => ap.DeniedComponents),
                                           m => (m as StandardUseElectronicMedium).AccessProfiles.Select(ap => ap.AllowedDoorGroups),
                                           m => (m as StandardUseElectronicMedium).AccessProfiles.Select(ap => ap.MediumTimeProfile),
                                           m => (m as StandardUseElectronicMedium).AccessProfiles.Select(ap => ap.MediumTimeProfile).Select(mtz => mtz.TimeZones)).OfType<StandardUseElectronicMedium>();
        }

        /// <summary>
        /// Generic over any ElectronicMediumBase subtype; it loads denied components but not access
        /// profiles, because those are cast to StandardUseElectronicMedium elsewhere.
        /// </summary>
        public IQueryable<TMedium> GetAllElectronicMediaForLockingPlanWithDetails<TMedium>(int lockingPlanId)
            where TMedium : ElectronicMediumBase
        {
            return
                AllForLockingplanIncluding(lockingPlanId,
                                           m => m.Lockingplan,
                                           m => m.Designation,
                                           m => m.Article,
                                           m => m.Article.ContactTechnology,
                                           m => m.Article.ServiceFunction,
                                           m => m.Article.KeyType,
                                           m => m.MediumType,
                                           m => m.FunctionalStatus,
                                           m => m.MediumManagementStatus,
                                           m => m.Person,
                                           m => (m as ElectronicMediumBase).ElectronicComponentsWhichMediumIsDenied,
                                           m => m.Depot).OfType<TMedium>();
        }

        /// <summary>
        /// Same as the generic detailed query without the denied components.
        /// </summary>
        public IQueryable<TMedium> GetAllElectronicMediaForLockingPlanWithDetailsShallow<TMedium>(int lockingPlanId)
            where TMedium : ElectronicMediumBase
        {
            return
                AllForLockingplanIncluding(lockingPlanId,
                                           m => m.Lockingplan,
                                           m => m.Designation,
                                           m => m.Article,
                                           m => m.Article.ContactTechnology,
                                           m => m.Article.ServiceFunction,
                                           m => m.Article.KeyType,
                                           m => m.MediumType,
                                           m => m.FunctionalStatus,
                                           m => m.MediumManagementStatus,
                                           m => m.Person,
                                           m => m.Depot).OfType<TMedium>();
        }

        /// <summary>
        /// Not limited to one locking plan; Single throws when no StandardFocusElectronicMedium has
        /// this id, including when the id belongs to another medium kind.
        /// </summary>
        public StandardFocusElectronicMedium GetPatternMediumForDuplication(int mediumId)
        {
            return
                AllIncluding(m => m.Person,
                             m => m.Article,
                             m => m.MediumType,
                             m => m.Depot,
                             m => ((StandardUseElectronicMedium) m).ElectronicComponentsWhichMediumIsDenied,
                             m => ((StandardUseElectronicMedium) m).AccessProfiles.Select(ap => ap.AllowedComponents))
                    .OfType<StandardFocusElectronicMedium>()
                    .Single(m => m.Id == mediumId);
        }

        /// <summary>
        /// Produces one tuple per matching electronic component and entry point: component, entry
        /// point or null, mechanical component or null, and whether any initialization results
        /// exist for that cylinder code.
        /// </summary>
        public IEnumerable<Tuple<ElectronicComponent, EntryPoint, MechanicalComponent, bool>> GetInitializationMediumDetails(InitializationMedium medium)
        {
            // A null medium yields an empty sequence rather than an exception.
            if (medium == null)
            {
                return Enumerable.Empty<Tuple<ElectronicComponent, EntryPoint, MechanicalComponent, bool>>().AsQueryable();
            }
            // Groups the stored results by cylinder code, so each code has at most one group for
            // the later left join.
            var initializationMediaResults = Context.InitializationMediaResults.Where(r => r.MediumId == medium.Id)
                                                    .GroupBy(r => r.CylinderCode);
            // Enumerable.Range makes this LINQ to Objects. The joins run in memory against the
            // enumerated component, result and entry-point queries, and the mechanical-component
            // lookup below runs one database query per entry point. Example: FirstSc 10 and
            // NumberSc 3 give codes 10, 11 and 12, and only codes with a component in the same
            // locking plan survive the inner join. A component with two entry points gives two
            // tuples; one with none gives a single tuple with a null entry. Each step wraps the
            // previous anonymous object, which is why the final projection reaches back through
            // a.a.a.a.a.a.e.
            return
                Enumerable.Range(medium.FirstSc, medium.NumberSc)
                          .Join(Context.ElectronicComponents.Where(c => c.LockingplanId == medium.LockingplanId), d => d,
                                e => e.CylinderCode, (d, e) => new {d, e})
                          .GroupJoin(initializationMediaResults, a => a.e.CylinderCode, r => r.Key,
                                     (a, initializationMediaResults) => new
                                     {
                                         a,
                                         initializationMediaResults
                                     })
                          .SelectMany(a => a.initializationMediaResults.DefaultIfEmpty(),
                                      (a, mediaResults) => new
                                      {
                                          a,
                                          mediaResults
                                      })
                          .GroupJoin(Context.EntryPoints, a => a.a.a.e?.Id, ep => ep.ElectronicComponentId,
                                     (a, entryPoints) => new
                                     {
                                         a,
                                         entryPoints
                                     })
                          .SelectMany(a => a.entryPoints.DefaultIfEmpty(),
                                      (a, entry) => new
                                      {
                                          a,
                                          entry
                                      }).Select(a => new
                                      {
                                          a,
                                          mechComponent = a.entry == null
                                              ? null
                                              : Context.MechanicalComponents.Where(m => m.Id == a.entry.MechanicalComponentId)
                                                       .SingleOrDefault()
                                      }).Select(a => new
                                      {
                                          e = a.a.a.a.a.a.e,
                                          entry = a.a.entry,
                                          mechComponent = a.mechComponent,
                                          hasInitializationMediaResults = a.a.a.a.mediaResults != null && a.a.a.a.mediaResults.Any()
                                      }).Select(a => Tuple.Create(a.e, a.entry, a.mechComponent, a.hasInitializationMediaResults));
        }

        /// <summary>
        /// Filters on the access-profile id across the plan's media, loads no navigation
        /// properties, and writes the query text to the trace log when tracing is on.
        /// </summary>
        public IQueryable<StandardUseElectronicMedium> GetAllElectronicForLockingPlanAndAccessProfileNoDetails
            (int lockingPlanId, int accessProfileId)
        {
            var allMedia = AllForLockingplan(lockingPlanId);
            // The cast inside the predicate lets the filter reach AccessProfiles before OfType
            // narrows the element type.
            var query = allMedia.Where(em => (em as StandardUseElectronicMedium).AccessProfiles
                                                .Any(ap => ap.Id == accessProfileId)).OfType<StandardUseElectronicMedium>();
            // Checks the level first so the query is turned into text only when tracing is
            // enabled.
            if (Logger.IsTraceEnabled)
            {
                Logger.Trace(query.ToString());
            }
            return query;
        }

        /// <summary>
        /// A null personId does not mean any person: it selects only media with no person assigned.
        /// </summary>
        public IQueryable<Medium> GetAllForLockingPlanAndPersonWithDetails(int lockingPlanId, int? personId)
        {
            var query = AllForLockingplanIncluding(lockingPlanId,
                                                   m => m.Lockingplan,
                                                   m => m.Designation,
                                                   m => m.Article,
                                                   m => m.MediumType,
                                                   m => m.Person,
                                                   m => m.Depot);
            // The branch is chosen in C# rather than inside the expression, so the null case
            // compares PersonId with null explicitly.
            query = personId == null ? query.Where(m => m.PersonId == null) : query.Where(m => m.PersonId == personId);
            if (Logger.IsTraceEnabled)
            {
                Logger.Trace(query.ToString());
            }
            return query;
        }


        /// <summary>
        /// Fetches every electronic medium subtype in the plan without includes.
        /// </summary>
        public IQueryable<ElectronicMediumBase> GetAllElectronicMediumBaseForLockingPlan(int lockingPlanId)
        {
            return AllForLockingplan(lockingPlanId).OfType<ElectronicMediumBase>();
        }

        /// <summary>
        /// A lighter version of the person query that loads only designation, article with service
        /// function, and medium type; the same null-person rule applies.
        /// </summary>
        public IQueryable<Medium> GetAllForLockingPlanAndPersonNoDetails(int lockingPlanId, int? personId)
        {
            var query = AllForLockingplanIncluding(lockingPlanId,
                                                   m => m.Designation,
                                                   m => m.Article,
                                                   m => m.Article.ServiceFunction,
                                                   m => m.MediumType);
            query = personId == null ? query.Where(m => m.PersonId == null) : query.Where(m => m.PersonId == personId);
            if (Logger.IsTraceEnabled)
            {
                Logger.Trace(query.ToString());
            }
            return query;
        }

        /// <summary>
        /// Builds report rows for one person's media across all locking plans, or for all
        /// unassigned media when personId is null. Each kind is queried separately, materialised
        /// with ToArray, then projected in memory.
        /// </summary>
        public ICollection<MediaInfo> LoadReportDataSource(int ? personId)
        {
            // Electronic rows carry the numeric medium code as invariant-culture text and no
            // mechanical code. The projection dereferences Lockingplan.Address, so a plan without
            // an address would throw here.
            var electronicData = All.OfType<ElectronicMediumBase>().Include(m => m.Lockingplan).Include(m => m.Designation).Include(m => m.MediumType)
                                                                    .Where(m => personId.HasValue ? m.PersonId == personId.Value : !m.PersonId.HasValue).ToArray().Select(m => new MediaInfo
                                                                                                                           {
                                                                                                                               Id = m.Id,
                                                                                                                               LockingPlanName = m.Lockingplan.Address.Name,
                                                                                                                               LockingPlanNumber = m.Lockingplan.LockingplanNumber,
                                                                                                                               MediumType = m.MediumType.LocKeyCode,
                                                                                                                               DesignationName = m.Designation.Code,
                                                                                                                               MediumCode = m.MediumCode.ToString(CultureInfo.InvariantCulture),
                                                                                                                               MechanicalCode = null
                                                                                                                           });
            // Mechanical rows carry the mechanical media id as text and leave MediumCode null.
            var mechanicalData = All.OfType<MechanicalMedium>().Include(m => m.Lockingplan).Include(m => m.Designation).Include(m => m.MediumType)
                                                                    .Where(m => personId.HasValue ? m.PersonId == personId.Value : !m.PersonId.HasValue).ToArray().Select(m => new MediaInfo
                                                                                                                           {
                                                                                                                               Id = m.Id,
                                                                                                                               LockingPlanName = m.Lockingplan.Address.Name,
                                                                                                                               LockingPlanNumber = m.Lockingplan.LockingplanNumber,
                                                                                                                               MediumType = m.MediumType.LocKeyCode,
                                                                                                                               DesignationName = m.Designation.Code,
                                                                                                                               MediumCode = null,
                                                                                                                               MechanicalCode = m.MechanicalMediaId.ToString(CultureInfo.InvariantCulture)
                                                                                                                           });
            // Foreign rows use the foreign text fields instead of the medium type and designation
            // lookups. The plan number gets an "F" prefix when the plan is not marked Imported.
            var foreignData = All.OfType<ForeignMedium>().Include(m => m.Lockingplan).Include(m => m.Designation).Include(m => m.MediumType)
                                                                    .Where(m => personId.HasValue ? m.PersonId == personId.Value : !m.PersonId.HasValue).ToArray().Select(m => new MediaInfo
                                                                                                                           {
                                                                                                                               Id = m.Id,
                                                                                                                               LockingPlanName = m.Lockingplan.Address.Name,
                                                                                                                               LockingPlanNumber = m.Lockingplan.Imported ? m.Lockingplan.LockingplanNumber : "F" + m.Lockingplan.LockingplanNumber,
                                                                                                                               MediumType = m.ForeignMediumType,
                                                                                                                               DesignationName = m.ForeignDesignationCode,
                                                                                                                               MediumCode = m.ForeignMediumCode,
                                                                                                                               MechanicalCode = m.ForeignMechanicalNumber
                                                                                                                           });
            // Union drops rows that MediaInfo's equality treats as equal; the order of kinds is
            // electronic, then mechanical, then foreign.
            var returnValue = electronicData.Union(mechanicalData).Union(foreignData).ToList();
            // Replaces each MediumType with the resource string found under that key, and keeps
            // the raw value when no resource matches. Foreign rows keep free-text types unless
            // they happen to match a key.
            returnValue.ForEach(m=> m.MediumType = (m.MediumType != null && MediumTypeNames.ResourceManager.GetString(m.MediumType) != null) ? MediumTypeNames.ResourceManager.GetString(m.MediumType) : m.MediumType);
            return returnValue;
        }

        /// <summary>
        /// Needs Lockingplan with Address, MediumType and Designation to be non-null on the medium.
        /// Unlike the report loader, it applies the "F" prefix rule to every medium kind.
        /// </summary>
        public MediaInfo ToMediaInfo(Medium medium)
        {
            MediaInfo returnValue = new MediaInfo
                                    {
                Id = medium.Id,
                LockingPlanName = medium.Lockingplan.Address.Name,
                LockingPlanNumber = medium.Lockingplan.Imported ? medium.Lockingplan.LockingplanNumber : "F" + medium.Lockingplan.LockingplanNumber,
                MediumType = medium.MediumType.LocKeyCode,
                DesignationName = medium.Designation.Code,
                MediumCode = null,
                MechanicalCode = null
            };
            // Foreign media overwrite type and designation with their own text fields, and
            // MediumType is not localized here.
            if (medium is ForeignMedium foreign)
            {
                returnValue.MediumCode = foreign.ForeignMediumCode;
                returnValue.MediumType = foreign.ForeignMediumType;
                returnValue.DesignationName = foreign.ForeignDesignationCode;
                returnValue.MechanicalCode = foreign.ForeignMechanicalNumber;
                return returnValue;
            }
            if (medium is MechanicalMedium mechanical)
            {
                returnValue.MechanicalCode = mechanical.MechanicalMediaId.ToString(CultureInfo.InvariantCulture);
                return returnValue;
            }
            if (medium is ElectronicMediumBase electronic)
            {
                returnValue.MediumCode = electronic.MediumCode.ToString(CultureInfo.InvariantCulture);
                return returnValue;
            }
            // Returns null for a medium that is none of the three handled kinds.
            return null;
        }
        #endregion

        /// <summary>
        /// Treats an Id of 0 as new.
        /// </summary>
        public bool IsEntityNew(Medium entity)
        {
            return entity.Id.Equals(0);
        }

        /// <summary>
        /// Shared include set reused by the detailed and shallow query methods.
        /// </summary>
        private IQueryable<Medium> AllForLockingPlanWithDetails(int lockingPlanId)
        {
            return AllForLockingplanIncluding(lockingPlanId,
                                              m => m.Lockingplan,
                                              m => m.Designation,
                                              m => m.Article,
                                              m => m.Article.ContactTechnology,
                                              m => m.Article.ServiceFunction,
                                              m => m.Article.KeyType,
                                              m => m.MediumType,
                                              m => m.FunctionalStatus,
                                              m => m.MediumManagementStatus,
                                              m => m.Person,
                                              m => m.Depot);
        }

        /// <summary>
        /// Applies only to media implementing IStandardUseElectronicMedium. A null StartDate or an
        /// unset Date skips both checks.
        /// </summary>
        private void ValidateStartDate(Medium entity, ValidationResult<Medium> returnValue)
        {
            if (entity is IStandardUseElectronicMedium m)
            {
                // Example: a start date in 1999 is rejected, while 2000-01-01 passes.
                if (m.StartDate != null && m.StartDate.Date.HasValue && (m.StartDate.Date.Value.Year < 2000))
                {
                    returnValue.PropertyValidationErrors.Add(new PropertyValidationError(startDatumActivePropertyName,
                                                                                         ErrorMessages.StartDateIsOutOfBounds));
                }
                // A start strictly after the end is flagged here, and ValidateEndDate flags the
                // same pair under the end-date key. For example, start 2024-05-01 and end
                // 2024-04-01 yields two errors, while equal dates yield none.
                if (m.StartDate != null && m.EndDate != null && m.StartDate.Date.HasValue && m.EndDate.Date.HasValue &&
                    (DateTime.Compare(m.StartDate.Date.Value, m.EndDate.Date.Value) > 0))
                {
                    returnValue.PropertyValidationErrors.Add(new PropertyValidationError(startDatumActivePropertyName,
                                                                                         ErrorMessages.StartDatumGreaterThenEndDatum));
                }
            }
        }

        /// <summary>
        /// Mirrors ValidateStartDate for the end-date path, using the upper year bound.
        /// </summary>
        private void ValidateEndDate(Medium entity, ValidationResult<Medium> returnValue)
        {
            if (entity is IStandardUseElectronicMedium m)
            {
                // Example: an end date in 2051 is rejected, while any date in 2050 passes.
                if (m.EndDate != null && m.EndDate.Date.HasValue && (m.EndDate.Date.Value.Year > 2050))
                {
                    returnValue.PropertyValidationErrors.Add(new PropertyValidationError(endDatumActivePropertyName,
                                                                                         ErrorMessages.EndDateIsOutOfBounds));
                }
                // Same condition as the start-date comparison with the operands swapped, so the
                // two errors always appear together.
                if (m.StartDate != null && m.EndDate != null && m.StartDate.Date.HasValue && m.EndDate.Date.HasValue &&
                    (DateTime.Compare(m.EndDate.Date.Value, m.StartDate.Date.Value) < 0))
                {
                    returnValue.PropertyValidationErrors.Add(new PropertyValidationError(endDatumActivePropertyName,
                                                                                         ErrorMessages.EndDatumLessThenStartDatum));
                }
            }
        }

        /// <summary>
        /// Starts from the base result and appends medium-specific errors to it, so callers see
        /// every failure in one result instead of only the first.
        /// </summary>
        public override ValidationResult<Medium> Validate(Medium entity)
        {
            var returnValue = base.Validate(entity);

            ValidateStartDate(entity, returnValue);
            ValidateEndDate(entity, returnValue);

            // Profile-count and code-uniqueness checks run only for StandardUseElectronicMedium;
            // the date checks above use the interface instead.
            if (entity is StandardUseElectronicMedium e)
            {
                ValidateAssignedAccessProfiles(e, returnValue);

                ValidateMediumCodeUniqeness(e, returnValue);
            }

            return returnValue;
        }

        /// <summary>
        /// Adds to the base deletion result; a medium assigned to a person cannot be deleted until
        /// it is unassigned.
        /// </summary>
        public override ValidationResult<Medium> CanDelete(Medium entity)
        {
            var returnValue = base.CanDelete(entity);
            if (entity.PersonId.HasValue)
            {
                returnValue.EntityValidationErrors.Add(ErrorMessages.MediumIsAssignedToPerson);
            }
            return returnValue;
        }

        /// <summary>
        /// Counts only profiles whose OwnerTypeId is 1 against the configured maximum. A null
        /// collection, for example when it was never loaded, skips the check.
        /// </summary>
        private void ValidateAssignedAccessProfiles(StandardUseElectronicMedium medium, ValidationResult<Medium> validationResult)
        {
            if (medium.AccessProfiles == null)
            {
                return;
            }
            // Strictly greater than: with a maximum of 5, five such profiles pass and six add the
            // error.
            if (medium.AccessProfiles.Count(ap => ap.OwnerTypeId == 1) > dataValidation.MaximumAccessProfilesPerMedium)
            {
                var assignedAccessProfilesErrorMessage =
                    string.Format(ErrorMessages.MediumMaximumAssignedAccessProfileExceeded,
                                  dataValidation.MaximumAccessProfilesPerMedium);
                validationResult.EntityValidationErrors.Add(assignedAccessProfilesErrorMessage);
            }
        }

        /// <summary>
        /// Looks in the database for another StandardUseElectronicMedium in the same plan with the
        /// same code, excluding this medium's own id.
        /// </summary>
        private void ValidateMediumCodeUniqeness(StandardUseElectronicMedium medium, ValidationResult<Medium> validationResult)
        {
            try
            {
                // Despite its name, this flag is true when a duplicate exists. For a new medium
                // with Id 0, every stored medium in the plan is compared.
                var isUniqueCodeForLockingPlan =
                    All.OfType<StandardUseElectronicMedium>()
                       .Any(
                            mc =>
                            (mc.MediumCode == medium.MediumCode) && (mc.LockingplanId == medium.LockingplanId) && (mc.Id != medium.Id));
                // The duplicate error is keyed by mediumCodePropertyName so that it attaches to
                // the code field.
                if (isUniqueCodeForLockingPlan)
                {
                    validationResult.PropertyValidationErrors.Add(new PropertyValidationError(mediumCodePropertyName,
                                                                                              ErrorMessages.ElectronicMediumDuplicateCodeInLockingPlan));
                }
            }
            catch (Exception exc)
            {
                // Any exception from the query is turned into a property error under a fixed key
                // with a load-failure message, so Validate still returns a result instead of
                // throwing.
                validationResult.PropertyValidationErrors.Add(new PropertyValidationError("Ein Fehler", MediaStrings.LMWDataLoadFailedInfoBarMessage));
                // Logs through the logger field kept by this class, with the exception and a fixed
                // message.
                logger.Error(exc, "ValidateMediumCodeUniqeness failed");
            }
        }
    }
}
