namespace ObroRio.EasyAccess.Data.DataLayer.Repositories.GarbeRia
{
    using Data.Model.GarbeRia;
    using Utility.Logging;

    /// <summary>
    /// The members callers use of <see cref="VntLanguageRepository"/>.
    /// </summary>
    public interface IVntLanguageRepository : ILocalizationKeyCodeTableRepository<VntLanguage>
    {

    }
}
