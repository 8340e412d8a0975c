/*
 * Registers the components area with Autofac: its navigation items under the components group, one
 * mass-edit validator per philosophy (Standard, Focus, FocusPro), the entity view models that
 * detail screens resolve by name, and the named screen components this module supplies. The
 * validators are InstancePerDependency, so each consumer gets an instance of its own. Load only
 * adds registrations and resolves nothing.
 */
using Autofac;
using ObroRio.EasyAccess.Presentation.Common.Modularity;
using ObroRio.EasyAccess.Presentation.Common.Navigation;
using ObroRio.EasyAccess.Presentation.Components.Validators.Focus;
using ObroRio.EasyAccess.Presentation.Components.Validators.FocusPro;
using ObroRio.EasyAccess.Presentation.Components.Validators.Standard;
using ObroRio.EasyAccess.Presentation.Components.ViewModels;
using ObroRio.EasyAccess.Presentation.Components.ViewModels.FocusPro;

namespace ObroRio.EasyAccess.Presentation.Components
{
    /// <summary>
    /// Autofac module that wires the component screens (electronic and mechanical components, door
    /// groups, entry points, the hierarchy), their validators and view models into the container.
    /// </summary>
    public class ComponentsModule : Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            base.Load(builder);

            builder.RegisterSeaNavigation<ComponentsNavigationItems>(NavigationGroups.ComponentsGroup);

            // Each validator is registered under a philosophy-specific interface, so a view model
            // gets its philosophy's validator by type alone; the FocusPro freepass wizard page,
            // for example, takes IFocusProElectronicComponentsMassEditValidator.
            builder.RegisterType<StandardElectronicComponentsMassEditValidator>().As<IStandardElectronicComponentsMassEditValidator>().InstancePerDependency();
            builder.RegisterType<FocusElectronicComponentsMassEditValidator>().As<IFocusElectronicComponentsMassEditValidator>().InstancePerDependency();
            builder.RegisterType<FocusProElectronicComponentsMassEditValidator>().As<IFocusProElectronicComponentsMassEditValidator>().InstancePerDependency();

            // The detail controllers resolve "<screen>.EntityViewModel", with the plan's philosophy
            // appended where the view model names philosophies.
            builder.RegisterEntityViewModelForService<ViewModels.Standard.ElectronicComponentViewModelForDetail, ElectronicComponentViewModelForDetailBase>("ElectronicComponentsDetail");
            // The Standard, Focus and FocusPro view models share the screen name and the base
            // type, so only the philosophy part of the resolved name tells these three apart.
            builder.RegisterEntityViewModelForService<ViewModels.Focus.ElectronicComponentViewModelForDetail, ElectronicComponentViewModelForDetailBase>("ElectronicComponentsDetail");
            builder.RegisterEntityViewModelForService<ViewModels.FocusPro.ElectronicComponentViewModelForDetail, ElectronicComponentViewModelForDetailBase>("ElectronicComponentsDetail");
            builder.RegisterEntityViewModelForService<DoorGroupViewModel>("DoorGroupDetail");
            builder.RegisterEntityViewModelForService<EntryPointEntryPointComponentsViewModel>("EntryPointDetail");
            builder.RegisterEntityViewModelForService<MechanicalComponentsViewModelForDetailBase>("MechanicalComponentsDetail");
            builder.RegisterEntityViewModelForService<HierarchyViewModel>("HierarchyEdit");

            // The screen names given to RegisterEntityViewModelForService above
            // (ElectronicComponentsDetail, DoorGroupDetail, EntryPointDetail,
            // MechanicalComponentsDetail, HierarchyEdit) also appear in this list, so renaming a
            // screen means changing the same string in both places.
            builder.RegisterSeaComponent("ElectronicComponentsGrid", typeof(ComponentsModule));
            builder.RegisterSeaComponent("ElectronicComponentsDetail", typeof(ComponentsModule));
            builder.RegisterSeaComponent("ElectronicComponentsMassEdit", typeof(ComponentsModule));
            builder.RegisterSeaComponent("DuplicateComponentsDetail", typeof(ComponentsModule));
            builder.RegisterSeaComponent("ComponentsLiveJobsTransfer", typeof(ComponentsModule));
            builder.RegisterSeaComponent("ComponentsFullJobsTransfer", typeof(ComponentsModule));
            builder.RegisterSeaComponent("ComponentStatusList", typeof(ComponentsModule));
            builder.RegisterSeaComponent("MechanicalComponentsGrid", typeof(ComponentsModule));
            builder.RegisterSeaComponent("MechanicalComponentsDetail", typeof(ComponentsModule));
            builder.RegisterSeaComponent("ComponentReorder", typeof(ComponentsModule));
            builder.RegisterSeaComponent("DoorGroupsGrid", typeof(ComponentsModule));
            builder.RegisterSeaComponent("DoorGroupDetail", typeof(ComponentsModule));
            builder.RegisterSeaComponent("EntryPointsGrid", typeof(ComponentsModule));
            builder.RegisterSeaComponent("EntryPointDetail", typeof(ComponentsModule));
            builder.RegisterSeaComponent("EntryPointReorder", typeof(ComponentsModule));
            builder.RegisterSeaComponent("HierarchyEdit", typeof(ComponentsModule));
        }
    }
}
