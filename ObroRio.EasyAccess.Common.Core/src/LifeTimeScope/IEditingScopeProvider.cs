/*
 * Declares a disposable working scope that can be begun and released, and from which types are
 * resolved.
 */
using System;

namespace ObroRio.EasyAccess.Common.Core.LifeTimeScope
{
    public interface IEditingScopeProvider
    {
        IDisposable BeginWorkingScope();
        void ReleaseWorkingScope();
        T Resolve<T>();
    }
}
