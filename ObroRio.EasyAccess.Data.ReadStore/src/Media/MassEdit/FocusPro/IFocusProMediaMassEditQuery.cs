namespace ObroRio.EasyAccess.Data.ReadStore.Media.MassEdit.FocusPro
{
    /// <summary>
    /// Mass-edit lookups for FocusPro media: the media, their access profiles, denied components
    /// and a duplication template.
    /// </summary>
    public interface IFocusProMediaMassEditQuery : IMediaMassEditQuery<FocusProMedium>,
        IDuplicationTemplateMediumQuery<FocusProMedium>,
        IAccessProfilesQuery,
        IDeniedComponentsQuery
    {
    }
}
