/*
 * Assigns shared change-group ids to job modifications whose property changes must be applied
 * together. A fixed table maps each entity type to definitions, each listing property paths and a
 * rule. The constructor first checks that no path repeats within an entity type, then matches the
 * modified inputs against the table once and stores the result. GetGroupId then looks a
 * modification up in that stored result. It returns the group's id if one was formed and a fresh
 * id otherwise, so it is only meaningful after construction and for the same modification
 * instances that were passed in.
 */
using ObroRio.EasyAccess.Common.Core.Helpers;
using ObroRio.EasyAccess.Data.Model.AccessProfiles;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.Model.Jobs;
using ObroRio.EasyAccess.Data.Model.Media;
using ObroRio.EasyAccess.Data.Model.GarbeRia;
using ObroRio.EasyAccess.Data.Model.TimeProfiles;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TimeZone = ObroRio.EasyAccess.Data.Model.TimeProfiles.TimeZone;

namespace ObroRio.EasyAccess.Common.Services.Changes
{
    public class ChangeGroupGenerator
    {
        /// <summary>
        /// Per entity type, the definitions that form groups. The names produced here are matched
        /// ordinally against IJobModification.Path, so they must have exactly the same form as the
        /// paths the modifications carry. For UiuDevice, each slot's Status and
        /// ElectronicComponentId form a pair, and with AllPropertyNames both must change before
        /// they share an id.
        /// </summary>
        private readonly Dictionary<ModifiedEntityType, IList<ChangeGroupDefinition>> atomicModificationDefinitions = new Dictionary<ModifiedEntityType, IList<ChangeGroupDefinition>>
        {
            {
                ModifiedEntityType.UiuDevice,
                new List<ChangeGroupDefinition>
                {
                    new ChangeGroupDefinition(
                        ChangeGroupingRule.AllPropertyNames,
                        PropertyHelper.GetPropertiesName<UiuDevice, bool>(c => c.UiuComponent1.Status),
                        PropertyHelper.GetPropertiesName<UiuDevice, int?>(c => c.UiuComponent1.ElectronicComponentId)),
                    new ChangeGroupDefinition(
                        ChangeGroupingRule.AllPropertyNames,
                        PropertyHelper.GetPropertiesName<UiuDevice, bool>(c => c.UiuComponent2.Status),
                        PropertyHelper.GetPropertiesName<UiuDevice, int?>(c => c.UiuComponent2.ElectronicComponentId)),
                    new ChangeGroupDefinition(
                        ChangeGroupingRule.AllPropertyNames,
                        PropertyHelper.GetPropertiesName<UiuDevice, bool>(c => c.UiuComponent3.Status),
                        PropertyHelper.GetPropertiesName<UiuDevice, int?>(c => c.UiuComponent3.ElectronicComponentId)),
                    new ChangeGroupDefinition(
                        ChangeGroupingRule.AllPropertyNames,
                        PropertyHelper.GetPropertiesName<UiuDevice, bool>(c => c.UiuComponent4.Status),
                        PropertyHelper.GetPropertiesName<UiuDevice, int?>(c => c.UiuComponent4.ElectronicComponentId)),
                    new ChangeGroupDefinition(
                        ChangeGroupingRule.AllPropertyNames,
                        PropertyHelper.GetPropertiesName<UiuDevice, bool>(c => c.UiuComponent5.Status),
                        PropertyHelper.GetPropertiesName<UiuDevice, int?>(c => c.UiuComponent5.ElectronicComponentId)),
                    new ChangeGroupDefinition(
                        ChangeGroupingRule.AllPropertyNames,
                        PropertyHelper.GetPropertiesName<UiuDevice, bool>(c => c.UiuComponent6.Status),
                        PropertyHelper.GetPropertiesName<UiuDevice, int?>(c => c.UiuComponent6.ElectronicComponentId))
                }
            },
            {
                ModifiedEntityType.AccessProfile,
                new List<ChangeGroupDefinition>
                {
                    new ChangeGroupDefinition(
                        ChangeGroupingRule.AllPropertyNames,
                        PropertyHelper.GetPropertiesName<AccessProfile, DateTime?>(c => c.StartDate.Date),
                        PropertyHelper.GetPropertiesName<AccessProfile, DateTime?>(c => c.EndDate.Date)),
                    new ChangeGroupDefinition(
                        ChangeGroupingRule.AtLeastOne,
                        PropertyHelper.GetPropertiesName<AccessProfile, ICollection<DoorGroup>>(c => c.AllowedDoorGroups),
                        PropertyHelper.GetPropertiesName<AccessProfile, ICollection<ElectronicComponent>>(c => c.AllowedComponents),
                        PropertyHelper.GetPropertiesName<AccessProfile, ICollection<ElectronicComponent>>(c => c.DeniedComponents))
                }
            },
            {
                ModifiedEntityType.ElectronicComponent,
                new List<ChangeGroupDefinition>
                {
                    new ChangeGroupDefinition(
                        ChangeGroupingRule.AllPropertyNames,
                        PropertyHelper.GetPropertiesName<ElectronicComponent, DateTime?>(c => c.StartDate.Date),
                        PropertyHelper.GetPropertiesName<ElectronicComponent, DateTime?>(c => c.EndDate.Date)),
                    new ChangeGroupDefinition(
                        ChangeGroupingRule.AllPropertyNames,
                        PropertyHelper.GetPropertiesName<ElectronicComponent, int>(c => c.FreepassModeId),
                        PropertyHelper.GetPropertiesName<ElectronicComponent, int?>(c => c.ComponentTimeProfileId)),
                    new ChangeGroupDefinition(
                        ChangeGroupingRule.AllPropertyNames,
                        PropertyHelper.GetPropertiesName<ElectronicComponent, ICollection<DoorGroup>>(c => c.DoorGroups)),
                    new ChangeGroupDefinition(
                        ChangeGroupingRule.AllPropertyNames,
                        PropertyHelper.GetPropertiesName<ElectronicComponent, ICollection<ElectronicMediumBase>>(c => c.DeniedMedia)),
                    new ChangeGroupDefinition(
                        ChangeGroupingRule.AllPropertyNames,
                        PropertyHelper.GetPropertiesName<ElectronicComponent, int?>(c => c.CalendarId))
                }
            },
            {
                ModifiedEntityType.ElectronicMedium,
                new List<ChangeGroupDefinition>
                {
                    new ChangeGroupDefinition(
                        ChangeGroupingRule.AllPropertyNames,
                        PropertyHelper.GetPropertiesName<StandardUseElectronicMedium, DateTime?>(c => c.StartDate.Date),
                        PropertyHelper.GetPropertiesName<StandardUseElectronicMedium, DateTime?>(c => c.EndDate.Date))
                }
            },
            {
                ModifiedEntityType.MediumTimeProfile,
                new List<ChangeGroupDefinition>
                {
                    new ChangeGroupDefinition(
                        ChangeGroupingRule.AllPropertyNames,
                        PropertyHelper.GetPropertiesName<MediumTimeProfile, ICollection<TimeZone>>(c => c.TimeZones))
                }
            },
            {
                ModifiedEntityType.ComponentTimeProfile,
                new List<ChangeGroupDefinition>
                {
                    new ChangeGroupDefinition(
                        ChangeGroupingRule.AllPropertyNames,
                        PropertyHelper.GetPropertiesName<ComponentTimeProfile, ICollection<TimeZone>>(c => c.TimeZones))
                }
            }
        };

