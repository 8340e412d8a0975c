/*
 * Contract for turning a sequence of entity modifications into a sequence of SqlClient commands.
 */
using System.Collections.Generic;
using System.Data.SqlClient;
using ObroRio.EasyAccess.Data.WriteStore.Modifications;

namespace ObroRio.EasyAccess.Data.WriteStore.EntityChangeGenerators
{
    public interface ISqlCommandChangeCreator
    {
        IEnumerable<SqlCommand> GenerateChangeCommands(IEnumerable<IEntityModification> modification);
    }
}
