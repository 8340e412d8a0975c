namespace ObroRio.OssAccess.Core.Mvvm;

/// <summary>
/// Implemented by types that need cleanup when their view is replaced.
/// </summary>
public interface IViewDispose
{
    /// <summary>
    /// Handles any cleanup required between replacing views.
    /// </summary>
    void OnViewDispose();
}
