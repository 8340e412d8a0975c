using Autofac;
using ObroRio.EasyAccess.Communication.ProgrammingDevice.SeaNet.Messaging;
using ObroRio.EasyAccess.Presentation.Common.Modularity;
using ObroRio.EasyAccess.Presentation.GarbeRia.Messenger;
using ObroRio.EasyAccess.Presentation.GarbeRia.ViewModels;

namespace ObroRio.EasyAccess.Presentation.GarbeRia
{
    public class SeaNetModule : Module
    {
		#region Public methods

		protected override void Load(ContainerBuilder builder)
        {
	        base.Load(builder);

            // Register SeaNetMessenger as a singleton, a shared instance between all the components
            builder.RegisterType<GarbeRiaMessenger>().As<ISeaNetMessenger>().SingleInstance();

            // Register navigation items
            builder.RegisterSeaNavigation<SeaNetNavigationItems>(Common.Navigation.NavigationGroups.SeaNetGroup);

            // Register the View models that are referenced from the service repository
            builder.RegisterEntityViewModelForService<VntDeviceViewModel>("VntDetail");
            // The key passed here must match the detail component name registered below, since the
            // service repository resolves the view model by that name.
            builder.RegisterEntityViewModelForService<UiuDeviceViewModel>("UiuDetail");

            // Register the Views
            builder.RegisterSeaComponent("VntGrid", typeof(SeaNetModule), false);
            // The grid and detail names are resolved by string, so renaming one here requires the
            // same rename wherever the component is requested.
            builder.RegisterSeaComponent("UiuGrid", typeof(SeaNetModule), false);
            builder.RegisterSeaComponent("VntDetail", typeof(SeaNetModule), false);
            builder.RegisterSeaComponent("UiuDetail", typeof(SeaNetModule), false);
        }

        #endregion
    }
}
