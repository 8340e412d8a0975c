/*
 * Holds one component's editable properties, each wrapped in a diff-table value type. Scalar
 * fields use the generic wrapper, while the timestamp and door-group list use specialised
 * wrappers. Every property gets a fresh initial wrapper, so none starts out null.
 */
using System.Collections.Generic;
using System.ComponentModel;
using ObroRio.OssAccess.Domain.Core.Entities.Components;
using ObroRio.OssAccess.Presentation.Projects.Types;
using ObroRio.OssAccess.UI.Duotones.Molecules.InputTypeahead;

namespace ObroRio.OssAccess.Presentation.Projects.ViewModels
{
    public class ComponentProperties : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler? PropertyChanged;
        
        /// <summary>
        /// Each wrapper comes from its type's Create factory. The site and door ids use plain int,
        /// unlike the nullable fields below.
        /// </summary>
        public DiffTableDataValueType<int> OssSiteId { get; set; } = DiffTableDataValueType<int>.Create();
        public DiffTableDataValueType<int> OssDoorId { get; set; } = DiffTableDataValueType<int>.Create();
        public DiffTableDataValueType<string?> DoorName { get; set; } = DiffTableDataValueType<string?>.Create();
        public DiffTableDataValueType<ComponentType?> Type { get; set; } = DiffTableDataValueType<ComponentType?>.Create();
        public DiffTableDataValueType<string?> SerialNumber { get; set; } = DiffTableDataValueType<string?>.Create();
        public DiffTableDataValueType<int?> UnlockTime { get; set; } = DiffTableDataValueType<int?>.Create();
        public DiffTableDataValueType<int?> TimeExtended { get; set; } = DiffTableDataValueType<int?>.Create();
        /// <summary>
        /// Date and door groups use dedicated wrapper types instead of the generic one.
        /// </summary>
        public DiffTableDataValueDateTimeType DateTime { get; set; } = DiffTableDataValueDateTimeType.Create();
        public DiffTableDataValueListType<IDoorGroupTypeaheadItem> DoorGroups { get; set; } = DiffTableDataValueListType<IDoorGroupTypeaheadItem>.Create();
        /// <summary>
        /// An empty List is assigned here, so these two fields depend on an implicit conversion to
        /// the wrapper type.
        /// </summary>
        public DiffTableDataValueType<IEnumerable<IDoorGroupTypeaheadItem>> DifferentDoorGroups { get; set; } = new List<IDoorGroupTypeaheadItem>();
        public DiffTableDataValueType<IEnumerable<IDoorGroupTypeaheadItem>> CommonDoorGroups { get; set; } = new List<IDoorGroupTypeaheadItem>();
    }
}
