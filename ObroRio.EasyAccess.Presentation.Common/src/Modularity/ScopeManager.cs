/*
 * Two managers hand out an Autofac working scope built on one root scope kept by the abstract
 * base. ChildScopeManager creates a nested lifetime scope on initialize and disposes it on
 * release, while SameScopeManager points the working scope at the root itself and only clears the
 * reference on release. Misuse is logged to the console instead of throwing. Callers are expected
 * to pair each InitializeWorkingScope with a ReleaseWorkingScope.
 */
namespace ObroRio.EasyAccess.Presentation.Common.Modularity
{
	using System;

	using Autofac;

	public class ChildScopeManager : ScopeManager, IChildScopeManager
	{
		public ChildScopeManager(ILifetimeScope scope) : base(scope)
		{
		}

		public override void InitializeWorkingScope()
		{
			if (this.WorkingScope != null)
			{
				Console.WriteLine("Attempt to initialize new working scope without releasing the old one.");
				return;
			}

			this.WorkingScope = this.Scope.BeginLifetimeScope();
		}

		public override void ReleaseWorkingScope()
		{
			if (this.WorkingScope == null)
			{
				Console.WriteLine("Attempt to release not initialized working scope.");
				return;
			}

			this.WorkingScope.Dispose();
			this.WorkingScope = null;
		}
	}

	public class SameScopeManager : ScopeManager, ISameScopeManager
	{
		public SameScopeManager(ILifetimeScope scope) : base(scope)
		{
		}

		public override void InitializeWorkingScope()
		{
			if (this.WorkingScope != null)
			{
				Console.WriteLine("Attempt to initialize new working scope without releasing the old one.");
			}

			// Unlike the child manager, this still assigns the root scope after logging a repeated
			// initialize.
			this.WorkingScope = this.Scope;
		}

		public override void ReleaseWorkingScope()
		{
			if (this.WorkingScope == null)
			{
				Console.WriteLine("Attempt to release not initialized working scope.");
				return;
			}

			// The root scope came from the constructor, so it is left undisposed here.
			this.WorkingScope = null;
		}
	}

	public abstract class ScopeManager : IScopeManager
    {
        public abstract void InitializeWorkingScope();

		public abstract void ReleaseWorkingScope();

	    protected ILifetimeScope Scope { get; }

		public ILifetimeScope WorkingScope { get; protected set; }

		protected ScopeManager(ILifetimeScope scope)
		{
			this.Scope = scope;
		}
	}
}
