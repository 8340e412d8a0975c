namespace ObroRio.EasyAccess.Presentation.Common.Controllers
{
    /// <summary>Resolver that picks the registration of the current locking plan's philosophy.</summary>
    public interface IPhilosophyComponentResolver : IComponentResolver
    {
    }
}
