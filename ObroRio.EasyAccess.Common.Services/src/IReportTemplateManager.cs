using System.Collections.Generic;
using ObroRio.EasyAccess.Data.Model.Reports;

namespace ObroRio.EasyAccess.Common.Services
{
   /// <summary>
    /// Defines the operations for <see cref="ReportTemplate"/>
    /// </summary>
    public interface IReportTemplateManager
    {
        /// <summary>
        /// Gets the ids and the names of the <see cref="ReportTemplate"/>.
        /// </summary>
        /// <param name="refresh">Determines whether the repository should be refreshed before data is loaded.</param>
        /// <returns></returns>
        IDictionary<int, string> GetReportTemplateIdsAndNames(bool refresh = false);

        /// <summary>
        /// Returns the text of a specific <see cref="ReportTemplateText"/>.
        /// </summary>
        /// <param name="reportTemplateId">The id of the reportTemplate.</param>
        /// <param name="reportTemplateTextType">The reportTemplateTextType e.g. ErrorReport.</param>
        /// <param name="reportTemplateTextVersionId">The reportTemplateTextVersionId.</param>
        /// <returns><see cref="ReportTemplateText"/>.</returns>
        ReportTemplateText GetReportTemplateTextFor(int reportTemplateId, ReportTemplateTextType reportTemplateTextType, int reportTemplateTextVersionId);

        /// <summary>
        /// Gets all <see cref="ReportTemplateText"/> for a report template.
        /// </summary>
        /// <param name="id">The id of the reportTemplate.</param>
        /// <returns><see cref="List{ReportTemplateText}"/>.</returns>
        List<ReportTemplateText> GetAllReportTemplateTextForReportTemplate(int id);

        /// <summary>
        /// Gets a specified <see cref="ReportTemplate"/>.
        /// </summary>
        /// <param name="id">The id of the template to get.</param>
        /// <returns><see cref="ReportTemplate"/>.</returns>
        ReportTemplate GetReportTemplate(int id);

        /// <summary>
        /// Gets all reporting templates
        /// </summary>
        /// <returns>A list of <see cref="ReportTemplate"/>.</returns>
        List<ReportTemplate> GetReportTemplates();

        /// <summary>
        /// Gets the report template identifier from the given name identifier.
        /// </summary>
        /// <param name="nameId">The name identifier.</param>
        /// <returns>the <see cref="ReportTemplate"/> identifier</returns>
        int? GetReportTemplateIdFromNameId(int nameId);

        /// <summary>
        /// Gets the the current report template, with the photo information. 
        /// </summary>
        /// <returns>The <see cref="ReportTemplate"/>with all data including logo</returns>
        ReportTemplate GetReportTemplateWithLogo(bool asNoTracking = false);

        /// <summary>
        /// Gets all TemplateTexts with a certain language.
        /// </summary>
        /// <param name="languageOption">The id of the language.</param>
        /// <returns>A list of all ReportTemplateTexts</returns>
        List<ReportTemplateText> GetReportTemplateTextsForLanguage(int languageOption);

        /// <summary>
        /// Updates the report template.
        /// </summary>
        /// <param name="entity">The entity to update.</param>
        void UpdateReportTemplate(ReportTemplate entity);

        /// <summary>
        /// Updates the report templatetext.
        /// </summary>
        /// <param name="entity">The <see cref="ReportTemplateText"/> to update.</param>
        void UpdateReportTemplateText(ReportTemplateText entity);

        /// <summary>
        /// Reverts the report template.
        /// </summary>
        /// <param name="entity">The ReportTemplate to revert.</param>
        void RevertReportTemplate(ReportTemplate entity);

        /// <summary>
        /// Reverts the report templatetext.
        /// </summary>
        /// <param name="entity">The <see cref="ReportTemplateText"/> to revert.</param>
        void RevertReportTemplateText(ReportTemplateText entity);

        /// <summary>
        /// Reverts the report template logo.
        /// </summary>
        /// <param name="entity">The logo to revert.</param>
        void RevertReportTemplateLogo(ReportTemplatePhoto entity);

        /// <summary>
        /// Gets ids and names of reporttemplates in diciony
        /// </summary>
        /// <returns></returns>
        Dictionary<int, string> GetIdsAndNamesDictionary();
    
        /// <summary>
        /// loads the logo container for the given report template
        /// </summary>
        /// <param name="reportTemplate">the report template to load the logo for</param>
        void LoadLogoForReportTemplate(ReportTemplate reportTemplate);

        /// <summary>
        /// returns a list of report templates based on language and version
        /// </summary>
        /// <param name="language">the language to look for</param>
        /// <param name="defaultTemplateTextVersionId">the version of the template</param>
        /// <returns>list of report tempalte texts</returns>
        List<ReportTemplateText> GetReportTemplateTextsForLanguageAndVersion(int language, int defaultTemplateTextVersionId);

        /// <summary>
        /// return a List of ReportTemplateTexts
        /// </summary>
        /// <returns><see cref="ICollection"> of <see cref="ReportTemplateText"></returns>
        ICollection<ReportTemplateText> GetAllReportTemplateTexts();
    }
}
