/*
 * Describes a job modification that reports itself as modified no matter what, identified by the
 * entity type, the entity id and the Id property, with two empty strings passed to the base.
 */
using ObroRio.EasyAccess.Common.Core.Helpers;
using ObroRio.EasyAccess.Data.Model;

using System.Linq.Expressions;
using System.Transactions;

namespace ObroRio.EasyAccess.Common.Services
{
    public class FullRewriteModificationBlocking : JobModification
    {
        /// <summary>
        /// The property name comes from the m =&gt; m.Id expression rather than a string literal.
        /// </summary>
        public FullRewriteModificationBlocking(ModifiedEntityType modifiedEntityType, int modificationEntityId)
            : base(
                modifiedEntityType,
                modificationEntityId,
                PropertyHelper.GetPropertyName<IEntity<int>, int>(m => m.Id),
                string.Empty,
                string.Empty)
        {
        }

        /// <summary>
        /// Always returns true, so the values passed to the base never decide whether this counts
        /// as a change.
        /// </summary>
        public override bool IsModified
        {
            get
            {
                return true;
            }
        }
    }
}
