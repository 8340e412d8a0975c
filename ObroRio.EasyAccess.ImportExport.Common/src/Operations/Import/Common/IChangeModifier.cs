/*
 * Declares a commit step that takes any number of entity types as a filter.
 */
using ObroRio.EasyAccess.Data.DataLayer.UnitOfWorks.Imports;
using System;

namespace ObroRio.EasyAccess.ImportExport.Common.Operations.Import.Common
{
    public interface IChangeModifier
    {
        void Commit(params Type[] filterTypes);
    }
}
