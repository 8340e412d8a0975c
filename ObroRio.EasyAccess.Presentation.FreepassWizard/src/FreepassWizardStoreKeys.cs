/*
 * Constant string keys for the freepass wizard: created and selected calendar and component time
 * profile ids, the selected freepass mode, and start and end dates, each date paired with an
 * active-flag key.
 */
namespace ObroRio.EasyAccess.Presentation.FreepassWizard
{
    public static class FreepassWizardStoreKeys
    {
        public const string CreatedCalendarId = "CreatedCalendarId";
        public const string SelectedCalendarId = "SelectedCalendarId";
        public const string CreatedComponentTimeProfileId = "CreatedComponentTimeProfileId";
        public const string SelectedComponentTimeProfileId = "SelectedComponentTimeProfileId";
        public const string SelectedFreePassModeId = "SelectedFreePassModeId";

        public const string StartDateId = "StartDateId";
        public const string StartDateActiveId = "StartDateActiveId";
        public const string EndDateId = "EndDateId";
        public const string EndDateActiveId = "EndDateActiveId";
    }
}