        /// <summary>
        /// One list per table entry, in the dictionary's enumeration order, with one tuple per
        /// definition in that entry's order. Each tuple holds whether the rule was met, the group
        /// id (Guid.Empty when not met) and the matched modifications (empty when not met).
        /// </summary>
        private List<Tuple<bool, Guid, IJobModification[]>>[] foundAtomicModifications;
        
        public ChangeGroupGenerator(IEnumerable<IJobModification> jobModifications)
        {
            // Checked before anything else, so a null input throws instead of being enumerated.
            if (jobModifications == null)
            {
                throw new ArgumentNullException(nameof(jobModifications));
            }

            // Ensure unique property names
            foreach (ModifiedEntityType modType in this.atomicModificationDefinitions.Keys)
            {
                // Uniqueness per entity type lets a modification match at most one definition: it
                // joins only its own type's entry, and its Path equals at most one name there, so
                // GetGroupId's SingleOrDefault finds at most one group.
                string[] modTypePropertyNames = this.atomicModificationDefinitions[modType]
                    .SelectMany(d => d.PropertyNames)
                    .ToArray();
                string[] distinctModTypePropertyNames = modTypePropertyNames.Distinct(StringComparer.Ordinal).ToArray();

                // A name appearing in two definitions of the same entity type gives a longer list
                // than its distinct form and throws here, before any matching; the same name under
                // different entity types passes, since the check is per key.
                if (modTypePropertyNames.Count() != distinctModTypePropertyNames.Count())
                {
                    throw new InvalidDataException(
                        $"Atomic modification definitions error: Property names for defined {nameof(ModifiedEntityType)} have to be unique.");
                }
            }

            // Grouping is computed once here and GetGroupId only reads the stored result, so
            // grouped modifications keep the same id across calls.
            this.FindAtomicModifications(jobModifications);
        }

