/*
 * Contract for a handler that turns a request into a response.
 */
namespace ObroRio.EasyAccess.Data.WriteStore
{
    public interface ICommandHandler
    {
        IResponse Handle(IRequest request);
    }
}
