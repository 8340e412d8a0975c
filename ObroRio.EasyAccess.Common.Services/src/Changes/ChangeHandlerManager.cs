/*
 * Builds and serves a registry of change handlers that tell the job system, for each kind of
 * entity and each edited property path, how to parse a stored string value, which media and
 * components a change or its revert affects, how to load the entity, and how to undo the change on
 * it. The first call to any of the three lookup methods runs InitChangeHandlers, which asks one
 * Init method per modified entity type for a path-to-handler table and then indexes every handler
 * by ChangeType as well. Which handlers exist depends on the current locking plan's philosophy and
 * on IsCurrentLockingPlanSeaNet, both read during that build. The remaining public methods pass
 * through id-to-name or id-to-code lists from the injected managers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObroRio.EasyAccess.Common.Services.AccessRights;
using ObroRio.EasyAccess.Common.Services.Media;
using ObroRio.EasyAccess.Data.Model.AccessProfiles;
using ObroRio.EasyAccess.Data.Model.Calendars;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.Model.Extensions;
using ObroRio.EasyAccess.Data.Model.Jobs;
using ObroRio.EasyAccess.Data.Model.Jobs.Helpers;
using ObroRio.EasyAccess.Data.Model.Media;
using ObroRio.EasyAccess.Data.Model.TimeProfiles;
using ObroRio.EasyAccess.Data.Model.GarbeRia;
using ObroRio.EasyAccess.Common.Core.Helpers;
using ObroRio.EasyAccess.Common.Core;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Common.Services.SeaNet;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using TimeZone = ObroRio.EasyAccess.Data.Model.TimeProfiles.TimeZone;

namespace ObroRio.EasyAccess.Common.Services.Changes
{
    /// <summary>
    /// Holds the injected managers, which the handler lambdas capture and call later when a change
    /// is applied or reverted, plus three lookup tables that stay null until the first lookup and
    /// are then filled together and not rebuilt by this instance.
    /// </summary>
    public class ChangeHandlerManager : IChangeHandlerManager
    {
        /// <summary>
        /// accessProfileManager serves the access profile, door group and medium time profile
        /// handlers, loading profiles, door groups and their assigned media.
        /// </summary>
        private readonly IAccessProfileManager accessProfileManager;
        private readonly ICalendarManager calendarManager;

        private readonly IMediaManager mediaManager;
        private readonly IComponentsManager componentsManager;
        private readonly IAccessRightsManager accessRightsManager;
        /// <summary>
        /// userManager is read only while the tables are built, to pick handlers by philosophy and
        /// by the SeaNet check; its answers at that moment fix the handler set for the lifetime of
        /// this instance.
        /// </summary>
        private readonly ICurrentUserManager userManager;
        private readonly IUiuManager uiuDeviceManager;
        private readonly IVntManager vntDeviceManager;

        // mapping of modified entity type to a dictionary of property path => change handler
        private Dictionary<ModifiedEntityType, Dictionary<string, IChangeHandler>> handlerGlobalCache;
        // dictionary of change type => change hanlder
        private Dictionary<ChangeType, IChangeHandler> handlerCacheByChangeType;

        // a dictionary of ChangeTypes => tuple of ModifiedEntityType and Path
        private Dictionary<ChangeType, Tuple<ModifiedEntityType, string>> changeTypeToModifiedEntityTypeAndPath;


        /// <summary>
        /// Only stores the managers; no table is built here, so the current locking plan is not
        /// consulted until the first lookup.
        /// </summary>
        public ChangeHandlerManager(IAccessProfileManager accessProfileManager,
            ICalendarManager calendarManager,
            IMediaManager mediaManager,
            IComponentsManager componentsManager,
            IAccessRightsManager accessRightsManager,
            ICurrentUserManager userManager,
            IUiuManager uiuDeviceManager,
            IVntManager vntDeviceManager)
        {
            this.accessProfileManager = accessProfileManager;
            this.calendarManager = calendarManager;
            this.mediaManager = mediaManager;
            this.componentsManager = componentsManager;
            this.accessRightsManager = accessRightsManager;
            this.userManager = userManager;
            this.uiuDeviceManager = uiuDeviceManager;
            this.vntDeviceManager = vntDeviceManager;
        }


        /// <summary>
        /// Looks up a handler by entity type and property path. An unknown entity type and an
        /// unknown path throw ArgumentException with different messages, so a caller can tell which
        /// part was missing; a path skipped because of the current philosophy, such as any
        /// VntDevice path in FocusPro, counts as unknown.
        /// </summary>
        public IChangeHandler GetChangeHandler(ModifiedEntityType modType, string propertyPath)
        {
            // Only handlerGlobalCache is tested here, but InitChangeHandlers assigns all three
            // tables, so one build serves every lookup method.
            if (handlerGlobalCache == null) InitChangeHandlers();

            Dictionary<string, IChangeHandler> dict;
            if (handlerGlobalCache.TryGetValue(modType, out dict))
            {
                IChangeHandler handler;
                // Paths are the exact strings PropertyHelper.GetPropertiesName produced at
                // registration, and a handler whose expression IsProperty rejected sits under the
                // empty string, so the caller must pass that same form.
                if (dict.TryGetValue(propertyPath, out handler))
                {
                    return handler;
                }

                throw new ArgumentException("Unknown property path.");
            }

            throw new ArgumentException("Unknown modified entity type.");
        }

        /// <summary>
        /// Finds a handler by its ChangeType alone, through the index built from every entity
        /// table; an unregistered type throws ArgumentException.
        /// </summary>
        public IChangeHandler GetChangeHandler(ChangeType changeType)
        {
            if (handlerCacheByChangeType == null) InitChangeHandlers();

            IChangeHandler handler;
            if (handlerCacheByChangeType.TryGetValue(changeType, out handler))
            {
                return handler;
            }

            throw new ArgumentException("Unknown change type.");
        }

        /// <summary>
        /// Reverse lookup that returns the entity type and path under which the handler for
        /// changeType was registered, so a caller holding only a ChangeType can use the path-based
        /// API. For example, DoorGroup_DoorGroupCode yields DoorGroup together with the path string
        /// produced for dg =&gt; dg.DoorGroupCode.
        /// </summary>
        public Tuple<ModifiedEntityType, string> ChangeTypeToModifiedEntityTypeAndPath(ChangeType changeType)
        {
            if (changeTypeToModifiedEntityTypeAndPath == null) InitChangeHandlers();

            Tuple<ModifiedEntityType, string> tuple;
            if (changeTypeToModifiedEntityTypeAndPath.TryGetValue(changeType, out tuple))
            {
                return tuple;
            }

            throw new ArgumentException("Unknown change type.");
        }

        #region Create change handler

        /// <summary>
        /// Builds one ChangeHandler&lt;TModel&gt; from an expression. For a property it derives the
        /// path name and picks a string-to-object converter by the property's type; otherwise the
        /// path is empty and values stay strings. An optional input transformation runs on the raw
        /// string before that converter. The affected-entity functions, entity loader and revert
        /// action are passed on unchanged, and revertChange defaults to null.
        /// </summary>
        private IChangeHandler CreateChangeHandler<TModel, TProperty>(
            System.Linq.Expressions.Expression<Func<TModel, TProperty>> expression,
            ChangeType changeType,
            Func<IJobModification, AffectedEntities> affectedEntities,
            Func<EntityChange, AffectedEntities> revertAffectedEntities,
            Func<int, object> getEntity,
            out string propertyName,
            Action<object, object, object, IEntityChangeInfo> revertChange = null,
            Func<string, string> convertValueInputTransformation = null)
            where TModel : class
        {
            Func<string, object> convertValue;

            // Only an expression that PropertyHelper accepts as a property gets a typed converter
            // and a named path; anything else takes the else branch.
            if (PropertyHelper.IsProperty(expression))
            {
                // The converter table is rebuilt on every call, and only the entry for this
                // expression's property type is used.
                var typeConverters = new Dictionary<Type, Func<string, object>>();

                // A helper converter function for nullable ints and collection ids
                Func<string, object> toPrimaryKeyNullable = x => !string.IsNullOrEmpty(x) ? int.Parse(x, System.Globalization.CultureInfo.InvariantCulture) : (int?)null;

                // Fill up collection with primitive typeConverters
                typeConverters.Add(typeof(bool), x => bool.Parse(x));
                // The nullable variants turn null or empty input into null, so a change that sets
                // or clears an optional value can be converted; the non-nullable bool, DateTime
                // and int parsers throw on empty or null input.
                typeConverters.Add(typeof(bool?), x => !string.IsNullOrEmpty(x) ? bool.Parse(x) : (bool?)null);
                // Dates and ints are parsed with the invariant culture, so stored strings read the
                // same whatever the regional settings of the machine.
                typeConverters.Add(typeof(DateTime), x => DateTime.Parse(x, System.Globalization.CultureInfo.InvariantCulture));
                typeConverters.Add(typeof(DateTime?), x => !string.IsNullOrEmpty(x) ? DateTime.Parse(x, System.Globalization.CultureInfo.InvariantCulture) : (DateTime?)null);
                typeConverters.Add(typeof(int), x => int.Parse(x, System.Globalization.CultureInfo.InvariantCulture));
                // int? shares the foreign-key converter: "42" gives a boxed 42 and "" gives null.
                typeConverters.Add(typeof(int?), toPrimaryKeyNullable);

                // Fill up collection with nullable integers from the db (foreign key mappings) - these changes do not have own edit dialog
                typeConverters.Add(typeof(ICollection<AccessProfile>), toPrimaryKeyNullable);
                // Collection-typed properties record one member id per change rather than the
                // whole collection, so each converts to a single nullable id; the revert actions
                // from CreateCollectionRevertChange unbox that id with an (int) cast.
                typeConverters.Add(typeof(ICollection<DoorGroup>), toPrimaryKeyNullable);
                typeConverters.Add(typeof(ICollection<ElectronicComponent>), toPrimaryKeyNullable);
                typeConverters.Add(typeof(ICollection<StandardUseElectronicMedium>), toPrimaryKeyNullable);
                typeConverters.Add(typeof(ICollection<ElectronicMediumBase>), toPrimaryKeyNullable);

                // Fill up collection with complex types
                typeConverters.Add(typeof(ICollection<CalendarDetail>), (string x) => {
                    // To support initial changes
                    if (string.IsNullOrEmpty(x))
                    {
                        return null;
                    }

                    return CalendarDetail.Parse(x, System.Globalization.CultureInfo.InvariantCulture);
                });

                typeConverters.Add(typeof(ICollection<TimeZone>), (string x) => {
                    // To support initial changes
                    if (string.IsNullOrEmpty(x))
                    {
                        return null;
                    }

                    // The parsed time zone is passed through TimeZoneHelper.ResetState before it
                    // is returned, so every converted time zone goes through that helper.
                    var timeZone = TimeZone.Parse(x, System.Globalization.CultureInfo.InvariantCulture);
                    TimeZoneHelper.ResetState(timeZone);
                    return timeZone;
                });

                // The path name and the property type come from the same expression, so the key
                // used in the handler table matches the converter chosen below.
                propertyName = PropertyHelper.GetPropertiesName(expression);
                var propertyType = PropertyHelper.GetPropertyType(expression);

                // The indexer throws KeyNotFoundException for a property type with no entry above,
                // so a handler on a new property type needs its converter added to the table
                // first; a long or string property, for example, would fail here during the first
                // lookup.
                convertValue = typeConverters[propertyType];
            }
            else
            {
                // Non-property expressions keep the raw string as the converted value and register
                // under the empty path.
                Func<string, object> defaultConverter = (x) => (object)x;

                propertyName = string.Empty;
                convertValue = defaultConverter;
            }

            Func<string, object> functionToConvertValue = null;
            // When a transformation is given, the composed function runs it first and hands its
            // string result to the type converter; otherwise the converter is used directly.
            // Example for a UIU status: "3|True" is cut to "True" and then parsed as true.
            if (convertValueInputTransformation != null)
            {
                functionToConvertValue = (x) =>
                {
                    string converted = convertValueInputTransformation(x);
                    return convertValue(converted);
                };
            }

            // The handler is built for TModel, so one path table can hold handlers for different
            // model types, as the medium table does with a FocusPlusElectronicMedium property.
            return new ChangeHandler<TModel>(propertyName, changeType, affectedEntities, revertAffectedEntities, getEntity, functionToConvertValue ?? convertValue, revertChange);
        }

        /// <summary>
        /// Produces a revert action for a collection property where each change swaps at most one
        /// member. The new member is removed from the entity's collection and the original one,
        /// fetched by id through getDbEntity, is added back. Example: a change that replaced door
        /// group 8 by 5 has original 8 and new 5, so reverting removes 5 and re-adds the fetched
        /// group 8. An add-only change (original null) just removes, and a remove-only change (new
        /// null) just re-adds.
        /// </summary>
        private Action<object, object, object, IEntityChangeInfo> CreateCollectionRevertChange<TModel, TProperty>(Func<TModel, ICollection<TProperty>> property, Func<int, TProperty> getDbEntity)
            where TProperty : Data.Model.IEntity<int>
        {
            return (entity, originalValue, newValue, unused) =>
            {
                // The entity must be a TModel, or the cast throws InvalidCastException.
                TModel realEntity = (TModel)entity;

                if (newValue != null)
                {
                    // First throws InvalidOperationException if no member has the new id, so the
                    // entity must still hold the member the change added; the value must be a
                    // boxed int for the unboxing cast.
                    var newAdded = property(realEntity).First(x => x.Id == (int)newValue);
                    property(realEntity).Remove(newAdded);
                }

                if (originalValue != null)
                {
                    // The original member is fetched by id rather than built here, so the
                    // collection receives whatever instance the loader returns.
                    var dbEntity = getDbEntity((int)originalValue);
                    property(realEntity).Add(dbEntity);
                }
            };
        }

        /// <summary>
        /// Supplies the time zone that both time profile revert actions use when the original or
        /// new value is null: three empty time ranges and state id 1.
        /// </summary>
        private TimeZone CreateInactiveTimeZone()
        {
            return new TimeZone()
            {
                Time1 = new TimeRange(),
                Time2 = new TimeRange(),
                Time3 = new TimeRange(),
                TimeZoneStateId = 1
                // FromDateTime is ignored
            };
        }

        #endregion




        /// <summary>
        /// Builds all three tables in one pass. Each Init method returns a path-to-handler table
        /// for its entity type, and every handler is then indexed by its ChangeType and by its
        /// entity type and path. Dictionary.Add throws ArgumentException on a repeated key, so a
        /// ChangeType may be registered only once across all entity types and a path only once per
        /// type, or the first lookup fails.
        /// </summary>
        private void InitChangeHandlers()
        {
            // The Init methods run in this order, and each reads the current philosophy itself
            // while building its table.
            this.handlerGlobalCache = new Dictionary<ModifiedEntityType, Dictionary<string, IChangeHandler>>()
            {
                { ModifiedEntityType.ElectronicMedium, InitElectronicMediumChangeHandler() },
                { ModifiedEntityType.MediumTimeProfile, InitMediaTimeProfileChangeHandler() },
                { ModifiedEntityType.AccessProfile, InitAccessProfileChangeHandler() },
                { ModifiedEntityType.ElectronicComponent, InitElectronicComponentChangeHandler() },
                { ModifiedEntityType.DoorGroup, InitDoorGroupChangeHandler() },
                { ModifiedEntityType.Calendar, InitCalendarChangeHandler() },
                { ModifiedEntityType.ComponentTimeProfile, InitComponentTimeProfileChangeHandler() },
                { ModifiedEntityType.UiuDevice, InitUiuDeviceChangeHandler() },
                { ModifiedEntityType.VntDevice, InitVntDeviceChangeHandler() },
            };


            // The two indexes are filled from the finished global table, so they hold exactly the
            // handlers it holds.
            this.handlerCacheByChangeType = new Dictionary<ChangeType, IChangeHandler>();
            this.changeTypeToModifiedEntityTypeAndPath = new Dictionary<ChangeType, Tuple<ModifiedEntityType, string>>();
            foreach (var item in this.handlerGlobalCache)
            {
                foreach (var child in item.Value)
                {
                    this.handlerCacheByChangeType.Add(child.Value.ChangeType, child.Value);
                    // Example: the handler stored in the DoorGroup table for the DoorGroupCode
                    // path adds the entry DoorGroup_DoorGroupCode mapped to DoorGroup and that
                    // path.
                    this.changeTypeToModifiedEntityTypeAndPath.Add(child.Value.ChangeType, new Tuple<ModifiedEntityType, string>(item.Key, child.Key));
                }
            }
        }

        /// <summary>
        /// Handlers for virtual network devices. In a FocusPro locking plan this returns an empty
        /// table, so every VntDevice path lookup there fails with "Unknown property path."
        /// </summary>
        private Dictionary<string, IChangeHandler> InitVntDeviceChangeHandler()
        {
            // The table is keyed by the path names CreateChangeHandler returns through
            // propertyName.
            var handlerCache = new Dictionary<string, IChangeHandler>();

            // Forward and revert both affect only the device itself, tagged as a VntDevice, taking
            // its id from the modification or from the stored change.
            Func<IJobModification, AffectedEntities> defaultAffectedEntities = (mod) =>
                new AffectedEntities(AffectedEntityKind.VntDevice, new List<int>() { mod.ModificationEntityId });

            Func<EntityChange, AffectedEntities> defaultRevertAffectedEntities = (mod) =>
                new AffectedEntities(AffectedEntityKind.VntDevice, new List<int>() { mod.EntityId });

            // The loader is captured here and only called when a change is applied or reverted,
            // not while the table is built.
            Func<int, object> defaultGetEntity = id => vntDeviceManager.GetVntWithDetails(id);

            if (userManager.GetCurrentLockingPlanPhilosophy() == Philosophy.FocusPro)
            {
                return handlerCache;
            }

            IChangeHandler handler = null;
            string propertyName;

            // Full-rewrite blocking is keyed on the Id path and has an empty revert action, so
            // reverting it leaves the loaded device unchanged.
            handler = CreateChangeHandler<VntDevice, int>(
                d => d.Id,
                ChangeType.VntDevice_FullRewriteBlocking, 
                defaultAffectedEntities, 
                defaultRevertAffectedEntities, 
                defaultGetEntity, 
                out propertyName, 
                (entity, originalValue, newValue, entityChange) => {  }
           );

            // Each Add must follow its CreateChangeHandler call, because the next call overwrites
            // propertyName.
            handlerCache.Add(propertyName, handler);


            // These device settings use the plain bool and int converters and pass no revert
            // action, so revertChange stays null for them.
            handler = CreateChangeHandler<VntDevice, bool>(
                d => d.ValidationActive, 
                ChangeType.VntDevice_ValidationActive, 
                defaultAffectedEntities, 
                defaultRevertAffectedEntities, 
                defaultGetEntity, 
                out propertyName
            );

            handlerCache.Add(propertyName, handler);


            handler = CreateChangeHandler<VntDevice, int>(
                d => d.ValidationDays, 
                ChangeType.VntDevice_ValidationDays, 
                defaultAffectedEntities, 
                defaultRevertAffectedEntities, 
                defaultGetEntity, 
                out propertyName
            );

            handlerCache.Add(propertyName, handler);


            handler = CreateChangeHandler<VntDevice, bool>(
                d => d.CollectsEvents, 
                ChangeType.VntDevice_CollectsEvents, 
                defaultAffectedEntities, 
                defaultRevertAffectedEntities, 
                defaultGetEntity, 
                out propertyName
            );

            handlerCache.Add(propertyName, handler);


            handler = CreateChangeHandler<VntDevice, int>(
                d => d.EventsCount, 
                ChangeType.VntDevice_EventsCount, 
                defaultAffectedEntities, 
                defaultRevertAffectedEntities, 
                defaultGetEntity, 
                out propertyName
            );

            handlerCache.Add(propertyName, handler);


            handler = CreateChangeHandler<VntDevice, int>(
                d => d.LanguageId, 
                ChangeType.VntDevice_Language, 
                defaultAffectedEntities, 
                defaultRevertAffectedEntities, 
                defaultGetEntity, 
                out propertyName
            );

            handlerCache.Add(propertyName, handler);

            // The delete job also reverts as a no-op; its key is whatever path CreateChangeHandler
            // yields for d => d, which has to differ from every other key in this table.
            handler = CreateChangeHandler<VntDevice, VntDevice>(
                d => d, 
                ChangeType.VntDevice_DeleteJob, 
                defaultAffectedEntities, 
                defaultRevertAffectedEntities, 
                defaultGetEntity, 
                out propertyName, 
                (entity, originalValue, newValue, entityChange) => {  }
            );

            handlerCache.Add(propertyName, handler);

            return handlerCache;
        }


        /// <summary>
        /// Handlers for the six UIU components of a device. In a FocusPro locking plan no handlers
        /// are registered. For every other philosophy, the stored values carry a '|' separated
        /// prefix that is stripped before parsing.
        /// </summary>
        private Dictionary<string, IChangeHandler> InitUiuDeviceChangeHandler()
        {
            var handlerCache = new Dictionary<string, IChangeHandler>();
            if (userManager.GetCurrentLockingPlanPhilosophy() == Philosophy.FocusPro)
            {
                return handlerCache;
            }

            // As for VNT devices, forward and revert affect only the device itself, here tagged as
            // a UiuDevice.
            Func<IJobModification, AffectedEntities> defaultAffectedEntities = (mod) =>
                new AffectedEntities(AffectedEntityKind.UiuDevice, new List<int>() { mod.ModificationEntityId });

            Func<EntityChange, AffectedEntities> defaultRevertAffectedEntities = (mod) =>
                new AffectedEntities(AffectedEntityKind.UiuDevice, new List<int>() { mod.EntityId });

            Func<int, object> defaultGetEntity = id => uiuDeviceManager.GetUiuWithDetails(id);

            IChangeHandler handler = null;
            string propertyName;

            // Pairs each component's Status path with its ChangeType, one per component 1 to 6, so
            // one loop can register all six with the bool converter.
            var changeTypeAndPathMap = new Tuple<System.Linq.Expressions.Expression<Func<UiuDevice, bool>>, ChangeType>[]
            {
                Tuple.Create<
                    System.Linq.Expressions.Expression<Func<UiuDevice, bool>>,
                    ChangeType>(d => d.UiuComponent1.Status, ChangeType.UiuDevice_Component1_Status),
                Tuple.Create<
                    System.Linq.Expressions.Expression<Func<UiuDevice, bool>>,
                    ChangeType>(d => d.UiuComponent2.Status, ChangeType.UiuDevice_Component2_Status),
                Tuple.Create<
                    System.Linq.Expressions.Expression<Func<UiuDevice, bool>>,
                    ChangeType>(d => d.UiuComponent3.Status, ChangeType.UiuDevice_Component3_Status),
                Tuple.Create<
                    System.Linq.Expressions.Expression<Func<UiuDevice, bool>>,
                    ChangeType>(d => d.UiuComponent4.Status, ChangeType.UiuDevice_Component4_Status),
                Tuple.Create<
                    System.Linq.Expressions.Expression<Func<UiuDevice, bool>>,
                    ChangeType>(d => d.UiuComponent5.Status, ChangeType.UiuDevice_Component5_Status),
                Tuple.Create<
                    System.Linq.Expressions.Expression<Func<UiuDevice, bool>>,
                    ChangeType>(d => d.UiuComponent6.Status, ChangeType.UiuDevice_Component6_Status),
            };

            // Twelve int paths: the OpenTimeout of components 1 to 6 followed by their
            // LockTimeout, each tied to its own ChangeType.
            var changeTypeAndPathMap2 = new Tuple<System.Linq.Expressions.Expression<Func<UiuDevice, int>>, ChangeType>[]
            {
                Tuple.Create<
                    System.Linq.Expressions.Expression<Func<UiuDevice, int>>,
                    ChangeType>(d => d.UiuComponent1.OpenTimeout, ChangeType.UiuDevice_Component1_OpenTimeout),
                Tuple.Create<
                    System.Linq.Expressions.Expression<Func<UiuDevice, int>>,
                    ChangeType>(d => d.UiuComponent2.OpenTimeout, ChangeType.UiuDevice_Component2_OpenTimeout),
                Tuple.Create<
                    System.Linq.Expressions.Expression<Func<UiuDevice, int>>,
                    ChangeType>(d => d.UiuComponent3.OpenTimeout, ChangeType.UiuDevice_Component3_OpenTimeout),
                Tuple.Create<
                    System.Linq.Expressions.Expression<Func<UiuDevice, int>>,
                    ChangeType>(d => d.UiuComponent4.OpenTimeout, ChangeType.UiuDevice_Component4_OpenTimeout),
                Tuple.Create<
                    System.Linq.Expressions.Expression<Func<UiuDevice, int>>,
                    ChangeType>(d => d.UiuComponent5.OpenTimeout, ChangeType.UiuDevice_Component5_OpenTimeout),
                Tuple.Create<
                    System.Linq.Expressions.Expression<Func<UiuDevice, int>>,
                    ChangeType>(d => d.UiuComponent6.OpenTimeout, ChangeType.UiuDevice_Component6_OpenTimeout),


                Tuple.Create<
                    System.Linq.Expressions.Expression<Func<UiuDevice, int>>,
                    ChangeType>(d => d.UiuComponent1.LockTimeout, ChangeType.UiuDevice_Component1_LockTimeout),
                Tuple.Create<
                    System.Linq.Expressions.Expression<Func<UiuDevice, int>>,
                    ChangeType>(d => d.UiuComponent2.LockTimeout, ChangeType.UiuDevice_Component2_LockTimeout),
                Tuple.Create<
                    System.Linq.Expressions.Expression<Func<UiuDevice, int>>,
                    ChangeType>(d => d.UiuComponent3.LockTimeout, ChangeType.UiuDevice_Component3_LockTimeout),
                Tuple.Create<
                    System.Linq.Expressions.Expression<Func<UiuDevice, int>>,
                    ChangeType>(d => d.UiuComponent4.LockTimeout, ChangeType.UiuDevice_Component4_LockTimeout),
                Tuple.Create<
                    System.Linq.Expressions.Expression<Func<UiuDevice, int>>,
                    ChangeType>(d => d.UiuComponent5.LockTimeout, ChangeType.UiuDevice_Component5_LockTimeout),
                Tuple.Create<
                    System.Linq.Expressions.Expression<Func<UiuDevice, int>>,
                    ChangeType>(d => d.UiuComponent6.LockTimeout, ChangeType.UiuDevice_Component6_LockTimeout),
            };

            // The ElectronicComponentId paths of components 1 to 6, registered under the
            // CylinderCode change types; these get a revert action that also updates the
            // components' UiuDeviceId links.
            var changeTypeAndPathMap3 = new Tuple<System.Linq.Expressions.Expression<Func<UiuDevice, int?>>, ChangeType>[]
            {
                Tuple.Create<
                    System.Linq.Expressions.Expression<Func<UiuDevice, int?>>,
                    ChangeType>(d => d.UiuComponent1.ElectronicComponentId, ChangeType.UiuDevice_Component1_CylinderCode),
                Tuple.Create<
                    System.Linq.Expressions.Expression<Func<UiuDevice, int?>>,
                    ChangeType>(d => d.UiuComponent2.ElectronicComponentId, ChangeType.UiuDevice_Component2_CylinderCode),
                Tuple.Create<
                    System.Linq.Expressions.Expression<Func<UiuDevice, int?>>,
                    ChangeType>(d => d.UiuComponent3.ElectronicComponentId, ChangeType.UiuDevice_Component3_CylinderCode),
                Tuple.Create<
                    System.Linq.Expressions.Expression<Func<UiuDevice, int?>>,
                    ChangeType>(d => d.UiuComponent4.ElectronicComponentId, ChangeType.UiuDevice_Component4_CylinderCode),
                Tuple.Create<
                    System.Linq.Expressions.Expression<Func<UiuDevice, int?>>,
                    ChangeType>(d => d.UiuComponent5.ElectronicComponentId, ChangeType.UiuDevice_Component5_CylinderCode),
                Tuple.Create<
                    System.Linq.Expressions.Expression<Func<UiuDevice, int?>>,
                    ChangeType>(d => d.UiuComponent6.ElectronicComponentId, ChangeType.UiuDevice_Component6_CylinderCode),
            };

            // Full-rewrite blocking is keyed on the device Id path, takes no transformation and
            // has an empty revert action.
            handler = CreateChangeHandler<UiuDevice, int>(d => d.Id, ChangeType.UiuDevice_FullRewriteBlocking, defaultAffectedEntities, defaultRevertAffectedEntities, defaultGetEntity, out propertyName, (entity, originalValue, newValue, entityChange) => { });
            handlerCache.Add(propertyName, handler);

            foreach (var item in changeTypeAndPathMap)
            {
                // Status values arrive as '|' separated fields and only the second field is
                // parsed, so "1|False" becomes false; a value with no '|' makes the [1] index
                // throw IndexOutOfRangeException.
                handler = CreateChangeHandler<UiuDevice, bool>(item.Item1, item.Item2, defaultAffectedEntities, defaultRevertAffectedEntities, defaultGetEntity, out propertyName, null, (val) => val.Split('|')[1]);
                handlerCache.Add(propertyName, handler);
            }

            foreach (var item in changeTypeAndPathMap2)
            {
                // Timeouts follow the same second-field rule, so "4|30" parses to 30 with the
                // invariant int parser.
                handler = CreateChangeHandler<UiuDevice, int>(item.Item1, item.Item2, defaultAffectedEntities, defaultRevertAffectedEntities, defaultGetEntity, out propertyName, null, (val) => val.Split('|')[1]);
                handlerCache.Add(propertyName, handler);
            }

            foreach (var item in changeTypeAndPathMap3)
            {
                // Reverting a component assignment restores both sides of the link: the component
                // the change assigned loses its device, the earlier one gets this device again,
                // and the UIU component picked by the first field of the stored original value
                // gets back its component id and cylinder code. The converter reads the third
                // field, so for an original value "2|105|17" it yields 17, and the revert picks
                // the component for 2 and sets its CylinderCode to 105.
                handler = CreateChangeHandler<UiuDevice, int?>(item.Item1, item.Item2, defaultAffectedEntities, defaultRevertAffectedEntities, defaultGetEntity, out propertyName, (entity, originalValue, newValue, entityChange) =>
                {
                    // A non-UiuDevice entity makes the revert a no-op instead of throwing.
                    UiuDevice device = entity as UiuDevice;
                    if (device == null)
                    {
                        return;
                    }

                    // Remove old assigned
                    if (newValue != null)
                    {
                        // The component the change assigned is loaded and detached from any
                        // device; a null new value means nothing was assigned, and this step is
                        // skipped.
                        var component = componentsManager.GetElectronicComponent((int)newValue);
                        component.UiuDeviceId = null;
                    }

                    // Revert back to the old assigned
                    if (originalValue != null)
                    {
                        // The previously assigned component is linked back to this device; a null
                        // original means none was assigned before.
                        var component = componentsManager.GetElectronicComponent((int)originalValue);
                        component.UiuDeviceId = device.Id;
                    }

                    // Convert.ToInt16 throws FormatException if the first field is not a number,
                    // and a value with fewer than two fields fails at the [1] index below.
                    short state = Convert.ToInt16(entityChange.OriginalValue.Split('|')[0]);
                    var uc = device.GetUiuComponentFromInterface(state);
                    // Unboxing to int? keeps the original id, and a null original clears the link.
                    uc.ElectronicComponentId = (int?)originalValue;
                    string val = entityChange.OriginalValue.Split('|')[1];
                    // An empty second field sets CylinderCode to null; otherwise it is parsed with
                    // the current culture, unlike the invariant converters in CreateChangeHandler.
                    uc.CylinderCode = !string.IsNullOrEmpty(val) ? (int?)int.Parse(val) : null;
                }, (val) => val.Split('|')[2]);
                handlerCache.Add(propertyName, handler);
            }

            return handlerCache;
        }

        private Dictionary<string, IChangeHandler> InitComponentTimeProfileChangeHandler()
        {
            var handlerCache = new Dictionary<string, IChangeHandler>();

            IChangeHandler handler = null;
            string propertyName;

            // Forward changes affect the components the manager reports for this time profile id;
            // no media are affected, so the first argument is null.
            Func<IJobModification, AffectedEntities> defaultAffectedEntities = (mod) =>
            {
                var ecs = componentsManager.GetAffectedElectronicComponentsIdForTimeProfile(mod.ModificationEntityId);
                return new AffectedEntities(null, ecs);
            };
            
            // Reverts use a different query, GetAllElectronicComponentsIdForTimeProfileForRevert,
            // on the stored change's entity id, again components only.
            Func<EntityChange, AffectedEntities> defaultRevertAffectedEntities = (mod) =>
            {
                var ecs = componentsManager.GetAllElectronicComponentsIdForTimeProfileForRevert(mod.EntityId);
                return new AffectedEntities(null, ecs);
            };

            Func<int, object> defaultGetEntity = id => componentsManager.GetComponentTimeProfileIncludingDetails(id);

            // Each change covers one time zone of the profile and is converted by the TimeZone
            // parser.
            handler = CreateChangeHandler<TimeProfile, ICollection<TimeZone>>(
                                tp => tp.TimeZones,
                                ChangeType.ComponentTimeProfile_TimeZones,
                                defaultAffectedEntities,
                                defaultRevertAffectedEntities,
                                defaultGetEntity,
                                out propertyName,
                                (entity, originalValue, newValue, entityChange) =>
                                {
                                    // Revert timezone to original state
                                    TimeProfile timeProfile = (TimeProfile)entity;
                                    // Either side may be null for a time zone that was added or
                                    // cleared; each null side becomes an inactive time zone, so
                                    // the match and copy below have objects to work on. The
                                    // profile's time zone whose ToString equals the new value's is
                                    // then overwritten in place by the original, and First throws
                                    // InvalidOperationException if none matches.
                                    if (originalValue == null)
                                    {
                                        originalValue = CreateInactiveTimeZone();
                                    }

                                    if (newValue == null)
                                    {
                                        newValue = CreateInactiveTimeZone();
                                    }

                                    // Needs to keep the previous object reference
                                    TimeZone originalTimeZone = timeProfile.TimeZones.First(x => x.ToString().Equals(newValue.ToString()));
                                    ((TimeZone)originalValue).CopyTo(originalTimeZone);
                                });

            handlerCache.Add(propertyName, handler);
            
            return handlerCache;
        }

        private Dictionary<string, IChangeHandler> InitCalendarChangeHandler()
        {
            var handlerCache = new Dictionary<string, IChangeHandler>();

            IChangeHandler handler = null;
            string propertyName;

            // Forward changes affect the components the manager lists for this calendar; no media
            // are affected.
            Func<IJobModification, AffectedEntities> defaultAffectedEntities = (mod) =>
            {
                var ecs = calendarManager.GetAffectedElectronicComponentIdForCalendar(mod.ModificationEntityId);
                return new AffectedEntities(null, ecs);
            };
            
            // Reverts take the ids of the components assigned to the calendar, read through the
            // same loader that defaultGetEntity uses.
            Func<EntityChange, AffectedEntities> defaultRevertAffectedEntities = (mod) =>
            {
                var cal = calendarManager.GetCalendarWithDetailsAndAssignedComponents(mod.EntityId);
                return new AffectedEntities(null, cal.AssignedComponents.Select(c => c.Id));
            };

            Func<int, object> defaultGetEntity = id => calendarManager.GetCalendarWithDetailsAndAssignedComponents(id);

            handler = CreateChangeHandler<Calendar, ICollection<CalendarDetail>>(
                                cal => cal.Details,
                                ChangeType.Calendar_Details,
                                defaultAffectedEntities,
                                defaultRevertAffectedEntities,
                                defaultGetEntity,
                                out propertyName,
                                (entity, originalValue, newValue, entityChange) =>
                                {
                                    // Each calendar change adds, edits or deletes one detail, told
                                    // apart by which value is null: new only is an add, both set
                                    // is an edit, original only is a delete, and both null does
                                    // nothing.
                                    Calendar realEntity = (Calendar)entity;
                                    if (newValue != null) // value added
                                    {
                                        // The detail the change produced is found by matching
                                        // ToString forms; First throws InvalidOperationException
                                        // if the calendar no longer holds it.
                                        CalendarDetail newDetail = realEntity.Details.First(x => x.ToString().Equals(newValue.ToString()));
                                        if (originalValue == null) // add => undo by delete
                                        {
                                            realEntity.Details.Remove(newDetail);
                                            // The detail is removed from the calendar's collection
                                            // first and deleted from storage only when
                                            // CanDeleteCalendarDetail allows it; otherwise it
                                            // stays stored but is no longer in this calendar's
                                            // collection.
                                            if (calendarManager.CanDeleteCalendarDetail(newDetail))
                                            {
                                                calendarManager.DeleteCalendarDetail(newDetail);
                                            }
                                        }
                                        else
                                        {
                                            // delta update => revert by undo delta update
                                            ((CalendarDetail)originalValue).CopyTo(newDetail);
                                        }
                                    }
                                    else if (originalValue != null) // value deleted
                                    {
                                        // re-add the old value, could be an "unchanged" value
                                        calendarManager.InsertOrUpdateCalendarDetail((CalendarDetail)originalValue);
                                        // The original detail is stored through
                                        // InsertOrUpdateCalendarDetail before it is added back to
                                        // the collection.
                                        realEntity.Details.Add((CalendarDetail)originalValue);
                                    }
                                });

            handlerCache.Add(propertyName, handler);
            
            return handlerCache;
        }

        private Dictionary<string, IChangeHandler> InitDoorGroupChangeHandler()
        {
            var handlerCache = new Dictionary<string, IChangeHandler>();
            // Forward changes on a door group affect every medium assigned to any of its access
            // profiles and every component in the group. Example: profiles with media {1,2} and
            // {3} in a group holding component 7 give media 1, 2, 3 and component 7.
            Func<IJobModification, AffectedEntities> defaultAffectedEntities = (mod) =>
            {
                var affectedDg = accessProfileManager.GetDoorGroupWithAllDetails(mod.ModificationEntityId);

                return new AffectedEntities(
                    affectedDg.AccessProfiles
                        .SelectMany(ap => ap.AssignedMedia)
                        .Select(m => m.Id).ToList(), 
                    affectedDg.ElectronicComponents
                        .Select(ec => ec.Id).ToList()
               );
            };

            // The revert runs the same query on the stored change's entity id, so it reaches the
            // media and components the group has at revert time.
            Func<EntityChange, AffectedEntities> defaultRevertAffectedEntities = (mod) =>
            {
                var affectedDg = accessProfileManager.GetDoorGroupWithAllDetails(mod.EntityId);

                return new AffectedEntities(
                    affectedDg.AccessProfiles
                        .SelectMany(ap => ap.AssignedMedia)
                        .Select(m => m.Id).ToList(), 
                    affectedDg.ElectronicComponents
                        .Select(ec => ec.Id).ToList()
                );
            };

            // The entity for apply and revert comes from componentsManager, while the affected
            // sets above come from accessProfileManager.
            Func<int, object> defaultGetEntity = id => componentsManager.GetDoorGroupFullDetails(id);

            string propertyName;

            // Only the door group code is tracked, with the int converter and no revert action.
            IChangeHandler handler = CreateChangeHandler<DoorGroup, int>(
                                            dg => dg.DoorGroupCode,
                                            ChangeType.DoorGroup_DoorGroupCode,
                                            defaultAffectedEntities,
                                            defaultRevertAffectedEntities,
                                            defaultGetEntity,
                                            out propertyName);

            handlerCache.Add(propertyName, handler);


            return handlerCache;
        }

        /// <summary>
        /// Handlers for lock settings. A common set is always registered, and further ones depend
        /// on the philosophy or on GarbeRia. The affected entity is always just the lock itself.
        /// </summary>
        private Dictionary<string, IChangeHandler> InitElectronicComponentChangeHandler()
        {
            var handlerCache = new Dictionary<string, IChangeHandler>();

            IChangeHandler handler = null;
            string propertyName;

            // Forward and revert both affect just the one component, with no media.
            Func<IJobModification, AffectedEntities> defaultAffectedEntities = (mod) =>
                new AffectedEntities(null, new List<int>() { mod.ModificationEntityId });

            Func<EntityChange, AffectedEntities> defaultRevertAffectedEntities = (mod) =>
                new AffectedEntities(null, new List<int>() { mod.EntityId });

            Func<int, object> defaultGetEntity = id => componentsManager.GetElectronicComponentIncludingDetails(id);

            // The whole-component full rewrite and the blocking rewrite on the Id path both revert
            // as no-ops.
            handler = CreateChangeHandler<ElectronicComponent, ElectronicComponent>(x => x, ChangeType.Component_FullRewrite, defaultAffectedEntities, defaultRevertAffectedEntities, defaultGetEntity, out propertyName, (entity, originalValue, newValue, entityChange) => { });
            handlerCache.Add(propertyName, handler);

            handler = CreateChangeHandler<ElectronicComponent, int>(x => x.Id, ChangeType.Component_FullRewriteBlocking, defaultAffectedEntities, defaultRevertAffectedEntities, defaultGetEntity, out propertyName, (entity, originalValue, newValue, entityChange) => { });
            handlerCache.Add(propertyName, handler);

            handler = CreateChangeHandler<ElectronicComponent, int?>(c => c.TransactionLimit, ChangeType.Component_TransactionLimit, defaultAffectedEntities, defaultRevertAffectedEntities, defaultGetEntity, out propertyName);
            handlerCache.Add(propertyName, handler);

            handler = CreateChangeHandler<ElectronicComponent, int?>(c => c.FunctionalStatusId, ChangeType.Component_FunctionalStatus, defaultAffectedEntities, defaultRevertAffectedEntities, defaultGetEntity, out propertyName);
            handlerCache.Add(propertyName, handler);
            
            // Start and end dates are tracked as separate date and active-flag paths on the nested
            // StartDate and EndDate, using the nullable DateTime and bool converters.
            handler = CreateChangeHandler<ElectronicComponent, DateTime?>(c => c.StartDate.Date, ChangeType.Component_StartDate, defaultAffectedEntities, defaultRevertAffectedEntities, defaultGetEntity, out propertyName);
            handlerCache.Add(propertyName, handler);

            handler = CreateChangeHandler<ElectronicComponent, bool?>(c => c.StartDate.IsActive, ChangeType.Component_StartDateActive, defaultAffectedEntities, defaultRevertAffectedEntities, defaultGetEntity, out propertyName);
            handlerCache.Add(propertyName, handler);

            handler = CreateChangeHandler<ElectronicComponent, DateTime?>(c => c.EndDate.Date, ChangeType.Component_EndDate, defaultAffectedEntities, defaultRevertAffectedEntities, defaultGetEntity, out propertyName);
            handlerCache.Add(propertyName, handler);

            handler = CreateChangeHandler<ElectronicComponent, bool?>(c => c.EndDate.IsActive, ChangeType.Component_EndDateActive, defaultAffectedEntities, defaultRevertAffectedEntities, defaultGetEntity, out propertyName);
            handlerCache.Add(propertyName, handler);

            handler = CreateChangeHandler<ElectronicComponent, int>(c => c.FreepassModeId, ChangeType.Component_FreepassMode, defaultAffectedEntities, defaultRevertAffectedEntities, defaultGetEntity, out propertyName);
            handlerCache.Add(propertyName, handler);
            
            handler = CreateChangeHandler<ElectronicComponent, bool>(c => c.VisualSignaling, ChangeType.Component_VisualSignaling, defaultAffectedEntities, defaultRevertAffectedEntities, defaultGetEntity, out propertyName);
            handlerCache.Add(propertyName, handler);

            handler = CreateChangeHandler<ElectronicComponent, bool>(c => c.SoundSignaling, ChangeType.Component_SoundSignaling, defaultAffectedEntities, defaultRevertAffectedEntities, defaultGetEntity, out propertyName);
            handlerCache.Add(propertyName, handler);

            handler = CreateChangeHandler<ElectronicComponent, int?>(c => c.ComponentTimeProfileId, ChangeType.Component_TimeProfile, defaultAffectedEntities, defaultRevertAffectedEntities, defaultGetEntity, out propertyName);
            handlerCache.Add(propertyName, handler);

            handler = CreateChangeHandler<ElectronicComponent, bool>(c => c.SummerTime, ChangeType.Component_SummerTime, defaultAffectedEntities, defaultRevertAffectedEntities, defaultGetEntity, out propertyName);
            handlerCache.Add(propertyName, handler);

            handler = CreateChangeHandler<ElectronicComponent, int?>(c => c.CalendarId, ChangeType.Component_Calendar, defaultAffectedEntities, defaultRevertAffectedEntities, defaultGetEntity, out propertyName);
            handlerCache.Add(propertyName, handler);

            // Door group membership and the battery and validation modes exist only in FocusPro. The
            // medium transaction and LED settings exist only outside it.
            if (userManager.GetCurrentLockingPlanPhilosophy() == Philosophy.FocusPro)
            {
                // Door group membership reverts through the collection helper, loading door groups
                // by id from componentsManager.
                handler = CreateChangeHandler<ElectronicComponent, ICollection<DoorGroup>>(c => c.DoorGroups, ChangeType.Component_DoorGroups, defaultAffectedEntities, defaultRevertAffectedEntities, defaultGetEntity, out propertyName, CreateCollectionRevertChange<ElectronicComponent, DoorGroup>(ec => ec.DoorGroups, componentsManager.GetDoorGroup));
                handlerCache.Add(propertyName, handler);

                handler = CreateChangeHandler<ElectronicComponent, int>(c => c.BatteryOffStatusId, ChangeType.Component_BatteryOffStatus, defaultAffectedEntities, defaultRevertAffectedEntities, defaultGetEntity, out propertyName);
                handlerCache.Add(propertyName, handler);

                handler = CreateChangeHandler<ElectronicComponent, int?>(c => c.ValidationModeId, ChangeType.Component_ValidationMode, defaultAffectedEntities, defaultRevertAffectedEntities, defaultGetEntity, out propertyName);
                handlerCache.Add(propertyName, handler);
            }
            else
            {
                handler = CreateChangeHandler<ElectronicComponent, bool>(c => c.WriteTransactionOnMedium, ChangeType.Component_WriteTransactionsToMedia, defaultAffectedEntities, defaultRevertAffectedEntities, defaultGetEntity, out propertyName);
                handlerCache.Add(propertyName, handler);
                
                handler = CreateChangeHandler<ElectronicComponent, bool>(c => c.OperationModeLed, ChangeType.Component_OperationModeLed, defaultAffectedEntities, defaultRevertAffectedEntities, defaultGetEntity, out propertyName);
                handlerCache.Add(propertyName, handler);
            }

            // This check is independent of the FocusPro split above, so only Standard plans get
            // the CylinderCodeListOnMedium handler.
            if (userManager.GetCurrentLockingPlanPhilosophy() == Philosophy.Standard)
            {
                handler = CreateChangeHandler<ElectronicComponent, bool>(c => c.CylinderCodeListOnMedium, ChangeType.Component_WriteEnabledScToMedia, defaultAffectedEntities, defaultRevertAffectedEntities, defaultGetEntity, out propertyName);
                handlerCache.Add(propertyName, handler);
            }

            // Denied media are tracked for every philosophy except Standard.
            if (userManager.GetCurrentLockingPlanPhilosophy() != Philosophy.Standard)
            {
                // Denied media revert through the collection helper, loading each medium by id
                // through GetElectronicMediumBase.
                handler = CreateChangeHandler<ElectronicComponent, ICollection<ElectronicMediumBase>>(c => c.DeniedMedia, ChangeType.Component_DeniedMedia, defaultAffectedEntities, defaultRevertAffectedEntities, defaultGetEntity, out propertyName, CreateCollectionRevertChange<ElectronicComponent, ElectronicMediumBase>(ec => ec.DeniedMedia, mediaManager.GetElectronicMediumBase));
                handlerCache.Add(propertyName, handler);
            }

            // Logging and error-access settings are registered only when the current locking plan
            // is GarbeRia, and this check is independent of the philosophy checks above.
            if (userManager.IsCurrentLockingPlanSeaNet())
            {
                // Battery warnings and transactions each get an on/off flag and an int count, plus
                // the access-on-error flag, all with no revert action.
                handler = CreateChangeHandler<ElectronicComponent, bool>(c => c.LogBatteryStatus, ChangeType.Component_SeaNet_RecordBatteryWarnings, defaultAffectedEntities, defaultRevertAffectedEntities, defaultGetEntity, out propertyName);
                handlerCache.Add(propertyName, handler);
                
                handler = CreateChangeHandler<ElectronicComponent, int>(c => c.LogBatteryStatusCount, ChangeType.Component_SeaNet_TransmitWarningsCount, defaultAffectedEntities, defaultRevertAffectedEntities, defaultGetEntity, out propertyName);
                handlerCache.Add(propertyName, handler);
                
                handler = CreateChangeHandler<ElectronicComponent, bool>(c => c.LogTransactions, ChangeType.Component_SeaNet_RecordTransactions, defaultAffectedEntities, defaultRevertAffectedEntities, defaultGetEntity, out propertyName);
                handlerCache.Add(propertyName, handler);
                
                handler = CreateChangeHandler<ElectronicComponent, int>(c => c.LogTransactionsCount, ChangeType.Component_SeaNet_TransmitTransactionsCount, defaultAffectedEntities, defaultRevertAffectedEntities, defaultGetEntity, out propertyName);
                handlerCache.Add(propertyName, handler);
                
                handler = CreateChangeHandler<ElectronicComponent, bool>(c => c.AllowAccessOnError, ChangeType.Component_SeaNet_AllowAccessOnError, defaultAffectedEntities, defaultRevertAffectedEntities, defaultGetEntity, out propertyName);
                handlerCache.Add(propertyName, handler);
            }

            return handlerCache;
        }

        private Dictionary<string, IChangeHandler> InitElectronicMediumChangeHandler()
        {
            var handlerCache = new Dictionary<string, IChangeHandler>();

            IChangeHandler handler;
            string propertyName;

            // Medium changes affect only the medium itself, passed as the media list with no
            // components.
            Func<IJobModification, AffectedEntities> defaultAffectedEntities = (mod) =>
                new AffectedEntities(new List<int>() { mod.ModificationEntityId }, null);

            Func<EntityChange, AffectedEntities> defaultRevertAffectedEntities = (mod) =>
                new AffectedEntities(new List<int>() { mod.EntityId }, null);

            // The same fully detailed medium is loaded for both apply and revert.
            Func<int, object> defaultGetEntity = id => mediaManager.GetElectronicMediumFullDetails(id);

            // Full rewrite and blocking rewrite revert as no-ops, as they do for components.
            handler = CreateChangeHandler<StandardUseElectronicMedium, StandardUseElectronicMedium>(x => x, ChangeType.Medium_FullRewrite, defaultAffectedEntities, defaultRevertAffectedEntities, defaultGetEntity, out propertyName, (entity, originalValue, newValue, entityChange) => { });
            handlerCache.Add(propertyName, handler);

            handler = CreateChangeHandler<StandardUseElectronicMedium, int>(x => x.Id, ChangeType.Medium_FullRewriteBlocking, defaultAffectedEntities, defaultRevertAffectedEntities, defaultGetEntity, out propertyName, (entity, originalValue, newValue, entityChange) => { });
            handlerCache.Add(propertyName, handler);


            handler = CreateChangeHandler<StandardUseElectronicMedium, bool>(x => x.DoesCollectBatteryStatus, ChangeType.Medium_CollectBatteryStatus, defaultAffectedEntities, defaultRevertAffectedEntities, defaultGetEntity, out propertyName);
            handlerCache.Add(propertyName, handler);

            handler = CreateChangeHandler<StandardUseElectronicMedium, bool>(x => x.DoesCollectEvents, ChangeType.Medium_CollectEvents, defaultAffectedEntities, defaultRevertAffectedEntities, defaultGetEntity, out propertyName);
            handlerCache.Add(propertyName, handler);

            handler = CreateChangeHandler<StandardUseElectronicMedium, bool>(x => x.HasCommunicationFunction, ChangeType.Medium_CommunicationFunction, defaultAffectedEntities, defaultRevertAffectedEntities, defaultGetEntity, out propertyName);
            handlerCache.Add(propertyName, handler);

            handler = CreateChangeHandler<StandardUseElectronicMedium, DateTime?>(x => x.StartDate.Date, ChangeType.Medium_StartDate, defaultAffectedEntities, defaultRevertAffectedEntities, defaultGetEntity, out propertyName);
            handlerCache.Add(propertyName, handler);

            handler = CreateChangeHandler<StandardUseElectronicMedium, bool?>(x => x.StartDate.IsActive, ChangeType.Medium_StartDateActive, defaultAffectedEntities, defaultRevertAffectedEntities, defaultGetEntity, out propertyName);
            handlerCache.Add(propertyName, handler);

            handler = CreateChangeHandler<StandardUseElectronicMedium, DateTime?>(x => x.EndDate.Date, ChangeType.Medium_EndDate, defaultAffectedEntities, defaultRevertAffectedEntities, defaultGetEntity, out propertyName);
            handlerCache.Add(propertyName, handler);

            handler = CreateChangeHandler<StandardUseElectronicMedium, bool?>(x => x.EndDate.IsActive, ChangeType.Medium_EndDateActive, defaultAffectedEntities, defaultRevertAffectedEntities, defaultGetEntity, out propertyName);
            handlerCache.Add(propertyName, handler);

            // ValidationActive is tracked under the Medium_AutoUpdateDateActive change type.
            handler = CreateChangeHandler<StandardUseElectronicMedium, bool>(x => x.ValidationActive, ChangeType.Medium_AutoUpdateDateActive, defaultAffectedEntities, defaultRevertAffectedEntities, defaultGetEntity, out propertyName);
            handlerCache.Add(propertyName, handler);

            if (userManager.GetCurrentLockingPlanPhilosophy() == Philosophy.FocusPro)
            {
                // Only FocusPro tracks the auto-update distance, a nullable int.
                handler = CreateChangeHandler<FocusPlusElectronicMedium, int?>(x => x.AutoUpdateDistance, ChangeType.Medium_AutoUpdateDistance, defaultAffectedEntities, defaultRevertAffectedEntities, defaultGetEntity, out propertyName);
                handlerCache.Add(propertyName, handler);

                // Access profile membership reverts through CreateAccessProfilesRevertChange,
                // which also recomputes the medium's occupied blocks.
                handler = CreateChangeHandler<StandardUseElectronicMedium, ICollection<AccessProfile>>(x => x.AccessProfiles, ChangeType.Medium_AccessProfiles, defaultAffectedEntities, defaultRevertAffectedEntities, defaultGetEntity, out propertyName, CreateAccessProfilesRevertChange());
                handlerCache.Add(propertyName, handler);
            }
            else
            {
                // Outside FocusPro the article can be changed, but undoing the change leaves the
                // entity untouched.
                handler = CreateChangeHandler<StandardUseElectronicMedium, int>(x => x.ArticleId, ChangeType.Medium_DisableJobNumberReset, defaultAffectedEntities, defaultRevertAffectedEntities, defaultGetEntity, out propertyName, (entity, originalValue, newValue, entityChange) => { });
                handlerCache.Add(propertyName, handler);
            }

            return handlerCache;
        }

        // Refreshes counter for number of blocks
        private Action<object, object, object, IEntityChangeInfo> CreateAccessProfilesRevertChange()
        {
            // Builds the plain collection revert for the medium's AccessProfiles, loading profiles
            // by id from accessProfileManager.
            Action<object, object, object, IEntityChangeInfo> defaultRevert =
                CreateCollectionRevertChange<StandardUseElectronicMedium, AccessProfile>(
                    ap => ap.AccessProfiles, accessProfileManager.GetAccessProfile);

            // The collection is reverted first, so the block count below is summed over the
            // restored profiles.
            return (entity, originalValue, newValue, entityChangeInfo) => {
                defaultRevert(entity, originalValue, newValue, entityChangeInfo);

                // Refresh occupied blocks count
                StandardUseElectronicMedium realEntity = (StandardUseElectronicMedium)entity;
                // Example: after the revert the medium holds profiles with BlockSize 2 and 3, so
                // OccupiedBlocks becomes 5; an empty collection gives 0.
                int sumOfOccupiedBlocks = realEntity.AccessProfiles.Sum(ap => ap.BlockSize);
                realEntity.MediumCapacity.OccupiedBlocks = sumOfOccupiedBlocks;
            };
        }

        /// <summary>
        /// Handlers for access profile changes. FocusPro has a full set scoped to its media, while
        /// Standard and Focus have a smaller set. Where both branches register the same path,
        /// MediumTimeProfileId, it is tied to the same ChangeType, the one the data layer reads.
        /// </summary>
        private Dictionary<string, IChangeHandler> InitAccessProfileChangeHandler()
        {
            var handlerCache = new Dictionary<string, IChangeHandler>();

            string propertyName;
            IChangeHandler handler;

            // Both branches load the profile with details for apply and revert.
            Func<int, object> defaultGetEntity = id => accessProfileManager.GetAccessProfileWithDetails(id);

            if (userManager.GetCurrentLockingPlanPhilosophy() == Philosophy.FocusPro)
            {
                // FocusPro forward changes are limited to media in the current locking plan. Reverts
                // take all media assigned to the profile.
                Func<IJobModification, AffectedEntities> defaultAffectedEntities = (mod) =>
                    new AffectedEntities(accessProfileManager.GetAffectedElectronicMediaIdInCurrentLockingPlanForAccessProfile(mod.ModificationEntityId));

                Func<EntityChange, AffectedEntities> defaultRevertAffectedEntities = (mod) =>
                    new AffectedEntities(accessProfileManager.GetAccessProfileWithAssignedMedia(mod.EntityId).AssignedMedia.Select(medium => medium.Id));

                // Allowed and denied components and allowed door groups each revert through the
                // collection helper, loading members by id.
                handler = CreateChangeHandler<AccessProfile, ICollection<ElectronicComponent>>(ap => ap.AllowedComponents, ChangeType.AccessProfile_AllowedComponents, defaultAffectedEntities, defaultRevertAffectedEntities, defaultGetEntity, out propertyName, CreateCollectionRevertChange<AccessProfile, ElectronicComponent>(ap => ap.AllowedComponents, componentsManager.GetElectronicComponent));
                handlerCache.Add(propertyName, handler);

                handler = CreateChangeHandler<AccessProfile, ICollection<ElectronicComponent>>(ap => ap.DeniedComponents, ChangeType.AccessProfile_DeniedComponents, defaultAffectedEntities, defaultRevertAffectedEntities, defaultGetEntity, out propertyName, CreateCollectionRevertChange<AccessProfile, ElectronicComponent>(ap => ap.DeniedComponents, componentsManager.GetElectronicComponent));
                handlerCache.Add(propertyName, handler);

                handler = CreateChangeHandler<AccessProfile, ICollection<DoorGroup>>(ap => ap.AllowedDoorGroups, ChangeType.AccessProfile_AllowedDoorGroups, defaultAffectedEntities, defaultRevertAffectedEntities, defaultGetEntity, out propertyName, CreateCollectionRevertChange<AccessProfile, DoorGroup>(ap => ap.AllowedDoorGroups, componentsManager.GetDoorGroup));
                handlerCache.Add(propertyName, handler);

                // Profile start and end dates use the same date and active-flag split as
                // components and media.
                handler = CreateChangeHandler<AccessProfile, DateTime?>(ap => ap.StartDate.Date, ChangeType.AccessProfile_StartDate, defaultAffectedEntities, defaultRevertAffectedEntities, defaultGetEntity, out propertyName);
                handlerCache.Add(propertyName, handler);

                handler = CreateChangeHandler<AccessProfile, bool?>(ap => ap.StartDate.IsActive, ChangeType.AccessProfile_StartDateActive, defaultAffectedEntities, defaultRevertAffectedEntities, defaultGetEntity, out propertyName);
                handlerCache.Add(propertyName, handler);

                handler = CreateChangeHandler<AccessProfile, DateTime?>(ap => ap.EndDate.Date, ChangeType.AccessProfile_EndDate, defaultAffectedEntities, defaultRevertAffectedEntities, defaultGetEntity, out propertyName);
                handlerCache.Add(propertyName, handler);

                handler = CreateChangeHandler<AccessProfile, bool?>(ap => ap.EndDate.IsActive, ChangeType.AccessProfile_EndDateActive, defaultAffectedEntities, defaultRevertAffectedEntities, defaultGetEntity, out propertyName);
                handlerCache.Add(propertyName, handler);

                handler = CreateChangeHandler<AccessProfile, int?>(ap => ap.MediumTimeProfileId, ChangeType.AccessProfile_MediumTimeProfile, defaultAffectedEntities, defaultRevertAffectedEntities, defaultGetEntity, out propertyName);
                handlerCache.Add(propertyName, handler);
            } // Standard or Focus
            else
            {
                // Outside FocusPro, forward and revert both affect every medium assigned to the
                // profile, looked up by the modification's or the stored change's id.
                Func<IJobModification, AffectedEntities> defaultAffectedEntities = (mod) =>
                    new AffectedEntities(accessProfileManager.GetAccessProfileWithAssignedMedia(mod.ModificationEntityId).AssignedMedia.Select(medium => medium.Id));

                Func<EntityChange, AffectedEntities> defaultRevertAffectedEntities = (mod) =>
                    new AffectedEntities(accessProfileManager.GetAccessProfileWithAssignedMedia(mod.EntityId).AssignedMedia.Select(medium => medium.Id));

                handler = CreateChangeHandler<AccessProfile, int?> (ap => ap.MediumTimeProfileId, ChangeType.AccessProfile_MediumTimeProfile, defaultAffectedEntities, defaultRevertAffectedEntities, defaultGetEntity, out propertyName);
                handlerCache.Add(propertyName, handler);

                // A Focus medium keeps its allowed locks on its own profile, as its mass edit records them.
                if (userManager.GetCurrentLockingPlanPhilosophy() == Philosophy.Standard || userManager.GetCurrentLockingPlanPhilosophy() == Philosophy.Focus)
                {
                    handler = CreateChangeHandler<AccessProfile, ICollection<ElectronicComponent>>(ap => ap.AllowedComponents, ChangeType.AccessProfile_AllowedComponents, defaultAffectedEntities, defaultRevertAffectedEntities, defaultGetEntity, out propertyName, CreateCollectionRevertChange<AccessProfile, ElectronicComponent>(ap => ap.AllowedComponents, componentsManager.GetElectronicComponent));
                    handlerCache.Add(propertyName, handler);
                }

                // AssignedMedia changes affect locks instead of media: the components the access
                // rights manager reports as allowed for the profile.
                Func<IJobModification, AffectedEntities> defaultAffectedEntitiesMediaAP = (mod) =>
                    new AffectedEntities(null, accessRightsManager.GetAllowedComponentIdsForAccessProfile(mod.ModificationEntityId));

                Func<EntityChange, AffectedEntities> defaultRevertAffectedEntitiesMediaAP = (mod) =>
                    new AffectedEntities(null, accessRightsManager.GetAllowedComponentIdsForAccessProfile(mod.EntityId));

                // This handler sits in the access profile table under the AssignedMedia path but
                // uses ChangeType.Component_AllowedMedia, so ChangeTypeToModifiedEntityTypeAndPath
                // maps that type to AccessProfile. Its revert adds or removes a medium loaded
                // through GetElectronicMedium.
                handler = CreateChangeHandler<AccessProfile, ICollection<StandardUseElectronicMedium>>(ap => ap.AssignedMedia, ChangeType.Component_AllowedMedia, defaultAffectedEntitiesMediaAP, defaultRevertAffectedEntitiesMediaAP, defaultGetEntity, out propertyName, CreateCollectionRevertChange<AccessProfile, StandardUseElectronicMedium>(ap => ap.AssignedMedia, mediaManager.GetElectronicMedium));
                handlerCache.Add(propertyName, handler);
            }
            
            return handlerCache;
        }

        /// <summary>
        /// Registers one time zone handler for medium time profiles; it matches the component time
        /// profile handler but loads the profile and counts affected media through the media and
        /// access profile managers.
        /// </summary>
        private Dictionary<string, IChangeHandler> InitMediaTimeProfileChangeHandler()
        {
            string propertyName;

            var handlerCache = new Dictionary<string, IChangeHandler>();

            // Forward changes affect the media the manager reports for this time profile, passed
            // as an array to the media-only constructor.
            Func<IJobModification, AffectedEntities> defaultAffectedEntities = (mod) =>
                new AffectedEntities(mediaManager.GetAffectedMediaIdsForMediumTimeProfile(mod.ModificationEntityId).ToArray());

            // Reverts gather the media assigned to each access profile that uses the time profile,
            // merging them with Union into one list before taking their ids.
            Func<EntityChange, AffectedEntities> defaultRevertAffectedEntities = (mod) =>
            {
                var aps = mediaManager.GetTimeProfileAccessProfiles(mod.EntityId);
                var media = new List<StandardUseElectronicMedium>();

                foreach (var item in aps)
                {
                    media = accessProfileManager.GetAccessProfileWithAssignedMedia(item.Id).AssignedMedia.Union(media).ToList();
                }

                return new AffectedEntities(media.Select(medium => medium.Id));
            };

            Func<int, object> defaultGetEntity = id => mediaManager.GetMediumTimeProfileIncludingDetails(id);

            var changeHandler = CreateChangeHandler<TimeProfile, ICollection<TimeZone>>(
                                tp => tp.TimeZones, 
                                ChangeType.MediumTimeProfile_TimeZones, 
                                defaultAffectedEntities,
                                defaultRevertAffectedEntities,
                                defaultGetEntity,
                                out propertyName, 
                                (entity, originalValue, newValue, entityChange) =>
                                {
                                    // Revert timezone to original state
                                    TimeProfile timeProfile = (TimeProfile)entity;
                                    // As for component time profiles, null sides become an
                                    // inactive time zone and the zone matching the new value by
                                    // ToString is overwritten in place by the original.
                                    if (originalValue == null)
                                    {
                                        originalValue = CreateInactiveTimeZone();
                                    }

                                    if (newValue == null)
                                    {
                                        newValue = CreateInactiveTimeZone();
                                    }

                                    // Needs to keep the previous object reference
                                    TimeZone originalTimeZone = timeProfile.TimeZones.First(x => x.ToString().Equals(newValue.ToString()));
                                    ((TimeZone)originalValue).CopyTo(originalTimeZone);
                                });

            handlerCache.Add(propertyName, changeHandler);

            return handlerCache;
        }

        /// <summary>
        /// These pass-through lookups let a caller turn ids seen in changes into names or codes;
        /// each passes false to its manager unchanged.
        /// </summary>
        public IDictionary<int, string> GetHolidayTypeIdsAndNames()
        {
            return calendarManager.GetHolidayTypeIdsAndNames(false);
        }

        public IDictionary<int, string> GetMediumTimeProfileIdsAndNames()
        {
            return mediaManager.GetTimeProfileIdsAndNames(false);
        }

        public IDictionary<int, string> GetComponentTimeProfileIdsAndNames()
        {
            return componentsManager.GetTimeProfileIdsAndNames(false);
        }

        public IDictionary<int, string> GetCalendarIdsAndNames()
        {
            return calendarManager.GetCalendarIdsAndNames(false);
        }

        public IDictionary<int, string> GetDoorGroupIdsAndNames()
        {
            return accessProfileManager.GetDoorGroupIdsAndNames(false);
        }

        public IDictionary<int, string> GetAccessProfileIdsAndNames()
        {
            return accessProfileManager.GetAccessProfileIdsAndNames(false);
        }

        public IReadOnlyDictionary<int, int> GetUiuDeviceIdsAndNumbers()
        {
            // Maps each UIU device of the current locking plan from its Id to its Code;
            // ToDictionary throws ArgumentException if two devices share an Id.
            return uiuDeviceManager.GetAllUiusForCurrentLockingPlan().ToDictionary(d => d.Id, d => d.Code);
        }

        public IReadOnlyDictionary<int, int> GetVntDeviceIdsAndNumbers()
        {
           // Same mapping as for UIU devices, built from the VNT devices of the current locking
           // plan.
           return vntDeviceManager.GetAllVntsForCurrentLockingPlan().ToDictionary(d => d.Id, d => d.Code);
        }

        public IReadOnlyDictionary<int, int> GetMediumIdsAndCodes()
        {
            // Medium ids map to their codes, and component ids below map to their cylinder codes,
            // both as returned by the managers.
            return mediaManager.GetElectronicMediumCodes();
        }

        public IReadOnlyDictionary<int, int> GetComponentIdsAndCodes()
        {
            return componentsManager.GetElectronicComponentCylinderCodes();
        }

        public IReadOnlyDictionary<int, string> GetBatteryOffStatusIdsAndNames()
        {
            return componentsManager.GetBatteryOffStatusIdsAndNames();
        }

        public IDictionary<int, string> GetValidationModeIdsAndNames()
        {
            return componentsManager.GetValidationModeIdsAndNames();
        }

        public IReadOnlyDictionary<int, string> GetFreepassModeIdsAndNames()
        {
            return componentsManager.GetFreepassModeIdsAndNames();
        }
    }
}
