/*
 * Message carrying updated component ids; the constructor's read-only list is stored as given,
 * without a copy or null check, and exposed as IEnumerable.
 */
using System.Collections.Generic;

namespace ObroRio.EasyAccess.Presentation.Components.Messages
{
    public class ComponentMassEditCloseMessage
    {
        public IEnumerable<int> UpdatedComponentIdList { get; private set; }

        public ComponentMassEditCloseMessage(IReadOnlyList<int> updatedComponentIdList)
        {
            this.UpdatedComponentIdList = updatedComponentIdList;
        }
    }
}
