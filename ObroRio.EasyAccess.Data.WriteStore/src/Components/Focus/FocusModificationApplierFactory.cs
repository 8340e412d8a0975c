namespace ObroRio.EasyAccess.Data.WriteStore.Components.Focus
{
    using System.Collections.Generic;
    using ObroRio.EasyAccess.Data.WriteStore.Appliers.Components;
    using ObroRio.EasyAccess.Data.WriteStore.Modifications.Components;

    /// <summary>
    /// Creates the modification appliers for the Focus philosophy: the Standard ones plus the denied
    /// media list, which the Focus mass edit and lost medium handler write.
    /// </summary>
    public class FocusModificationApplierFactory : IFocusModificationApplierFactory
    {
        private readonly Standard.StandardModificationApplierFactory standardFactory = new Standard.StandardModificationApplierFactory();

        public IDictionary<ElectronicComponentModificationType, IElectronicComponentModificationApplier> CreateApplier()
        {
            var appliers = standardFactory.CreateApplier();
            var deniedMediaApplier = new DeniedMediaModificationApplier();
            appliers.Add(ElectronicComponentModificationType.AddDeniedMedia, deniedMediaApplier);
            appliers.Add(ElectronicComponentModificationType.RemoveDeniedMedia, deniedMediaApplier);
            return appliers;
        }

        public IDictionary<ElectronicComponentModificationType, IElectronicComponentGroupModificationApplier> CreateGroupApplier()
        {
            return standardFactory.CreateGroupApplier();
        }
    }
}
