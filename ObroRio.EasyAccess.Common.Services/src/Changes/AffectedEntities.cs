/*
 * Holds the identifiers of changed media, components, Uiu devices and Vnt devices as four
 * read-only sequences, each starting as an empty array so readers never get null. The
 * media/components constructors fill those two lists and leave both device lists empty. The
 * kind-based constructor fills exactly one list chosen by the kind and leaves the other three
 * empty.
 */
using System;
using System.Collections.Generic;

namespace ObroRio.EasyAccess.Common.Services.Changes
{
    /// <summary>
    /// Измененные объекты
    /// </summary>
    public class AffectedEntities
    {
        /// <summary>
        /// .ctor
        /// </summary>
        protected AffectedEntities()
        {
            // Every public constructor chains here first, so any list a constructor does not set
            // stays an empty array.
            AffectedMedia = new int[0];
            AffectedComponents = new int[0];
            AffectedUiuDevices = new int[0];
            AffectedVntDevices = new int[0];
        }

        /// <summary>
        /// Измененные носители
        /// </summary>
        public IEnumerable<int> AffectedMedia { get; private set; }

        /// <summary>
        /// Измененные компоненты
        /// </summary>
        public IEnumerable<int> AffectedComponents { get; private set; }

        /// <summary>
        /// Измененные устройства Uiu
        /// </summary>
        public IEnumerable<int> AffectedUiuDevices { get; private set; }

        /// <summary>
        /// Измененные устройства Vnt
        /// </summary>
        public IEnumerable<int> AffectedVntDevices { get; private set; }

        /// <summary>
        /// .ctor
        /// </summary>
        /// <param name="media">Измененные носители</param>
        /// <param name="components">Измененные компоненты</param>
        public AffectedEntities(IEnumerable<int> media, IEnumerable<int> components) : this()
        {
            // A null argument becomes an empty array; for example, new AffectedEntities(ids)
            // yields media = ids and components = empty through the null passed by the
            // one-argument constructor.
            AffectedMedia = media ?? new int[0];
            AffectedComponents = components ?? new int[0];
        }

        /// <summary>
        /// .ctor
        /// </summary>
        /// <param name="media">Измененные носители</param>
        public AffectedEntities(IEnumerable<int> media) : this(media, null)
        {
        }

        /// <summary>
        /// .ctor
        /// </summary>
        /// <param name="entityKind">Тип сущности</param>
        /// <param name="entityIdentifiers">Идентификаторы измененных сущностей</param>
        public AffectedEntities(AffectedEntityKind entityKind, IEnumerable<int> entityIdentifiers) : this()
        {
            // Unlike the other constructors, a null list is rejected here rather than replaced
            // with an empty one.
            if (entityIdentifiers == null)
                throw new ArgumentNullException("entityIdentifiers");

            // The given sequence is stored as the chosen list without being copied.
            switch (entityKind)
            {
                case AffectedEntityKind.UiuDevice:
                    AffectedUiuDevices = entityIdentifiers;
                    break;

                case AffectedEntityKind.Component:
                    AffectedComponents = entityIdentifiers;
                    break;

                case AffectedEntityKind.Medium:
                    AffectedMedia = entityIdentifiers;
                    break;

                case AffectedEntityKind.VntDevice:
                    AffectedVntDevices = entityIdentifiers;
                    break;

                // Any kind value outside the four cases, such as an integer cast to the enum,
                // fails with an InvalidOperationException naming that value.
                default:
                    throw new InvalidOperationException(string.Format("create AffectedEntities: Unsupported entity type - {0}", entityKind));
            }
        }
    }
}
