namespace ObroRio.EasyAccess.ImportExport.Common.Operations.Import.Foreign
{
    using ObroRio.EasyAccess.ImportExport.Common.Operations.Import.Common;
    using ObroRio.EasyAccess.ImportExport.Common.Registers;

    /// <summary>
    /// Imports the media of a foreign plan. They are read by the same medium serializer as those
    /// of a Focus Pro plan and carry no access profiles either, so they are imported the same way.
    /// </summary>
    public class MediumOperation : FocusPro.MediumOperation
    {
        public MediumOperation(IOperationRegister register, IImportOperationServiceProvider serviceProvider)
            : base(register, serviceProvider)
        {
        }
    }
}
