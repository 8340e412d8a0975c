/*
 * Keeps at most one child Autofac lifetime scope for editing work. The scope is created from the
 * injected scope by BeginWorkingScope, used by Resolve, and removed by ReleaseWorkingScope. Each
 * handle returned by BeginWorkingScope remembers the scope it opened, and disposing the handle
 * releases the provider's scope only while that same scope is still the current one. Resolve
 * throws when no scope has been begun, or after a release.
 */
using System;
using Autofac;
using ObroRio.EasyAccess.Common.Core.LifeTimeScope;
using ObroRio.EasyAccess.Data.DataLayer.Extensions;

namespace ObroRio.EasyAccess.Presentation.Common.Modularity
{
  public class EditingScopeProvider : IEditingScopeProvider
  {
    private readonly ILifetimeScope scope;
    /// <summary>
    /// Null before the first BeginWorkingScope and again after each release.
    /// </summary>
    private ILifetimeScope editingScope;

    public EditingScopeProvider(ILifetimeScope scope)
    {
      if (scope == null)
        throw new ArgumentNullException(nameof (scope));
      this.scope = scope;
    }

    public IDisposable BeginWorkingScope()
    {
      // A second Begin disposes the previous scope before replacing it. An older handle's
      // Dispose does not release a newer scope.
      this.ReleaseWorkingScope();
      this.editingScope = this.scope.BeginLifetimeScopeWithTracking();
      return (IDisposable) new EditingScopeProvider.WorkingScopeDisposable(this);
    }

    public void ReleaseWorkingScope()
    {
      if (this.editingScope == null)
        return;
      this.editingScope.Dispose();
      // Clearing the field makes further release calls do nothing and makes Resolve throw until
      // the next Begin.
      this.editingScope = (ILifetimeScope) null;
    }

    public T Resolve<T>()
    {
      ILifetimeScope scope = this.editingScope;
      if (scope == null)
        throw new ArgumentNullException("Editing lifetime scope was not initialized.");
      return scope.Resolve<T>();
    }

    private class WorkingScopeDisposable : IDisposable
    {
      private EditingScopeProvider parent;
      private ILifetimeScope ownedScope;
      private bool isDisposed;

      public bool IsDisposed
      {
        get
        {
          return this.isDisposed;
        }
      }

      public WorkingScopeDisposable(EditingScopeProvider parent)
      {
        this.parent = parent;
        // Captures the scope that BeginWorkingScope has just stored, because the handle is created
        // after the assignment.
        this.ownedScope = parent.editingScope;
      }

      public void Dispose()
      {
        if (this.isDisposed)
          return;
        this.isDisposed = true;
        // Example: Begin returns handle A for scope S1, and a second Begin returns handle B for
        // S2. Disposing A now finds S2 current rather than S1, so it leaves S2 alone.
        if (this.parent.editingScope == this.ownedScope)
          this.parent.ReleaseWorkingScope();
      }
    }
  }
}
