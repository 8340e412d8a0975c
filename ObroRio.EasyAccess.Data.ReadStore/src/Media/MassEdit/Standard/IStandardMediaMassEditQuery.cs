namespace ObroRio.EasyAccess.Data.ReadStore.Media.MassEdit.Standard
{
    /// <summary>
    /// Mass-edit lookups for Standard media: the media, their allowed components, time profiles and
    /// a duplication template.
    /// </summary>
    public interface IStandardMediaMassEditQuery : IMediaMassEditQuery<StandardMedium>,
        IDuplicationTemplateMediumQuery<StandardMedium>,
        IAllowedComponentsQuery,
        IMediumTimeProfileQuery
    {
    }
}
