/*
 * Base class for import operations that follow a begin, execute, end pattern. Execute reports the
 * start, runs the subclass's Executing, then reports the end with the Counter and FailedCounter
 * values the subclass set. The other entry points throw NotSupportedException, so these operations
 * run only through Execute. Subclasses get the shared entity cache, new import units of work and
 * serializers from the service provider.
 */
using Autofac;
using ObroRio.EasyAccess.Common.Core.Exceptions;
using ObroRio.EasyAccess.ImportExport.Common.Helpers;
using ObroRio.EasyAccess.ImportExport.Common.Operations.Import.Common;
using ObroRio.EasyAccess.ImportExport.Common.Registers;
using System;
using System.Xml.Linq;
using ObroRio.EasyAccess.ImportExport.Common.Serializers;
using ObroRio.EasyAccess.Data.DataLayer.UnitOfWorks;
using ObroRio.EasyAccess.Data.DataLayer.UnitOfWorks.Imports;
using System.Data.Entity;
using ObroRio.EasyAccess.Common.Core.Helpers;

namespace ObroRio.EasyAccess.ImportExport.Common.GarveDex.ImportOperations
{
    public abstract class BaseOperation : ImportOperation
    {
        public ImportEntityCache EntityCache
        {
            get { return ServiceProvider.SharedData.EntityCache; }
        }

        protected BaseOperation(
            IOperationRegister register,
            IImportOperationServiceProvider serviceProvider
        )
            : base(register, serviceProvider)
        {
        }

        public sealed override void Execute(XElement element)
        {
            Register.OnBegin();

            // If Executing throws, OnEnd is not reached, because no try/finally surrounds this
            // call.
            Executing(element);

            Register.OnEnd(Counter, FailedCounter);
        }

        public sealed override void ExecuteNachImport(XElement element)
        {
            throw new NotSupportedException();
        }

        public sealed override void ExecuteUpgrade(XElement element)
        {
            throw new NotSupportedException();
        }

        protected abstract void Executing(XElement element);

        protected IImportUnitOfWork CreateUnitOfWork()
        {
            // Each call creates a new unit of work, which callers dispose with using.
            return ServiceProvider.UnitOfWorkFactory.CreateImportUnitOfWork();
        }

        protected TSerializer ResolveSerializer<TSerializer>() where TSerializer : IEntityXmlSerializer
        {
            return ServiceProvider.SerializerFactory.Resolve<TSerializer>();
        }
    }
}
