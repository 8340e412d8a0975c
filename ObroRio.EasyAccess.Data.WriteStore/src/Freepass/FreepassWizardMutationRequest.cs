/*
 * Request for the freepass wizard. It adds nothing to the component mass-edit request, but its own
 * class name lets the command bus resolve a separate handler for it.
 */
using System;
using System.Collections.Generic;
using ObroRio.EasyAccess.Data.WriteStore.Components;
using ObroRio.EasyAccess.Data.WriteStore.Modifications;
namespace ObroRio.EasyAccess.Data.WriteStore.Freepass
{
    public class FreepassWizardMutationRequest
        : ComponentMassEditRequest
    {
        public FreepassWizardMutationRequest( 
            Int32 lockingplanId,
            String username,
            IEnumerable<IEntityModificationsPackage> modifiedEntities )
            : base( lockingplanId, username, modifiedEntities )
        {
        }
    }
}
