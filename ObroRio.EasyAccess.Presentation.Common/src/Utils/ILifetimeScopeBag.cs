using System.Collections.Generic;
using Autofac;

namespace ObroRio.EasyAccess.Presentation.Common.Utils
{
    /// <summary>Provides a storage for state information of one lifetime scope.</summary>
    public interface ILifetimeScopeBag
    {
        /// <summary>Stored state of one working lifetime scope.</summary>
        IDictionary<string, object> Data { get; }
    }
}
