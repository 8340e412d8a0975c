/*
 * Bundles an electronic component, its access info and its entry point in read-only properties.
 * The constructor sets all three as given, without null checks.
 */
namespace ObroRio.EasyAccess.Common.Services.AccessRights
{
    using ObroRio.EasyAccess.Data.Model.Components;

    public class ComponentAccessInfo
    {
        public ComponentAccessInfo(ElectronicComponent component, AccessInfo accessInfo, EntryPoint entryPoint)
        {
            this.Component = component;
            this.AccessInfo = accessInfo;
            this.EntryPoint = entryPoint;
        }

        public ElectronicComponent Component { get; }

        public AccessInfo AccessInfo { get; }

        public EntryPoint EntryPoint { get; }
    }
}
