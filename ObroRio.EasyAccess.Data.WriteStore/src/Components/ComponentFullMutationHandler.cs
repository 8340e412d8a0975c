/*
 * Declares a command handler with no logic of its own: everything it does comes from the job
 * modification base class.
 */
using ObroRio.EasyAccess.Common.Services.Changes;
using ObroRio.EasyAccess.Data.DataLayer.Repositories;
using ObroRio.EasyAccess.Data.WriteStore.Common;

namespace ObroRio.EasyAccess.Data.WriteStore.Components
{
    public class ComponentFullMutationHandler : JobModificationHandlerBase, ICommandHandler
    {
        /// <summary>
        /// Forwards both dependencies unchanged to the base constructor.
        /// </summary>
        public ComponentFullMutationHandler(IJobChangeGenerator changeGenerator, IUnitOfWorkFactory unitOfWorkFactory) 
            : base(changeGenerator, unitOfWorkFactory)
        {
        }
    }
}
