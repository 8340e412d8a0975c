using System;

namespace GalleTec.Protocols.InterCom.Net
{
    /// <summary>
    /// The base interface for all layers.
    /// </summary>
    public interface ILayer : IDisposable
    {
        /// <summary>
        /// Enables the layer to start its tasks.
        /// </summary>
        void Start();

        /// <summary>
        /// Instructs the layer to shut down. Implementers must ensure that after a call to Stop, the layer does not
        /// interfere with remove devices anymore. For example, this behavior is required in IRoutingLayer to ensure that
        /// discovery broadcasts from the layer are deactivated.
        /// </summary>
        void Stop();
    }
}
