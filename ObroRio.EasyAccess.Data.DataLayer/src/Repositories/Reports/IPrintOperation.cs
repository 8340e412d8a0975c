namespace ObroRio.EasyAccess.Data.DataLayer.Repositories.Reports
{
    using Data.Model.Reports;
    using Utility.Logging;

    /// <summary>
    /// The members callers use of <see cref="PrintOperationRepository"/>.
    /// </summary>
    public interface IPrintOperation : ILocalizationKeyCodeTableRepository<PrintOperation>
    {

    }
}
