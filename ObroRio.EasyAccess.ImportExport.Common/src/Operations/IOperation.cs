/*
 * Exposes the register that each operation reports its lifecycle events to.
 */
using ObroRio.EasyAccess.ImportExport.Common.Registers;

namespace ObroRio.EasyAccess.ImportExport.Common.Operations
{
    public interface IOperation
    {
        IOperationRegister Register { get; }
    }
}
