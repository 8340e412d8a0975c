using System.Collections.Generic;

namespace ObroRio.OssAccess.Core.Modularity;

/// <summary>
/// Tracks all of the modules used within an application.
/// </summary>
public interface IModuleCatalog
{
    /// <summary>
    /// Returns all of the modules that are associated with this catalog.
    /// </summary>
    IEnumerable<ModuleInfo> Modules { get; }
    /// <summary>
    /// Adds a new module to the catalog. The added module will be processed on next ModuleManager.Run
    /// </summary>
    /// <param name="module"></param>
    void AddModule(ModuleInfo module);
}
