/*
 * Holds the register an operation reports to; the constructor rejects null, so Register is set
 * from the start and has no public setter.
 */
using System;
using ObroRio.EasyAccess.ImportExport.Common.Registers;

namespace ObroRio.EasyAccess.ImportExport.Common.Operations
{
    public class Operation : IOperation
    {
        public Operation(IOperationRegister register)
        {
            if (register == null)
            {
                throw new ArgumentNullException("register");
            }

            Register = register;
        }

        public IOperationRegister Register { get; private set; }
    }
}
