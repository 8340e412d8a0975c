/*
 * An import operation whose main step and post-import step do nothing. It is built on an
 * EmptyOperationRegister, its counters are never changed by its own code, and ExecuteUpgrade
 * inherits the no-op.
 */
namespace ObroRio.EasyAccess.ImportExport.Common.Operations.Import.Common
{
    using System.Xml.Linq;

    using ObroRio.EasyAccess.ImportExport.Common.Registers;

    public class EmptyImportOperation : ImportOperation
    {
        public EmptyImportOperation(IImportOperationServiceProvider serviceProvider)
            : base(new EmptyOperationRegister(), serviceProvider)
        {
        }

        public override void Execute(XElement element)
        {
        }

        public override void ExecuteNachImport(XElement element)
        {
        }
    }
}
