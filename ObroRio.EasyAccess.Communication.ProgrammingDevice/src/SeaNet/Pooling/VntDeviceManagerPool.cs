/*
 * Fills the pool with one device manager per Vnt programmed for the current locking plan, each
 * resolved from the Autofac lifetime scope.
 */
namespace ObroRio.EasyAccess.Communication.ProgrammingDevice.SeaNet.Pooling
{
    using System.Linq;

    using Autofac;

    using Common.Services.SeaNet;

    public class VntDeviceManagerPool : SeaNetDeviceManagerPool, IVntDeviceManagerPool
    {
        private readonly IVntManager vntManager;

        private readonly ILifetimeScope lifetimeScope;

        public VntDeviceManagerPool(IVntManager vntManager, ILifetimeScope lifetimeScope)
        {
            this.vntManager = vntManager;
            this.lifetimeScope = lifetimeScope;
        }

        public override void Initialize()
        {
            var uius = this.vntManager.GetAllProgrammedVntsForCurrentLockingPlan();

            // Each Vnt is passed as a typed constructor parameter to resolve its own manager, and
            // calling Initialize again replaces the whole list.
            this.Devices = uius.Select(d => (ISeaNetDeviceManager)this.lifetimeScope.Resolve<IVntDeviceManager>(TypedParameter.From(d))).ToList();
        }
    }
}
