/*
 * Declares a disposable scope from which typed instances are resolved.
 */
using System;

namespace ObroRio.EasyAccess.Common.Core.LifeTimeScope
{
    public interface ISeaScope : IDisposable
    {
        T Resolve<T>();
    }
}
