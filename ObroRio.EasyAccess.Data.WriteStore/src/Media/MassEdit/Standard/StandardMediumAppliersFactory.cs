/*
 * Builds the two lookup tables the standard mass edit handler reads once in its constructor.
 * Single-entity appliers run per package against a medium attached as unchanged, while group
 * appliers run once per modification type over every package carrying that type. The handler
 * applies group entries before single ones, and a modification type found in neither table is
 * never applied.
 */
namespace ObroRio.EasyAccess.Data.WriteStore.Media.MassEdit.Standard
{
    using System.Collections.Generic;

    using ObroRio.EasyAccess.Data.WriteStore.Media.Appliers;
    using ObroRio.EasyAccess.Data.WriteStore.Modifications.Media;

    /// <summary>
    /// The concrete standard media modification appliers factory.
    /// </summary>
    public class StandardMediumAppliersFactory : IStandardMediumAppliersFactory
    {
        /// <summary>
        /// Creates a collection of concrete single entity modification singleModificationAppliers, which implemeting the modifications for a single entity.
        /// </summary>
        /// <returns>
        /// The concrete single entity modificaiton singleModificationAppliers.
        /// </returns>
        public IDictionary<MediumModificationType, IMediumModificationApplier> CreateApplier()
        {
            // Each call builds new dictionaries and new applier instances.
            var result = new Dictionary<MediumModificationType, IMediumModificationApplier>();
            // One instance serves both keys, so each call tells add from remove only through the
            // modification passed with it.
            var allowedComponentsModificationApplier = new StandardMediumAllowedComponentsMediaModificationApplier();
            result.Add(MediumModificationType.AddAllowedComponents, allowedComponentsModificationApplier);
            result.Add(MediumModificationType.RemoveAllowedComponents, allowedComponentsModificationApplier);

            return result;
        }

        /// <summary>
        /// Creates a collection of concrete group modification singleModificationAppliers, which implement the modifications for a group of mediums.
        /// </summary>
        /// <returns>
        /// The concrete group modification </returns>
        /// <see cref="IDictionary" />
        /// <see cref="MediumModificationType" />
        /// <see cref="IMediumGroupModificationApplier" />
        public IDictionary<MediumModificationType, IMediumGroupModificationApplier> CreateGroupApplier()
        {
            // This one instance is shared by eleven of the twelve keys below; only the time
            // profile has its own applier.
            var electronicMediumGroupModificationApplier = new ElectronicMediumGroupModificationApplier();
            // For each key the handler passes only the first modification of that type across all
            // packages, plus the ids of every package carrying it. Example: packages 1 and 2 both
            // carry StartDate and package 2 also carries EndDate, so the shared applier is called
            // with the StartDate modification from package 1 and ids 1 and 2, then with EndDate
            // and id 2.
            return new Dictionary<MediumModificationType, IMediumGroupModificationApplier>
                {
                    {
                        MediumModificationType.StartDate, electronicMediumGroupModificationApplier
                        },
                    {
                        MediumModificationType.StartDateActive, electronicMediumGroupModificationApplier
                        },
                    {
                        MediumModificationType.EndDate, electronicMediumGroupModificationApplier
                        },
                    {
                        MediumModificationType.EndDateActive, electronicMediumGroupModificationApplier
                        },
                    {
                        MediumModificationType.MediumTimeProfile, new MediumTimeProfileModificationGroupApplier()
                        },
                    {
                        MediumModificationType.CurrentDepot, electronicMediumGroupModificationApplier
                        },
                    {
                        MediumModificationType.OldDepot, electronicMediumGroupModificationApplier
                        },
                    {
                        MediumModificationType.DepotPlace, electronicMediumGroupModificationApplier
                        },
                    {
                        MediumModificationType.OldDepotPlace, electronicMediumGroupModificationApplier
                        },
                    {
                        MediumModificationType.CurrentPerson, electronicMediumGroupModificationApplier
                        },
                    {
                        MediumModificationType.OldPerson, electronicMediumGroupModificationApplier
                        },
                    {
                        MediumModificationType.ManagementStatus, electronicMediumGroupModificationApplier
                        }
                };
        }
    }
}
