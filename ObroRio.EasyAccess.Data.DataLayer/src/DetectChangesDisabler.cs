using System;
using System.Data.Entity.Infrastructure;

namespace ObroRio.EasyAccess.Data.DataLayer
{
    /// <summary>
    /// Switches a context's automatic change detection off for the span of a using block and puts
    /// back the setting it found when disposed.
    /// </summary>
    public sealed class DetectChangesDisabler : IDisposable
    {
        private readonly DbContextConfiguration configuration;
        private readonly bool previousValue;
        private bool disposed;

        public DetectChangesDisabler(DbContextConfiguration configuration)
        {
            this.configuration = configuration ?? throw new ArgumentNullException(nameof(configuration));
            previousValue = configuration.AutoDetectChangesEnabled;
            configuration.AutoDetectChangesEnabled = false;
        }

        public void Dispose()
        {
            if (disposed)
            {
                return;
            }

            disposed = true;
            configuration.AutoDetectChangesEnabled = previousValue;
        }
    }
}
