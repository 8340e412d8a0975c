namespace ObroRio.EasyAccess.Data.DataLayer.Repositories.Logging
{
    using System.Data.Entity;
    using Model.Logging;
    using ObroRio.EasyAccess.Data.DataLayer.Repositories.Validation;
    using Utility.Logging;

    /// <summary>
    /// The members callers use of <see cref="LogEventRepository"/>.
    /// </summary>
    public interface ILogEventRepository : ILocalizationKeyCodeTableRepository<LogEvent>
    {

    }
}
