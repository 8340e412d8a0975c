/*
 * Declares the creation of new ISeaScope instances, each a disposable resolving scope.
 */
namespace ObroRio.EasyAccess.Common.Core.LifeTimeScope
{
    public interface ISeaScopeFactory
    {
        ISeaScope Create();
    }
}
