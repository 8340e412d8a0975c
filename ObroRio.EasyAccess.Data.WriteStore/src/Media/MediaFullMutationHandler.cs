/*
 * Declares a command handler with no members beyond its constructor, so all of its processing
 * comes from JobModificationHandlerBase.
 */
using ObroRio.EasyAccess.Common.Services.Changes;
using ObroRio.EasyAccess.Data.DataLayer.Repositories;
using ObroRio.EasyAccess.Data.Model.Media;
using ObroRio.EasyAccess.Data.WriteStore.Common;


namespace ObroRio.EasyAccess.Data.WriteStore.Media
{
    /// <summary>
    /// Handles MediaFullMutationRequest through JobModificationHandlerBase and keeps no state of
    /// its own.
    /// </summary>
    public class MediaFullMutationHandler :
        JobModificationHandlerBase,
        ICommandHandler
    {
        /// <summary>
        /// Passes both dependencies unchanged to the base constructor; this constructor checks
        /// neither argument for null.
        /// </summary>
        public MediaFullMutationHandler(
            IJobChangeGenerator changeGenerator,
            IUnitOfWorkFactory unitOfWorkFactory)
        : base(changeGenerator, unitOfWorkFactory)
        {
        }
    }
}
