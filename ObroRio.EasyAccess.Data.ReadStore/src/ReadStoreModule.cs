/*
 * Autofac module that registers every read-store query class under its own interface, each with
 * InstancePerDependency so that every resolve yields a new instance. Each registration names a
 * distinct interface, so none replaces another and their order does not matter.
 */
namespace ObroRio.EasyAccess.Data.ReadStore
{
    using Autofac;
    using Calendars;
    using Components;
    using Components.FocusPro;
    using Components.Focus;
    using Components.Standard;
    using ObroRio.EasyAccess.Data.ReadStore.Jobs;
    using DoorGroups;
    using EntryPoints;
    using Freepass;
    using Media;
    using Media.MassEdit;
    using Media.MassEdit.FocusPro;
    using Media.MassEdit.Focus;
    using Media.MassEdit.Standard;
    using Media.LostMedium.Focus;

    public class ReadStoreModule : Autofac.Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            base.Load(builder);

            // A new instance per resolve, so no query object is shared between consumers.
            builder.RegisterType<CalendarGridQuery>().As<ICalendarGridQuery>().InstancePerDependency();
            builder.RegisterType<ComponentsFullJobsTransferQuery>().As<IComponentsFullJobsTransferQuery>().InstancePerDependency();
            // Three classes share the name ElectronicComponentsGridQuery, so each is qualified by
            // namespace and mapped to its own interface.
            builder.RegisterType<Components.FocusPro.ElectronicComponentsGridQuery>().As<IElectronicComponentsGridQueryFocusPro>().InstancePerDependency();
            builder.RegisterType<Components.Focus.ElectronicComponentsGridQuery>().As<IElectronicComponentsGridQueryFocus>().InstancePerDependency();
            builder.RegisterType<Components.Standard.ElectronicComponentsGridQuery>().As<IElectronicComponentsGridQueryStandard>().InstancePerDependency();
            // The base class is itself registered as a concrete query behind the general grid
            // interface.
            builder.RegisterType<ElectronicComponentsGridQueryBase>().As<IElectronicComponentsGridQuery>().InstancePerDependency();
            builder.RegisterType<VntDeviceManagerQuery>().As<IVntDeviceManagerQuery>().InstancePerDependency();
            builder.RegisterType<JobTransfersGridQuery>().As<IJobTransfersGridQuery>().InstancePerDependency();
            builder.RegisterType<MediaFullJobsPrepareQuery>().As<IMediaFullJobsPrepareQuery>().InstancePerDependency();
            builder.RegisterType<GetAllDoorGroupsForGridViewQuery>().As<IGetAllDoorGroupsForGridViewQuery>().InstancePerDependency();
            builder.RegisterType<EntryPointsGridQuery>().As<IEntryPointsGridQuery>().InstancePerDependency();
            builder.RegisterType<FreepassWizardQuery>().As<IFreepassWizardQuery>().InstancePerDependency();
            builder.RegisterType<MechanicalComponentsGridQuery>().As<IMechanicalComponentsGridQuery>().InstancePerDependency();
            builder.RegisterType<FocusProElectronicComponentMassEditQuery>().As<IFocusProElectronicComponentMassEditQuery>().InstancePerDependency();
            builder.RegisterType<StandardElectronicComponentMassEditQuery>().As<IStandardElectronicComponentMassEditQuery>().InstancePerDependency();
            builder.RegisterType<FocusElectronicComponentMassEditQuery>().As<IFocusElectronicComponentMassEditQuery>().InstancePerDependency();
            builder.RegisterType<FocusProMediaMassEditQuery>().As<IFocusProMediaMassEditQuery>().InstancePerDependency();
            builder.RegisterType<FocusMediaMassEditQuery>().As<IFocusMediaMassEditQuery>().InstancePerDependency();
            // As<> exposes only the listed interface, so this registration is not found when
            // resolving the class itself or any other interface it implements, such as a generic
            // mass-edit query interface.
            builder.RegisterType<StandardMediaMassEditQuery>().As<IStandardMediaMassEditQuery>().InstancePerDependency();
            builder.RegisterType<FocusLostMediumQuery>().As<IFocusLostMediumQuery>().InstancePerDependency();
        }
    }
}