        /// <summary>
        /// Entity types with no modified input still produce a list, with every tuple marked not
        /// met: AllPropertyNames needs the match count to reach the number of names (0 &gt;= 2
        /// fails), and AtLeastOne needs any match. Only modifications whose IsModified is set take
        /// part, the same filter GenerateChanges applies.
        /// </summary>
        private void FindAtomicModifications(IEnumerable<IJobModification> jobModifications)
        {
            /* 
             * This LINQ group-joins the ModifiedEntityTypes (with their ChangeGroupDefinitions)
             * with the modified JobModifications of the same ModifiedEntityType.
             * 
             * Next, for each ChangeGroupDefinition it joins its PropertyNames with the Path of these JobModifications
             * and according to logic stored in ChangeGroupDefinition groups those which match to CgDefs.
             */
            this.foundAtomicModifications = this.atomicModificationDefinitions
                .GroupJoin(
                    jobModifications.Where(jm => jm.IsModified),
                    d => d.Key,
                    m => m.ModifiedEntityType,
                    (def, mod) =>
                    {
                        // Materialised once so each definition's Join below reuses the same array
                        // instead of re-enumerating the grouped sequence.
                        IJobModification[] modifications = mod.ToArray();
                        // AllPropertyNames counts distinct matched paths, so two modifications of
                        // the same path do not stand in for a missing one. For UiuComponent1,
                        // changes to Status and ElectronicComponentId give 2 >= 2 and share one
                        // new Guid, while a change to Status alone, even twice, gives 1 >= 2 and
                        // stays ungrouped. AtLeastOne is met by any match, so changing only
                        // AllowedDoorGroups of an access profile forms a group of one, and
                        // changing it together with DeniedComponents puts both under one id.
                        return (from candidate in def.Value.Select(definition => new
                                    {
                                        definition,
                                        data = definition.PropertyNames
                                                                .Join(
                                                                    modifications,
                                                                    p => p,
                                                                    m => m.Path,
                                                                    (s, modif) => modif,
                                                                    StringComparer.Ordinal)
                                                                .ToArray()
                                    })
                                let isOk = candidate.definition.DefinitionRule == ChangeGroupingRule.AllPropertyNames
                                               // All property names for given entity type need to be fulfilled.
                                               ? candidate.data.Select(m => m.Path).Distinct(StringComparer.Ordinal).Count() >= candidate.definition.PropertyNames.Count()
                                               // At least one PN has to be fulfilled.
                                               : candidate.data.Any()
                                select new Tuple<bool, Guid, IJobModification[]>(
                                    isOk,
                                    isOk ? Guid.NewGuid() : Guid.Empty,
                                    isOk ? candidate.data : new IJobModification[0])
                            ).ToList();
                    })
                .ToArray();
        }

        /// <summary>
        /// Returns the id of the stored group whose matched array contains this modification,
        /// compared with its Equals. A modification in no group, including one whose entity type
        /// has no definitions, gets a fresh Guid on every call, so a caller needing one id per
        /// modification must call this once and reuse the result.
        /// </summary>
        public Guid GetGroupId(IJobModification modification)
        {
            return this.foundAtomicModifications
                .SelectMany(mod => mod)
                .SingleOrDefault(
                    m => m.Item1 && m.Item2 != Guid.Empty && m.Item3.Contains(modification))?.Item2
                   ?? Guid.NewGuid();
        }
    }
}
