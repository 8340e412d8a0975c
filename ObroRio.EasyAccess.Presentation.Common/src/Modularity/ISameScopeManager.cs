namespace ObroRio.EasyAccess.Presentation.Common.Modularity
{
    /// <summary>
    /// Scope manager that works in the scope it was resolved from and never disposes it.
    /// </summary>
    public interface ISameScopeManager : IScopeManager
    {
    }
}
