namespace ObroRio.OssAccess.Core.Modularity;

/// <summary>
/// A module of the OssAccess application: an Autofac module that is also initialized once the
/// container is built.
/// </summary>
public interface IOssAccessModule : GalleTec.Utility.IoC.Abstractions.IModule
{
}
