using System;
using Autofac;
using ObroRio.EasyAccess.Common.Core.LifeTimeScope;
using ObroRio.EasyAccess.Data.DataLayer.Extensions;

namespace ObroRio.EasyAccess.Presentation.Common.Modularity
{
  /// <summary>
  /// Hands out scopes of their own, with change tracking on, for work that runs apart from the
  /// screen that starts it (the imports); disposing a scope ends what was resolved from it.
  /// </summary>
  public class SeaScopeFactory : ISeaScopeFactory
  {
    private readonly ILifetimeScope scope;

    public SeaScopeFactory(ILifetimeScope scope)
    {
      if (scope == null)
        throw new ArgumentNullException(nameof (scope));
      this.scope = scope;
    }

    public ISeaScope Create()
    {
      return (ISeaScope) new SeaScopeFactory.SeaScope(this.scope.BeginLifetimeScopeWithTracking());
    }

    private class SeaScope : ISeaScope
    {
      private readonly ILifetimeScope scope;

      public SeaScope(ILifetimeScope scope)
      {
        this.scope = scope;
      }

      public T Resolve<T>()
      {
        return this.scope.Resolve<T>();
      }

      public void Dispose()
      {
        this.scope.Dispose();
      }
    }
  }
}
