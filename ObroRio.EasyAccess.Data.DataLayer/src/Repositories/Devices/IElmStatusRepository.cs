namespace ObroRio.EasyAccess.Data.DataLayer.Repositories.Devices
{
    using ObroRio.EasyAccess.Data.Model.Devices;
    using Utility.Logging;

    /// <summary>
    /// The members callers use of <see cref="ElmStatusRepository"/>.
    /// </summary>
    public interface IElmStatusRepository : ILocalizationKeyCodeTableRepository<ElmStatus>
    {

    }
}
