using System;

namespace ObroRio.EasyAccess.Data.Model.Components
{
    /// <summary>
    /// An entry point can refer to an electronic component, a mechanical component, both, or
    /// neither, since both ids are nullable.
    /// </summary>
    public interface IEntryPoint : IEntityWithLockingPlan<Int32>
    {
        /// <summary>
        /// Mapping to the related electronic Component
        /// </summary>
        ElectronicComponent ElectronicComponent { get; set; }
        /// <summary>
        /// Mapping to related electronic Component ID.
        /// In case you get relation brake error check the constraints
        /// in Wizard Package Deploy script
        /// </summary>
        Int32? ElectronicComponentId { get; set; }

        /// <summary>
        /// Mapping to the electronic mechanic locking Component
        /// </summary>
        MechanicalComponent MechanicalComponent { get; set; }
        /// <summary>
        /// Mapping to the electronic mechanic locking Component ID.
        /// In case you get relation brake error check the constraints
        /// in Wizard Package Deploy script 
        /// </summary>
        Int32? MechanicalComponentId { get; set; }
    }
}
