/*
 * Synchronization manager for Vnt devices. Returning true from IsVntSynchronizationManager makes
 * the base class use the Vnt interval, update VntDevice records and work with synchronization rows
 * whose IsVnt is true.
 */
using Autofac;

using ObroRio.EasyAccess.Common.Services.Security;

namespace ObroRio.EasyAccess.Common.Services.SeaNet
{

    /// <summary>
    /// The vnt synchronization manager.
    /// </summary>
    public class VntSynchronizationManager : SynchronizationManager, IVntSynchronizationManager
    {
        protected override bool IsVntSynchronizationManager => true;

        public VntSynchronizationManager(ILifetimeScope lifetimeScope, ICurrentUserManager currentUserManager)
            : base(lifetimeScope, currentUserManager)
        {
        }
    }
}
