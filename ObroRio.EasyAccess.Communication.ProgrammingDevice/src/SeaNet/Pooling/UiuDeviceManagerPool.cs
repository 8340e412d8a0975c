/*
 * Fills the pool with one device manager per Uiu programmed for the current locking plan, each
 * resolved from the Autofac lifetime scope.
 */
namespace ObroRio.EasyAccess.Communication.ProgrammingDevice.SeaNet.Pooling
{
    using System.Linq;

    using Autofac;

    using Common.Services.SeaNet;

    public sealed class UiuDeviceManagerPool : SeaNetDeviceManagerPool, IUiuDeviceManagerPool
    {
        private readonly IUiuManager uiuManager;

        private readonly ILifetimeScope lifetimeScope;

        public UiuDeviceManagerPool(IUiuManager uiuManager, ILifetimeScope lifetimeScope)
        {
            this.uiuManager = uiuManager;
            this.lifetimeScope = lifetimeScope;
        }

        public override void Initialize()
        {
            var uius = this.uiuManager.GetAllProgrammedUiusForCurrentLockingPlan();

            // Each Uiu is passed as a typed constructor parameter to resolve its own manager, and
            // calling Initialize again replaces the whole list.
            this.Devices = uius.Select(d => (ISeaNetDeviceManager)this.lifetimeScope.Resolve<IUiuDeviceManager>(TypedParameter.From(d))).ToList();
        }
    }
}
