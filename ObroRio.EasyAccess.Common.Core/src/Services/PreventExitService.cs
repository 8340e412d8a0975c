/*
 * Tracks whether the application may exit, using a count of outstanding blockers and an exiting
 * flag. Both are combined in CanExit and announced through PropertyChanged. A caller calls
 * PrepareExit and then watches CanExit, which turns true once every blocker from StartBlocking has
 * been disposed. The count changes only through Interlocked, so blockers may be taken and released
 * on several threads, and each event is raised on the thread that made the change.
 */
using System;
using System.ComponentModel;
using System.Threading;

namespace ObroRio.EasyAccess.Common.Core.Services
{
    /// <summary>
    /// Counts the blockers that <see cref="StartBlocking" /> hands out; once <see cref="PrepareExit" />
    /// has been called, <see cref="CanExit" /> is true while no blocker is left.
    /// </summary>
    public class PreventExitService : IPreventExitService
    {
        private int blockers;

        private volatile bool isExiting;

        public event PropertyChangedEventHandler PropertyChanged;

        public bool IsExiting => this.isExiting;

        /// <summary>
        /// False before PrepareExit even with no blockers; with the flag set and two blockers out,
        /// it stays false until both are disposed.
        /// </summary>
        public bool CanExit => this.isExiting && Volatile.Read(ref this.blockers) == 0;

        public void PrepareExit()
        {
            this.isExiting = true;
            this.OnPropertyChanged(nameof(this.IsExiting));
            this.OnPropertyChanged(nameof(this.CanExit));
        }

        public void CancelExit()
        {
            // Clears only the flag; blockers still out stay counted.
            this.isExiting = false;
            this.OnPropertyChanged(nameof(this.IsExiting));
            this.OnPropertyChanged(nameof(this.CanExit));
        }

        public IDisposable StartBlocking()
        {
            Interlocked.Increment(ref this.blockers);
            this.OnPropertyChanged(nameof(this.CanExit));
            return new Blocker(this);
        }

        private void OnPropertyChanged(string propertyName)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private sealed class Blocker : IDisposable
        {
            private PreventExitService owner;

            public Blocker(PreventExitService owner)
            {
                this.owner = owner;
            }

            public void Dispose()
            {
                // Only the first Dispose gets the owner back, so disposing a blocker twice
                // decrements the count once.
                var service = Interlocked.Exchange(ref this.owner, null);
                if (service != null)
                {
                    Interlocked.Decrement(ref service.blockers);
                    service.OnPropertyChanged(nameof(CanExit));
                }
            }
        }
    }
}
