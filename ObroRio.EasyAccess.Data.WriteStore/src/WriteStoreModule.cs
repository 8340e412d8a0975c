/*
 * Registers the write store's services with Autofac. Both buses are registered as single shared
 * instances, every command handler as a named service keyed by its request class name, and the
 * applier factories and entity change generators as plain interface services. CommandBus finds a
 * handler by looking up the incoming request's runtime type name, so each registration name here
 * is the only link between a request class and its handler. Handlers and helpers use
 * InstancePerDependency, so each resolution builds a new object.
 */
using Autofac;
using ObroRio.EasyAccess.Data.WriteStore.AccessProfiles;
using ObroRio.EasyAccess.Data.WriteStore.Media;
using ObroRio.EasyAccess.Data.WriteStore.Calendars;
using ObroRio.EasyAccess.Data.WriteStore.Components;
using ObroRio.EasyAccess.Data.WriteStore.DoorGroups;
using ObroRio.EasyAccess.Data.WriteStore.Components.FocusPro;
using ObroRio.EasyAccess.Data.WriteStore.Components.Focus;
using ObroRio.EasyAccess.Data.WriteStore.Components.Standard;
using ObroRio.EasyAccess.Data.WriteStore.Freepass;
using ObroRio.EasyAccess.Data.WriteStore.Jobs;
using ObroRio.EasyAccess.Data.WriteStore.TimeProfiles;
using ObroRio.EasyAccess.Data.WriteStore.Media.MassEdit.Standard;
using ObroRio.EasyAccess.Data.WriteStore.Media.MassEdit.Focus;
using ObroRio.EasyAccess.Data.WriteStore.Media.MassEdit.FocusPro;
using ObroRio.EasyAccess.Data.WriteStore.MediaDepot;
using ObroRio.EasyAccess.Data.WriteStore.EntityChangeGenerators.Components;
using ObroRio.EasyAccess.Data.WriteStore.EntityChangeGenerators.Media;

