using System;

namespace ObroRio.EasyAccess.Common.Licensing
{
    /// <summary>
    /// Interface for ClientIdStore
    /// </summary>
    public interface IClientIdStore
    {
        /// <summary>
        /// Get ClientId as a Guid
        /// </summary>
        /// <returns></returns>
        Guid GetClientId();
    }
}
