namespace ObroRio.EasyAccess.Presentation.Common.Modularity
{
    /// <summary>
    /// Scope manager whose working scope is a child scope of its own, disposed on release.
    /// </summary>
    public interface IChildScopeManager : IScopeManager
    {
    }
}
