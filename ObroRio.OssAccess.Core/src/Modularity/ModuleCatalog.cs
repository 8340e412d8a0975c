/*
 * Keeps module descriptions in insertion order and exposes them as a read-only sequence.
 */
namespace ObroRio.OssAccess.Core.Modularity;

public class ModuleCatalog : IModuleCatalog
{
    private readonly List<ModuleInfo> modules = new();

    public IEnumerable<ModuleInfo> Modules => modules.AsEnumerable();

    public void AddModule(ModuleInfo module)
    {
        modules.Add(module);
    }
}
