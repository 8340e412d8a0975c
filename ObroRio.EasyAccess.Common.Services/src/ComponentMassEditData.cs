using System;
using System.Collections.Generic;

using ObroRio.EasyAccess.Data.Model.Components;

namespace ObroRio.EasyAccess.Common.Services
{
    /// <summary>
    /// Data and dictionaries with data for mass edit of component properties
    /// </summary>
    public class ComponentMassEditData
    {
        /// <summary>
        /// allowed media for components
        /// </summary>
        public Dictionary<int, IEnumerable<int>> AllowedMedia { get; set; }

        /// <summary>
        /// denied media for components
        /// </summary>
        public Dictionary<int, IEnumerable<int>> DeniedMedia { get; set; }

        /// <summary>
        /// equipment points of all considered components
        /// </summary>
        public IEnumerable<Tuple<ElectronicComponent, EntryPoint>> Components { get; set; }

        /// <summary>
        /// personal profiles of all equipment points more general, access Profiles of all equipments
        /// </summary>
        public Dictionary<int, int> ComponentAccessProfiles { get; set; }
    }
}