namespace ObroRio.EasyAccess.Data.WriteStore
{
    public class WriteStoreModule : Module
    {
        protected override void Load( ContainerBuilder builder )
        {
            base.Load( builder );

            // There is one EventBus per container, so every publisher and subscriber shares the
            // same subscription dictionary.
            builder.RegisterType<EventBus>().As<IEventBus>().SingleInstance();
            // Because it is a single instance, CommandBus receives the container's root lifetime
            // scope, so the handlers it resolves come from that scope rather than from a child
            // scope.
            builder.RegisterType<CommandBus>().As<ICommandBus>().SingleInstance();

            // The name must equal typeof(Request).Name exactly, because CommandBus compares it
            // with request.GetType().Name. For example, an AccessProfileAssignComponentsRequest
            // looks up the name "AccessProfileAssignComponentsRequest", and a request with no
            // matching name makes GetHandler throw NotImplementedException. Only the simple name
            // is used, so two request classes with the same name in different namespaces would
            // share one key.
            builder.RegisterType<AccessProfileAssignComponentsHandler>()
                .Named<ICommandHandler>(typeof(AccessProfileAssignComponentsRequest).Name)
                .InstancePerDependency();

            builder.RegisterType<AccessProfileAssignMediaHandler>()
                .Named<ICommandHandler>(typeof(AccessProfileAssignMediaRequest).Name)
                .InstancePerDependency();

            builder.RegisterType<CalendarAssignElectronicComponentsHandler>()
                .Named<ICommandHandler>(typeof(CalendarAssignElectronicComponentsRequest).Name)
                .InstancePerDependency();

            // Component handlers: each request class needs its own entry, because lookup uses the
            // exact runtime type name and never falls back to a base class.
            builder.RegisterType<ComponentFullMutationHandler>()
                .Named<ICommandHandler>(typeof(ComponentFullMutationRequest).Name)
                .InstancePerDependency();

            builder.RegisterType<ElectronicComponentDetailMutationHandler>()
                .Named<ICommandHandler>(typeof(ElectronicComponentDetailMutationRequest).Name)
                .InstancePerDependency();

            builder.RegisterType<ComponentMassEditHandler>()
                .Named<ICommandHandler>(typeof(ComponentMassEditRequest).Name)
                .InstancePerDependency();

            builder.RegisterType<ResetComponentJobNumbersHandler>()
                .Named<ICommandHandler>(typeof(ResetComponentJobNumbersRequest).Name)
                .InstancePerDependency();

            builder.RegisterType<DoorGroupDetailMutationHandler>()
                .Named<ICommandHandler>(typeof(DoorGroupDetailMutationRequest).Name)
                .InstancePerDependency();

            builder.RegisterType<MediaFullMutationHandler>()
                .Named<ICommandHandler>(typeof(MediaFullMutationRequest).Name)
                .InstancePerDependency();

            builder.RegisterType<ResetMediaJobNumbersHandler>()
                .Named<ICommandHandler>(typeof(ResetMediaJobNumbersRequest).Name)
                .InstancePerDependency();

            builder.RegisterType<ElectronicMediaDetailMutationHandler>()
                .Named<ICommandHandler>(typeof(ElectronicMediaDetailMutationRequest).Name)
                .InstancePerDependency();

            // The Focus, FocusPro and Standard lost-medium requests and LostMediumMutationRequest
            // are four separate names, so each is routed only to the handler registered with it.
            builder.RegisterType<FocusLostMediumHandler>()
                .Named<ICommandHandler>(typeof(FocusLostMediumRequest).Name)
                .InstancePerDependency();

            builder.RegisterType<FocusProLostMediumHandler>()
                .Named<ICommandHandler>(typeof(FocusProLostMediumRequest).Name)
                .InstancePerDependency();

            builder.RegisterType<StandardLostMediumHandler>()
                .Named<ICommandHandler>(typeof(StandardLostMediumRequest).Name)
                .InstancePerDependency();

            builder.RegisterType<LostMediumMutationHandler>()
                .Named<ICommandHandler>(typeof(LostMediumMutationRequest).Name)
                .InstancePerDependency();

            // These mass-edit names differ from the medium mass-edit entries further down, so the
            // two sets never clash.
            builder.RegisterType<FocusProMassEditHandler>()
                .Named<ICommandHandler>(typeof(FocusProMassEditRequest).Name)
                .InstancePerDependency();

            builder.RegisterType<StandardMassEditHandler>()
                .Named<ICommandHandler>(typeof(StandardMassEditRequest).Name)
                .InstancePerDependency();

            builder.RegisterType<FocusMassEditHandler>()
                .Named<ICommandHandler>(typeof(FocusMassEditRequest).Name)
                .InstancePerDependency();

            builder.RegisterType<ComponentAssignmentHandler>()
                .Named<ICommandHandler>(typeof(ComponentAssignmentRequest).Name)
                .InstancePerDependency();

            builder.RegisterType<FreepassAssignElectronicComponentsHandler>()
                .Named<ICommandHandler>(typeof(FreepassAssignElectronicComponentsRequest).Name)
                .InstancePerDependency();

            // FreepassWizardMutationRequest derives from ComponentMassEditRequest, but
            // GetType().Name returns the subclass name, so it reaches
            // FreepassWizardMutationHandler, not ComponentMassEditHandler.
            builder.RegisterType<FreepassWizardMutationHandler>()
                .Named<ICommandHandler>(typeof(FreepassWizardMutationRequest).Name)
                .InstancePerDependency();

            builder.RegisterType<UpdateJobTransferStatusHandler>()
                .Named<ICommandHandler>(typeof(UpdateJobTransferStatusRequest).Name)
                .InstancePerDependency();

            // The two time profile handlers add generated entity changes to their request's unit
            // of work and report failures as CommandFailResponse instead of throwing.
            builder.RegisterType<TimeProfileAssignAccessProfilesHandler>()
                .Named<ICommandHandler>(typeof(TimeProfileAssignAccessProfilesRequest).Name)
                .InstancePerDependency();

            builder.RegisterType<TimeProfileAssignMediaHandler>()
                .Named<ICommandHandler>(typeof(TimeProfileAssignMediaRequest).Name)
                .InstancePerDependency();

            builder.RegisterType<StandardMediumMassEditHandler>()
                .Named<ICommandHandler>(typeof(StandardMediumMassEditRequest).Name)
                .InstancePerDependency();

            builder.RegisterType<FocusMediumMassEditHandler>()
                .Named<ICommandHandler>(typeof(FocusMediumMassEditRequest).Name)
                .InstancePerDependency();

            builder.RegisterType<FocusProMediumMassEditHandler>()
                .Named<ICommandHandler>(typeof(FocusProMediumMassEditRequest).Name)
                .InstancePerDependency();

            builder.RegisterType<MediaDepotHandler>()
                .Named<ICommandHandler>(typeof(MediaDepotRequest).Name)
                .InstancePerDependency();

            // Unlike the handlers, the following are resolved by interface type rather than by
            // name, and each resolution creates a new instance.
            builder.RegisterType<FocusModificationApplierFactory>().As<IFocusModificationApplierFactory>()
                .InstancePerDependency();

            builder.RegisterType<FocusProModificationApplierFactory>().As<IFocusProModificationApplierFactory>()
                .InstancePerDependency();

            builder.RegisterType<StandardModificationApplierFactory>().As<IStandardModificationApplierFactory>()
                .InstancePerDependency();

            builder.RegisterType<ElectronicComponentEntityChangeGenerator>().As<IElectronicComponentEntityChangeGenerator>()
                .InstancePerDependency();

            // The Standard, Focus and FocusPro medium applier factories each have their own
            // interface, so a consumer picks its variant by the interface it asks for.
            builder.RegisterType<StandardMediumAppliersFactory>().As<IStandardMediumAppliersFactory>()
                .InstancePerDependency();

            builder.RegisterType<FocusMediumAppliersFactory>().As<IFocusMediumAppliersFactory>()
                .InstancePerDependency();

            builder.RegisterType<FocusProMediumAppliersFactory>().As<IFocusProMediumAppliersFactory>()
                .InstancePerDependency();

            // The medium entity change generators follow the same pattern: one interface per
            // variant, resolved by type.
            builder.RegisterType<StandardMediumEntityChangeGenerator>().As<IStandardMediumEntityChangeGenerator>()
                .InstancePerDependency();

            builder.RegisterType<FocusMediumEntityChangeGenerator>().As<IFocusMediumEntityChangeGenerator>()
                .InstancePerDependency();

            builder.RegisterType<FocusProMediumEntityChangeGenerator>().As<IFocusProMediumEntityChangeGenerator>()
                .InstancePerDependency();
        }
    }
}
