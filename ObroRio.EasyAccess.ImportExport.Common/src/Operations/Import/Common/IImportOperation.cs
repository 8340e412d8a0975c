/*
 * Defines an import step with three entry points that take an XML element, plus a
 * StopWholeProcessing flag.
 */
using System.Xml.Linq;

namespace ObroRio.EasyAccess.ImportExport.Common.Operations.Import.Common
{
    public interface IImportOperation : IOperation
    {
        bool StopWholeProcessing { get; }

        void Execute(XElement element);

        void ExecuteNachImport(XElement element);

        void ExecuteUpgrade(XElement element);
    }
}
