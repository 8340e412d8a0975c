/*
 * Builds, once per instance, the ribbon commands that the shell exposes through IShellCommands.
 * Each command is an ICommandWrapper that carries a localized caption and hint, a 16 px and a 32
 * px glyph loaded through GlyphHelper from an /Images path, and a Name string. Every wrapper is
 * created in the constructor, and the properties then return those same objects. Unqualified
 * RibbonStrings resolves to the People ribbon resources imported here. The aliases inside the
 * namespace pick the Access, Common, Components, Devices, Feedback, Media, GarbeRia, Time and
 * Users resources and the Philosophy enum.
 */
using ObroRio.EasyAccess.Common.Localization.Presentation.People.Ribbon;
using ObroRio.EasyAccess.Presentation.Common.Helpers;
using Utility.Logging;

namespace ObroRio.EasyAccess.Presentation.Common.Commands
{
    using Access = ObroRio.EasyAccess.Common.Localization.Presentation.Access;
    using Common = ObroRio.EasyAccess.Common.Localization.Presentation.Common;
    using Components = ObroRio.EasyAccess.Common.Localization.Presentation.Components;
    using Devices = ObroRio.EasyAccess.Common.Localization.Presentation.Devices;
    using Feedback = ObroRio.EasyAccess.Common.Localization.Presentation.Feedback;
    using Media = ObroRio.EasyAccess.Common.Localization.Presentation.Media;
    using Philosophy = ObroRio.EasyAccess.Common.Core.Philosophy;
    using GarbeRia = ObroRio.EasyAccess.Common.Localization.Presentation.GarbeRia;
    using Time = ObroRio.EasyAccess.Common.Localization.Presentation.Time;
    using Users = ObroRio.EasyAccess.Common.Localization.Presentation.Users;

    /// <summary>
    /// Holds one ICommandWrapper per ribbon button: people, groups, media, time profiles,
    /// calendars, access profiles, components, entry points, devices, transfers, users, feedback
    /// and grid tools. Each wrapper carries its caption, hint, a 16 px and a 32 px glyph, and a
    /// Name string. Views bind to these instances, so every getter returns the same object for the
    /// lifetime of this class.
    /// </summary>
    public class ShellCommands : IShellCommands
    {
        #region Constructor

        /// <summary>
        /// Builds every command once, up front. Get-only auto-properties can only be assigned here,
        /// so a new command needs both a property below and an initializer in this constructor.
        /// Every wrapper shares the same logger. Captions and hints are read from the localization
        /// resources when they are built, so a later change of culture does not update them.
        /// </summary>
        public ShellCommands(ILogger logger)
        {
            // Names are plain strings set per command and do not always follow the property name,
            // as with "PersonCreate" here and "DeletePerson" below. Keep each one unique and
            // unchanged, since anything that looks a command up by Name depends on the exact text.
            NewPersonCommand = new CommandWrapper(logger)
            {
                Caption = RibbonStrings.PersonCreateCaption,
                SmallGlyph = GlyphHelper.GetGlyph("/Images/person-add-16.png"),
                LargeGlyph = GlyphHelper.GetGlyph("/Images/person-add-32.png"),
                Hint = RibbonStrings.PersonCreateHint,
                Name = "PersonCreate"
            };

            // With an object initializer, CommandWrapper's constructor runs first with only the
            // logger. Caption, SmallGlyph, LargeGlyph, Hint and Name are assigned afterwards, in
            // the order written, so that constructor cannot see any of them.
            DeletePersonCommand = new CommandWrapper(logger)
            {
                Caption = RibbonStrings.PersonDeleteCaption,
                SmallGlyph = GlyphHelper.GetGlyph("/Images/person-remove-16.png"),
                LargeGlyph = GlyphHelper.GetGlyph("/Images/person-remove-32.png"),
                Hint = RibbonStrings.PersonDeleteHint,
                Name = "DeletePerson"
            };
            // The edit command's Name and property both say "Modify", while its People resource
            // keys are PersonEditCaption and PersonEditHint. Search for both words when tracing
            // this button.
            ModifyPersonCommand = new CommandWrapper(logger)
            {
                Caption = RibbonStrings.PersonEditCaption,
                SmallGlyph = GlyphHelper.GetGlyph("/Images/person-edit-16.png"),
                LargeGlyph = GlyphHelper.GetGlyph("/Images/person-edit-32.png"),
                Hint = RibbonStrings.PersonEditHint,
                Name = "ModifyPerson"
            };
            // The caption and hint come from the MediaPersonAssign keys of the People resources,
            // not the Media resources, even though the glyph is the media-assign pair.
            AssignMediumToPersonCommand = new CommandWrapper(logger)
            {
                Caption = RibbonStrings.MediaPersonAssignCaption,
                SmallGlyph = GlyphHelper.GetGlyph("/Images/media-assign-16.png"),
                LargeGlyph = GlyphHelper.GetGlyph("/Images/media-assign-32.png"),
                Hint = RibbonStrings.MediaPersonAssignHint,
                Name = "AssignMediumToPerson"
            };
            // The Name "PersonStatusList" is the property name without the Command suffix, which
            // is the pattern most commands here follow. The glyph pair is person-statuses.
            PersonStatusListCommand = new CommandWrapper(logger)
            {
                Caption = RibbonStrings.PersonStatusListCaption,
                SmallGlyph = GlyphHelper.GetGlyph("/Images/person-statuses-16.png"),
                LargeGlyph = GlyphHelper.GetGlyph("/Images/person-statuses-32.png"),
                Hint = RibbonStrings.PersonStatusListHint,
                Name = "PersonStatusList"
            };
            // Import, export, print preview, the locking-plan matrix print, reports and the
            // visualization use the shared Common ribbon strings, because they appear on more than
            // one tab.
            ImportFromCsvCommand = new CommandWrapper(logger)
            {
                Caption = Common.Ribbon.RibbonStrings.ImportFromCsvCaption,
                SmallGlyph = GlyphHelper.GetGlyph("/Images/import-xl-16.png"),
                LargeGlyph = GlyphHelper.GetGlyph("/Images/import-xl-32.png"),
                Hint = Common.Ribbon.RibbonStrings.ImportFromCsvHint,
                Name = "ImportFromCsv"
            };
            // Export uses the export-xl glyphs, and import above uses import-xl. The caption comes
            // from ExportGridToXlsCaption and the hint from the ExportGridToXlsCsvHint key, so a
            // rename in the Common resources has to follow both key names exactly as written.
            ExportGridToXlsCommand = new CommandWrapper(logger)
            {
                Caption = Common.Ribbon.RibbonStrings.ExportGridToXlsCaption,
                SmallGlyph = GlyphHelper.GetGlyph("/Images/export-xl-16.png"),
                LargeGlyph = GlyphHelper.GetGlyph("/Images/export-xl-32.png"),
                Hint = Common.Ribbon.RibbonStrings.ExportGridToXlsCsvHint,
                Name = "ExportGridToXls"
            };
            // Grid print preview, the locking-plan matrix and reports all share the generic glyph,
            // so they differ on the ribbon only by caption.
            GridPrintPreviewCommand = new CommandWrapper(logger)
            {
                Caption = Common.Ribbon.RibbonStrings.GridPrintPreviewCaption,
                SmallGlyph = GlyphHelper.GetGlyph("/Images/generic-16.png"),
                LargeGlyph = GlyphHelper.GetGlyph("/Images/generic-32.png"),
                Hint = Common.Ribbon.RibbonStrings.GridPrintPreviewHint,
                Name = "GridPrintPreview"
            };
            // The Name keeps the lowercase "plan" in "Lockingplan", as the property does. A lookup
            // by Name has to use "PrintLockingplanMatrix" letter for letter.
            PrintLockingplanMatrixCommand = new CommandWrapper(logger)
            {
                Caption = Common.Ribbon.RibbonStrings.PrintLockingplanMatrixCaption,
                SmallGlyph = GlyphHelper.GetGlyph("/Images/generic-16.png"),
                LargeGlyph = GlyphHelper.GetGlyph("/Images/generic-32.png"),
                Hint = Common.Ribbon.RibbonStrings.PrintLockingplanMatrixHint,
                Name = "PrintLockingplanMatrix"
            };
            // This is the third command on the generic glyph pair. Its property is declared among
            // the person properties further down, but its text comes from the shared Common
            // resources.
            ShowReportCommand = new CommandWrapper(logger)
            {
                Caption = Common.Ribbon.RibbonStrings.ShowReportCaption,
                SmallGlyph = GlyphHelper.GetGlyph("/Images/generic-16.png"),
                LargeGlyph = GlyphHelper.GetGlyph("/Images/generic-32.png"),
                Hint = Common.Ribbon.RibbonStrings.ShowReportHint,
                Name = "ShowReport"
            };

            // The image file name contains a space, so the path must match exactly, space
            // included.
            ShowVisualizationCommand = new CommandWrapper(logger)
            {
                Caption = Common.Ribbon.RibbonStrings.VisualizationCaption,
                SmallGlyph = GlyphHelper.GetGlyph("/Images/visualization-ribbon-button icon-16.png"),
                LargeGlyph = GlyphHelper.GetGlyph("/Images/visualization-ribbon-button icon-32.png"),
                Hint = Common.Ribbon.RibbonStrings.VisualizationHint,
                Name = "VisualizationWindow"
            };
            // The group commands go back to the People resources, the unqualified RibbonStrings,
            // and use PeopleGroup keys, while their Names and properties say PersonGroup. Search
            // the resources under PeopleGroup and the code under PersonGroup.
            NewPersonGroupCommand = new CommandWrapper(logger)
            {
                Caption = RibbonStrings.PeopleGroupCreateCaption,
                SmallGlyph = GlyphHelper.GetGlyph("/Images/peoplegroup-add-16.png"),
                LargeGlyph = GlyphHelper.GetGlyph("/Images/peoplegroup-add-32.png"),
                Hint = RibbonStrings.PeopleGroupCreateHint,
                Name = "NewPersonGroup"
            };
            // Delete is built before Modify here, the reverse of the person block. The order has
            // no effect, because no initializer in this constructor reads another command
            // property.
            DeletePersonGroupCommand = new CommandWrapper(logger)
            {
                Caption = RibbonStrings.PeopleGroupDeleteCaption,
                SmallGlyph = GlyphHelper.GetGlyph("/Images/peoplegroup-remove-16.png"),
                LargeGlyph = GlyphHelper.GetGlyph("/Images/peoplegroup-remove-32.png"),
                Hint = RibbonStrings.PeopleGroupDeleteHint,
                Name = "DeletePersonGroup"
            };
            // The Name is "ModifyPersonGroup", the glyphs are peoplegroup-edit, and the caption
            // and hint keys are PeopleGroupEdit, again Edit in the resources and Modify in code.
            ModifyPersonGroupCommand = new CommandWrapper(logger)
            {
                Caption = RibbonStrings.PeopleGroupEditCaption,
                SmallGlyph = GlyphHelper.GetGlyph("/Images/peoplegroup-edit-16.png"),
                LargeGlyph = GlyphHelper.GetGlyph("/Images/peoplegroup-edit-32.png"),
                Hint = RibbonStrings.PeopleGroupEditHint,
                Name = "ModifyPersonGroup"
            };
            // The Name "AssignPersonToPersonGroup" matches the property. The resource keys are
            // PeopleGroupAssign and the glyph pair is peoplegroup-assign.
            AssignPersonToPersonGroupCommand = new CommandWrapper(logger)
            {
                Caption = RibbonStrings.PeopleGroupAssignCaption,
                SmallGlyph = GlyphHelper.GetGlyph("/Images/peoplegroup-assign-16.png"),
                LargeGlyph = GlyphHelper.GetGlyph("/Images/peoplegroup-assign-32.png"),
                Hint = RibbonStrings.PeopleGroupAssignHint,
                Name = "AssignPersonToPersonGroup"
            };

            // Media commands take their text from the Media localization resources.
            MediaDepotListCommand = new CommandWrapper(logger)
            {
                Caption = Media.Ribbon.RibbonStrings.MediaDepotListCaption,
                SmallGlyph = GlyphHelper.GetGlyph("/Images/mediadepot-16.png"),
                LargeGlyph = GlyphHelper.GetGlyph("/Images/mediadepot-32.png"),
                Hint = Media.Ribbon.RibbonStrings.MediaDepotListHint,
                Name = "MediaDepotList"
            };
            // The reorder-16/32 files are also used by ComponentReorderCommand and
            // EntryPointReorderCommand. Replacing those image files changes all three buttons at
            // once.
            DesignationReorderCommand = new CommandWrapper(logger)
            {
                Caption = Media.Ribbon.RibbonStrings.DesignationReorderCaption,
                SmallGlyph = GlyphHelper.GetGlyph("/Images/reorder-16.png"),
                LargeGlyph = GlyphHelper.GetGlyph("/Images/reorder-32.png"),
                Hint = Media.Ribbon.RibbonStrings.DesignationReorderHint,
                Name = "DesignationReorder"
            };
            // This is the single-medium edit. MassModifyMediaCommand below differs from it by
            // Name, caption keys and the medium-massedit glyph.
            ModifyMediaCommand = new CommandWrapper(logger)
            {
                Caption = Media.Ribbon.RibbonStrings.ModifyMediaCaption,
                SmallGlyph = GlyphHelper.GetGlyph("/Images/medium-edit-16.png"),
                LargeGlyph = GlyphHelper.GetGlyph("/Images/medium-edit-32.png"),
                Hint = Media.Ribbon.RibbonStrings.ModifyMediaHint,
                Name = "ModifyMedia"
            };
            // The Name "DeleteMedia" uses the plural, like the property, while the glyph files are
            // named medium-remove in the singular.
            DeleteMediaCommand = new CommandWrapper(logger)
            {
                Caption = Media.Ribbon.RibbonStrings.DeleteMediaCaption,
                SmallGlyph = GlyphHelper.GetGlyph("/Images/medium-remove-16.png"),
                LargeGlyph = GlyphHelper.GetGlyph("/Images/medium-remove-32.png"),
                Hint = Media.Ribbon.RibbonStrings.DeleteMediaHint,
                Name = "DeleteMedia"
            };
            // The mass edit uses the medium-massedit glyphs. Its electronic-component counterpart,
            // MassModifyElectronicComponentCommand, reads the same Media resource class.
            MassModifyMediaCommand = new CommandWrapper(logger)
            {
                Caption = Media.Ribbon.RibbonStrings.MassModifyMediaCaption,
                SmallGlyph = GlyphHelper.GetGlyph("/Images/medium-massedit-16.png"),
                LargeGlyph = GlyphHelper.GetGlyph("/Images/medium-massedit-32.png"),
                Hint = Media.Ribbon.RibbonStrings.MassModifyMediaHint,
                Name = "MassModifyMedia"
            };
            // The hint is read from a key named DuplicateMediaCaptionHint and the caption from
            // DuplicateMediaCaption. A resource rename has to keep both names as they are spelled
            // here.
            DuplicateMediaCommand = new CommandWrapper(logger)
            {
                Caption = Media.Ribbon.RibbonStrings.DuplicateMediaCaption,
                SmallGlyph = GlyphHelper.GetGlyph("/Images/medium-duplicate-16.png"),
                LargeGlyph = GlyphHelper.GetGlyph("/Images/medium-duplicate-32.png"),
                Hint = Media.Ribbon.RibbonStrings.DuplicateMediaCaptionHint,
                Name = "DuplicateMedia"
            };
            // The management-status assignment for media uses the mediamstatus glyphs. These
            // parallel the componentmstatus glyphs that ComponentsStatusListCommand uses further
            // down.
            AssignMediumToManagementStatusCommand = new CommandWrapper(logger)
            {
                Caption = Media.Ribbon.RibbonStrings.AssignMediumToManagementStatusCaption,
                SmallGlyph = GlyphHelper.GetGlyph("/Images/mediamstatus-16.png"),
                LargeGlyph = GlyphHelper.GetGlyph("/Images/mediamstatus-32.png"),
                Hint = Media.Ribbon.RibbonStrings.AssignMediumToManagementStatusHint,
                Name = "AssignMediumToManagementStatus"
            };

            // The give-out command is the only one that uses the medium-giveout glyphs and the
            // GiveOutMedium keys. Its Name is "GiveOutMedium".
            GiveOutMediumCommand = new CommandWrapper(logger)
            {
                Caption = Media.Ribbon.RibbonStrings.GiveOutMediumCaption,
                SmallGlyph = GlyphHelper.GetGlyph("/Images/medium-giveout-16.png"),
                LargeGlyph = GlyphHelper.GetGlyph("/Images/medium-giveout-32.png"),
                Hint = Media.Ribbon.RibbonStrings.GiveOutMediumHint,
                Name = "GiveOutMedium"
            };
            // The Name is "LostMediumWizard", with medium-lost glyphs and LostMediumWizard keys
            // from the Media resources.
            LostMediumWizardCommand = new CommandWrapper(logger)
            {
                Caption = Media.Ribbon.RibbonStrings.LostMediumWizardCaption,
                SmallGlyph = GlyphHelper.GetGlyph("/Images/medium-lost-16.png"),
                LargeGlyph = GlyphHelper.GetGlyph("/Images/medium-lost-32.png"),
                Hint = Media.Ribbon.RibbonStrings.LostMediumWizardHint,
                Name = "LostMediumWizard"
            };

            // Unlike most commands here, this one also passes a Philosophy value to the wrapper.
            // default(Philosophy.Philosophy) is the enum's zero value. It is passed explicitly, so
            // keep it as it is rather than falling back to the logger-only constructor, which
            // would use whatever that overload applies.
            AssignAccessProfileToMediumCommand = new CommandWrapper(logger, default(Philosophy.Philosophy))
            {
                Caption = Media.Ribbon.RibbonStrings.AssignAccessProfileToMediumCaption,
                SmallGlyph = GlyphHelper.GetGlyph("/Images/medium-assign-ap-16.png"),
                LargeGlyph = GlyphHelper.GetGlyph("/Images/medium-assign-ap-32.png"),
                Hint = Media.Ribbon.RibbonStrings.AssignAccessProfileToMediumHint,
                Name = "AssignAccessProfileToMedium"
            };
            // The live-job and full-job selectors for media mirror the component ones further down
            // and share the device-sync and fullmutation glyphs with them.
            SelectMediumLiveJobsCommand = new CommandWrapper(logger)
            {
                Caption = Media.Ribbon.RibbonStrings.SelectMediumLiveJobsCaption,
                SmallGlyph = GlyphHelper.GetGlyph("/Images/device-sync-16.png"),
                LargeGlyph = GlyphHelper.GetGlyph("/Images/device-sync-32.png"),
                Hint = Media.Ribbon.RibbonStrings.SelectMediumLiveJobsHint,
                Name = "SelectMediumLiveJobs"
            };
            // The full-job selector for media uses the same fullmutation glyph pair as
            // SelectComponentFullJobsCommand. On the ribbon the two can only be told apart by
            // caption and, in code, by Name.
            SelectMediumFullJobsCommand = new CommandWrapper(logger)
            {
                Caption = Media.Ribbon.RibbonStrings.SelectMediumFullJobsCaption,
                SmallGlyph = GlyphHelper.GetGlyph("/Images/fullmutation-16.png"),
                LargeGlyph = GlyphHelper.GetGlyph("/Images/fullmutation-32.png"),
                Hint = Media.Ribbon.RibbonStrings.SelectMediumFullJobsHint,
                Name = "SelectMediumFullJobs"
            };

            // AddMedia is built last in the media block, after the job selectors, and uses the
            // medium-add glyphs. Moving it has no effect on the other commands.
            AddMediaCommand = new CommandWrapper(logger)
            {
                Caption = Media.Ribbon.RibbonStrings.AddMediaCaption,
                SmallGlyph = GlyphHelper.GetGlyph("/Images/medium-add-16.png"),
                LargeGlyph = GlyphHelper.GetGlyph("/Images/medium-add-32.png"),
                Hint = Media.Ribbon.RibbonStrings.AddMediaHint,
                Name = "AddMedia"
            };

            // Medium and component time profiles reuse the same add, edit and remove glyphs and
            // are told apart only by their captions.
            NewMediumTimeProfileCommand = new CommandWrapper(logger)
            {
                Caption = Time.Ribbon.RibbonStrings.MediumTimeProfileCreateCaption,
                SmallGlyph = GlyphHelper.GetGlyph("/Images/timeprofile-add-16.png"),
                LargeGlyph = GlyphHelper.GetGlyph("/Images/timeprofile-add-32.png"),
                Hint = Time.Ribbon.RibbonStrings.MediumTimeProfileCreateHint,
                Name = "NewMediumTimeProfile"
            };
            // The edit command for medium time profiles uses the timeprofile-edit pair, the same
            // files as ModifyComponentTimeProfileCommand. Its keys are MediumTimeProfileModify.
            ModifyMediumTimeProfileCommand = new CommandWrapper(logger)
            {
                Caption = Time.Ribbon.RibbonStrings.MediumTimeProfileModifyCaption,
                SmallGlyph = GlyphHelper.GetGlyph("/Images/timeprofile-edit-16.png"),
                LargeGlyph = GlyphHelper.GetGlyph("/Images/timeprofile-edit-32.png"),
                Hint = Time.Ribbon.RibbonStrings.MediumTimeProfileModifyHint,
                Name = "ModifyMediumTimeProfile"
            };
            // The Name is "DeleteMediumTimeProfile". The timeprofile-remove glyphs are shared with
            // DeleteComponentTimeProfileCommand.
            DeleteMediumTimeProfileCommand = new CommandWrapper(logger)
            {
                Caption = Time.Ribbon.RibbonStrings.MediumTimeProfileDeleteCaption,
                SmallGlyph = GlyphHelper.GetGlyph("/Images/timeprofile-remove-16.png"),
                LargeGlyph = GlyphHelper.GetGlyph("/Images/timeprofile-remove-32.png"),
                Hint = Time.Ribbon.RibbonStrings.MediumTimeProfileDeleteHint,
                Name = "DeleteMediumTimeProfile"
            };
            // Like AssignAccessProfileToMediumCommand, this passes the Philosophy enum's zero
            // value as a second argument. Both commands deal with access profiles, so change them
            // together if the philosophy handling changes.
            MediumTimeProfileAssignAccessProfileCommand = new CommandWrapper(logger, default(Philosophy.Philosophy))
            {
                Caption = Time.Ribbon.RibbonStrings.MediumTimeProfileAssignAccessProfileCaption,
                SmallGlyph = GlyphHelper.GetGlyph("/Images/timeprofile-assign-access-16.png"),
                LargeGlyph = GlyphHelper.GetGlyph("/Images/timeprofile-assign-access-32.png"),
                Hint = Time.Ribbon.RibbonStrings.MediumTimeProfileAssignAccessProfileHint,
                Name = "MediumTimeProfileAssignAccessProfile"
            };
            // This is the only command built with explicit Philosophy values, Standard and Focus,
            // whose medium time profile grid registers it. Adding or removing a value changes what
            // CommandWrapper is given for this command alone.
            MediumTimeProfileAssignMediumCommand = new CommandWrapper(logger, Philosophy.Philosophy.Standard, Philosophy.Philosophy.Focus)
            {
                Caption = Time.Ribbon.RibbonStrings.MediumTimeProfileAssignMediumCaption,
                SmallGlyph = GlyphHelper.GetGlyph("/Images/timeprofile-assign-medium-16.png"),
                LargeGlyph = GlyphHelper.GetGlyph("/Images/timeprofile-assign-medium-32.png"),
                Hint = Time.Ribbon.RibbonStrings.MediumTimeProfileAssignMediumHint,
                Name = "MediumTimeProfileAssignMedium"
            };
            // The component time-profile block starts here with the same timeprofile-add files as
            // NewMediumTimeProfileCommand. The Name "NewComponentTimeProfile" is what separates
            // the two in a lookup.
            NewComponentTimeProfileCommand = new CommandWrapper(logger)
            {
                Caption = Time.Ribbon.RibbonStrings.ComponentTimeProfileCreateCaption,
                SmallGlyph = GlyphHelper.GetGlyph("/Images/timeprofile-add-16.png"),
                LargeGlyph = GlyphHelper.GetGlyph("/Images/timeprofile-add-32.png"),
                Hint = Time.Ribbon.RibbonStrings.ComponentTimeProfileCreateHint,
                Name = "NewComponentTimeProfile"
            };
            // The Name is "ModifyComponentTimeProfile", and the text comes from the
            // ComponentTimeProfileModify keys of the Time resources.
            ModifyComponentTimeProfileCommand = new CommandWrapper(logger)
            {
                Caption = Time.Ribbon.RibbonStrings.ComponentTimeProfileModifyCaption,
                SmallGlyph = GlyphHelper.GetGlyph("/Images/timeprofile-edit-16.png"),
                LargeGlyph = GlyphHelper.GetGlyph("/Images/timeprofile-edit-32.png"),
                Hint = Time.Ribbon.RibbonStrings.ComponentTimeProfileModifyHint,
                Name = "ModifyComponentTimeProfile"
            };
            // The Name is "DeleteComponentTimeProfile". Like every component time-profile command,
            // it is built with the logger-only constructor.
            DeleteComponentTimeProfileCommand = new CommandWrapper(logger)
            {
                Caption = Time.Ribbon.RibbonStrings.ComponentTimeProfileDeleteCaption,
                SmallGlyph = GlyphHelper.GetGlyph("/Images/timeprofile-remove-16.png"),
                LargeGlyph = GlyphHelper.GetGlyph("/Images/timeprofile-remove-32.png"),
                Hint = Time.Ribbon.RibbonStrings.ComponentTimeProfileDeleteHint,
                Name = "DeleteComponentTimeProfile"
            };
            // Unlike the two medium-side assign commands above, this one passes no Philosophy
            // value. It uses the timeprofile-assign-elcomp glyphs.
            ComponentTimeProfileAssignElectronicComponentsCommand = new CommandWrapper(logger)
            {
                Caption = Time.Ribbon.RibbonStrings.ComponentTimeProfileAssignElectronicComponentsCaption,
                SmallGlyph = GlyphHelper.GetGlyph("/Images/timeprofile-assign-elcomp-16.png"),
                LargeGlyph = GlyphHelper.GetGlyph("/Images/timeprofile-assign-elcomp-32.png"),
                Hint = Time.Ribbon.RibbonStrings.ComponentTimeProfileAssignElectronicComponentsHint,
                Name = "ComponentTimeProfileAssignElectronicComponents"
            };
            // Calendar commands take their text from the Time resources, the same as the time
            // profiles.
            NewCalendarCommand = new CommandWrapper(logger)
            {
                Caption = Time.Ribbon.RibbonStrings.CalendarCreateCaption,
                SmallGlyph = GlyphHelper.GetGlyph("/Images/calendar-add-16.png"),
                LargeGlyph = GlyphHelper.GetGlyph("/Images/calendar-add-32.png"),
                Hint = Time.Ribbon.RibbonStrings.CalendarCreateHint,
                Name = "NewCalendar"
            };
            // Calendar edit uses the calendar-edit glyphs and the CalendarModify keys, with the
            // Name "ModifyCalendar".
            ModifyCalendarCommand = new CommandWrapper(logger)
            {
                Caption = Time.Ribbon.RibbonStrings.CalendarModifyCaption,
                SmallGlyph = GlyphHelper.GetGlyph("/Images/calendar-edit-16.png"),
                LargeGlyph = GlyphHelper.GetGlyph("/Images/calendar-edit-32.png"),
                Hint = Time.Ribbon.RibbonStrings.CalendarModifyHint,
                Name = "ModifyCalendar"
            };
            // Calendar delete uses the calendar-remove glyphs and the CalendarDelete keys of the
            // Time resources.
            DeleteCalendarCommand = new CommandWrapper(logger)
            {
                Caption = Time.Ribbon.RibbonStrings.CalendarDeleteCaption,
                SmallGlyph = GlyphHelper.GetGlyph("/Images/calendar-remove-16.png"),
                LargeGlyph = GlyphHelper.GetGlyph("/Images/calendar-remove-32.png"),
                Hint = Time.Ribbon.RibbonStrings.CalendarDeleteHint,
                Name = "DeleteCalendar"
            };
            // The Name "AssignElectronicComponentToCalendar" puts the component before the
            // calendar, as the property and the resource keys do. The glyph pair is
            // calendar-assign.
            AssignElectronicComponentToCalendarCommand = new CommandWrapper(logger)
            {
                Caption = Time.Ribbon.RibbonStrings.AssignElectronicComponentToCalendarCaption,
                SmallGlyph = GlyphHelper.GetGlyph("/Images/calendar-assign-16.png"),
                LargeGlyph = GlyphHelper.GetGlyph("/Images/calendar-assign-32.png"),
                Hint = Time.Ribbon.RibbonStrings.AssignElectronicComponentToCalendarHint,
                Name = "AssignElectronicComponentToCalendar"
            };

            // Access-profile commands are built with the logger only. The philosophy-specific
            // assignments are the ones near the top of the time-profile block and in the media
            // block.
            NewAccessProfileCommand = new CommandWrapper(logger)
            {
                Caption = Access.Ribbon.RibbonStrings.AccessProfileCreateCaption,
                SmallGlyph = GlyphHelper.GetGlyph("/Images/accessprofile-add-16.png"),
                LargeGlyph = GlyphHelper.GetGlyph("/Images/accessprofile-add-32.png"),
                Hint = Access.Ribbon.RibbonStrings.AccessProfileCreateHint,
                Name = "NewAccessProfile"
            };
            // The caption and hint keys say Edit (AccessProfileEdit), while the Name and property
            // say Modify.
            ModifyAccessProfileCommand = new CommandWrapper(logger)
            {
                Caption = Access.Ribbon.RibbonStrings.AccessProfileEditCaption,
                SmallGlyph = GlyphHelper.GetGlyph("/Images/accessprofile-edit-16.png"),
                LargeGlyph = GlyphHelper.GetGlyph("/Images/accessprofile-edit-32.png"),
                Hint = Access.Ribbon.RibbonStrings.AccessProfileEditHint,
                Name = "ModifyAccessProfile"
            };
            // The Name is "DeleteAccessProfile", with accessprofile-remove glyphs and
            // AccessProfileDelete keys.
            DeleteAccessProfileCommand = new CommandWrapper(logger)
            {
                Caption = Access.Ribbon.RibbonStrings.AccessProfileDeleteCaption,
                SmallGlyph = GlyphHelper.GetGlyph("/Images/accessprofile-remove-16.png"),
                LargeGlyph = GlyphHelper.GetGlyph("/Images/accessprofile-remove-32.png"),
                Hint = Access.Ribbon.RibbonStrings.AccessProfileDeleteHint,
                Name = "DeleteAccessProfile"
            };
            // The property and Name say AssignMediumToAccessProfile, and the keys say
            // AccessProfileAssignMedium. This is a different command from
            // AssignAccessProfileToMediumCommand, which has the reversed name and is built with a
            // Philosophy argument.
            AssignMediumToAccessProfileCommand = new CommandWrapper(logger)
            {
                Caption = Access.Ribbon.RibbonStrings.AccessProfileAssignMediumCaption,
                SmallGlyph = GlyphHelper.GetGlyph("/Images/accessprofile-assign-16.png"),
                LargeGlyph = GlyphHelper.GetGlyph("/Images/accessprofile-assign-32.png"),
                Hint = Access.Ribbon.RibbonStrings.AccessProfileAssignMediumHint,
                Name = "AssignMediumToAccessProfile"
            };

            // Reordering components reuses the reorder glyph that is shared with designations and
            // entry points.
            ComponentReorderCommand = new CommandWrapper(logger)
            {
                Caption = Components.Ribbon.RibbonStrings.ComponentsReorderListCaption,
                SmallGlyph = GlyphHelper.GetGlyph("/Images/reorder-16.png"),
                LargeGlyph = GlyphHelper.GetGlyph("/Images/reorder-32.png"),
                Hint = Components.Ribbon.RibbonStrings.ComponentsStatusListHint,
                Name = "ComponentReorder"
            };

            // The status list uses the componentmstatus glyphs and the ComponentsStatusList
            // caption and hint keys from the Components resources.
            ComponentsStatusListCommand = new CommandWrapper(logger)
            {
                Caption = Components.Ribbon.RibbonStrings.ComponentsStatusListCaption,
                SmallGlyph = GlyphHelper.GetGlyph("/Images/componentmstatus-16.png"),
                LargeGlyph = GlyphHelper.GetGlyph("/Images/componentmstatus-32.png"),
                Hint = Components.Ribbon.RibbonStrings.ComponentsStatusListHint,
                Name = "ComponentsStatusList"
            };

            // The caption key ComponentsLiveJobCaption is singular, while the Name
            // "SelectComponentLiveJobs" is plural. The device-sync glyphs are the same files as
            // the media live-job selector's.
            SelectComponentLiveJobsCommand = new CommandWrapper(logger)
            {
                Caption = Components.Ribbon.RibbonStrings.ComponentsLiveJobCaption,
                SmallGlyph = GlyphHelper.GetGlyph("/Images/device-sync-16.png"),
                LargeGlyph = GlyphHelper.GetGlyph("/Images/device-sync-32.png"),
                Hint = Components.Ribbon.RibbonStrings.ComponentsLiveJobHint,
                Name = "SelectComponentLiveJobs"
            };
            // The Name is "SelectComponentFullJobs", with fullmutation glyphs and the singular
            // ComponentsFullJob keys.
            SelectComponentFullJobsCommand = new CommandWrapper(logger)
            {
                Caption = Components.Ribbon.RibbonStrings.ComponentsFullJobCaption,
                SmallGlyph = GlyphHelper.GetGlyph("/Images/fullmutation-16.png"),
                LargeGlyph = GlyphHelper.GetGlyph("/Images/fullmutation-32.png"),
                Hint = Components.Ribbon.RibbonStrings.ComponentsFullJobHint,
                Name = "SelectComponentFullJobs"
            };
            // Door groups use the doorgroup-* glyphs and the Components resources. This one has
            // the DoorGroupCreate keys and the Name "NewDoorGroup".
            NewDoorGroupCommand = new CommandWrapper(logger)
            {
                Caption = Components.Ribbon.RibbonStrings.DoorGroupCreateCaption,
                SmallGlyph = GlyphHelper.GetGlyph("/Images/doorgroup-add-16.png"),
                LargeGlyph = GlyphHelper.GetGlyph("/Images/doorgroup-add-32.png"),
                Hint = Components.Ribbon.RibbonStrings.DoorGroupCreateHint,
                Name = "NewDoorGroup"
            };
            // The Name is "ModifyDoorGroup", with the DoorGroupModify keys and doorgroup-edit
            // glyphs.
            ModifyDoorGroupCommand = new CommandWrapper(logger)
            {
                Caption = Components.Ribbon.RibbonStrings.DoorGroupModifyCaption,
                SmallGlyph = GlyphHelper.GetGlyph("/Images/doorgroup-edit-16.png"),
                LargeGlyph = GlyphHelper.GetGlyph("/Images/doorgroup-edit-32.png"),
                Hint = Components.Ribbon.RibbonStrings.DoorGroupModifyHint,
                Name = "ModifyDoorGroup"
            };
            // These keys put the verb first (DeleteDoorGroupCaption, DeleteDoorGroupHint), unlike
            // DoorGroupCreate and DoorGroupModify above. Any rename has to follow each key as it
            // is written.
            DeleteDoorGroupCommand = new CommandWrapper(logger)
            {
                Caption = Components.Ribbon.RibbonStrings.DeleteDoorGroupCaption,
                SmallGlyph = GlyphHelper.GetGlyph("/Images/doorgroup-remove-16.png"),
                LargeGlyph = GlyphHelper.GetGlyph("/Images/doorgroup-remove-32.png"),
                Hint = Components.Ribbon.RibbonStrings.DeleteDoorGroupHint,
                Name = "DeleteDoorGroup"
            };
            // The electronic-component edit uses the elecomp-edit glyphs and the
            // ElectronicComponentModify keys. Its mass-edit partner below reads the Media
            // resources instead.
            ModifyElectronicComponentCommand = new CommandWrapper(logger)
            {
                Caption = Components.Ribbon.RibbonStrings.ElectronicComponentModifyCaption,
                SmallGlyph = GlyphHelper.GetGlyph("/Images/elecomp-edit-16.png"),
                LargeGlyph = GlyphHelper.GetGlyph("/Images/elecomp-edit-32.png"),
                Hint = Components.Ribbon.RibbonStrings.ElectronicComponentModifyHint,
                Name = "ModifyElectronicComponent"
            };
            // This command reads its text from the Media resources, not the Components resources.
            MassModifyElectronicComponentCommand = new CommandWrapper(logger)
            {
                Caption = Media.Ribbon.RibbonStrings.MassModifyElectronicComponentCaption,
                SmallGlyph = GlyphHelper.GetGlyph("/Images/elecomp-massedit-16.png"),
                LargeGlyph = GlyphHelper.GetGlyph("/Images/elecomp-massedit-32.png"),
                Hint = Media.Ribbon.RibbonStrings.MassModifyElectronicComponentHint,
                Name = "MassModifyElectronicComponent"
            };
            // The Name is "DuplicateComponent", not "DuplicateElectronicComponent", so a lookup by
            // Name must use the shorter form. The glyph pair is component-duplicate.
            DuplicateElectronicComponentCommand = new CommandWrapper(logger)
            {
                Caption = Components.Ribbon.RibbonStrings.DuplicateComponentCaption,
                SmallGlyph = GlyphHelper.GetGlyph("/Images/component-duplicate-16.png"),
                LargeGlyph = GlyphHelper.GetGlyph("/Images/component-duplicate-32.png"),
                Hint = Components.Ribbon.RibbonStrings.DuplicateComponentCaption,
                Name = "DuplicateComponent"
            };
            // The mechanical component commands use mechcomp-* glyphs. Their keys,
            // AddMechanicalComponent, MechanicalComponentModify and DeleteMechanicalComponent,
            // each use a different word order.
            AddMechanicalComponentCommand = new CommandWrapper(logger)
            {
                Caption = Components.Ribbon.RibbonStrings.AddMechanicalComponentCaption,
                SmallGlyph = GlyphHelper.GetGlyph("/Images/mechcomp-add-16.png"),
                LargeGlyph = GlyphHelper.GetGlyph("/Images/mechcomp-add-32.png"),
                Hint = Components.Ribbon.RibbonStrings.AddMechanicalComponentHint,
                Name = "AddMechanicalComponent"
            };
            // The Name is "ModifyMechanicalComponent", with mechcomp-edit glyphs and
            // MechanicalComponentModify keys.
            ModifyMechanicalComponentCommand = new CommandWrapper(logger)
            {
                Caption = Components.Ribbon.RibbonStrings.MechanicalComponentModifyCaption,
                SmallGlyph = GlyphHelper.GetGlyph("/Images/mechcomp-edit-16.png"),
                LargeGlyph = GlyphHelper.GetGlyph("/Images/mechcomp-edit-32.png"),
                Hint = Components.Ribbon.RibbonStrings.MechanicalComponentModifyHint,
                Name = "ModifyMechanicalComponent"
            };
            // The Name is "DeleteMechanicalComponent", with mechcomp-remove glyphs and
            // DeleteMechanicalComponent keys.
            DeleteMechanicalComponentCommand = new CommandWrapper(logger)
            {
                Caption = Components.Ribbon.RibbonStrings.DeleteMechanicalComponentCaption,
                SmallGlyph = GlyphHelper.GetGlyph("/Images/mechcomp-remove-16.png"),
                LargeGlyph = GlyphHelper.GetGlyph("/Images/mechcomp-remove-32.png"),
                Hint = Components.Ribbon.RibbonStrings.DeleteMechanicalComponentHint,
                Name = "DeleteMechanicalComponent"
            };

            // Entry-point commands use the Components resources.
            AddEntryPointCommand = new CommandWrapper(logger)
            {
                Caption = Components.Ribbon.RibbonStrings.AddEntryPointCaption,
                SmallGlyph = GlyphHelper.GetGlyph("/Images/entrypoint-add-16.png"),
                LargeGlyph = GlyphHelper.GetGlyph("/Images/entrypoint-add-32.png"),
                Hint = Components.Ribbon.RibbonStrings.AddEntryPointHint,
                Name = "AddEntryPoint"
            };
            // Entry-point delete uses the entrypoint-remove glyphs and the DeleteEntryPoint keys.
            DeleteEntryPointCommand = new CommandWrapper(logger)
            {
                Caption = Components.Ribbon.RibbonStrings.DeleteEntryPointCaption,
                SmallGlyph = GlyphHelper.GetGlyph("/Images/entrypoint-remove-16.png"),
                LargeGlyph = GlyphHelper.GetGlyph("/Images/entrypoint-remove-32.png"),
                Hint = Components.Ribbon.RibbonStrings.DeleteEntryPointHint,
                Name = "DeleteEntryPoint"
            };
            // The property and Name say Edit here, while most commands in this class say Modify,
            // so the lookup text is "EditEntryPoint".
            EditEntryPointCommand = new CommandWrapper(logger)
            {
                Caption = Components.Ribbon.RibbonStrings.EditEntryPointCaption,
                SmallGlyph = GlyphHelper.GetGlyph("/Images/entrypoint-edit-16.png"),
                LargeGlyph = GlyphHelper.GetGlyph("/Images/entrypoint-edit-32.png"),
                Hint = Components.Ribbon.RibbonStrings.EditEntryPointHint,
                Name = "EditEntryPoint"
            };
            // This is the third reorder command, on the same reorder glyph pair as designations
            // and components. Its keys are EntryPointReorder.
            EntryPointReorderCommand = new CommandWrapper(logger)
            {
                Caption = Components.Ribbon.RibbonStrings.EntryPointReorderCaption,
                SmallGlyph = GlyphHelper.GetGlyph("/Images/reorder-16.png"),
                LargeGlyph = GlyphHelper.GetGlyph("/Images/reorder-32.png"),
                Hint = Components.Ribbon.RibbonStrings.EntryPointReorderHint,
                Name = "EntryPointReorder"
            };

            // The hierarchy edit lives in the Components resources under the HierarchyModify keys,
            // while its Name is "EditHierarchy".
            EditHierarchyCommand = new CommandWrapper(logger)
            {
                Caption = Components.Ribbon.RibbonStrings.HierarchyModifyCaption,
                SmallGlyph = GlyphHelper.GetGlyph("/Images/hierarchy-edit-16.png"),
                LargeGlyph = GlyphHelper.GetGlyph("/Images/hierarchy-edit-32.png"),
                Hint = Components.Ribbon.RibbonStrings.HierarchyModifyHint,
                Name = "EditHierarchy"
            };

            // The Name is "EditDevice" and the glyphs are device-edit. It comes before the switch
            // to the Devices resources, so its caption and hint are read from the Components
            // resources.
            EditDeviceCommand = new CommandWrapper(logger)
            {
                Caption = Components.Ribbon.RibbonStrings.EditEntryPointCaption,
                SmallGlyph = GlyphHelper.GetGlyph("/Images/device-edit-16.png"),
                LargeGlyph = GlyphHelper.GetGlyph("/Images/device-edit-32.png"),
                Hint = Components.Ribbon.RibbonStrings.EditEntryPointHint,
                Name = "EditDevice"
            };
            // Device commands from here on take their text from the Devices resources.
            DeleteDeviceCommand = new CommandWrapper(logger)
            {
                Caption = Devices.Ribbon.RibbonStrings.DeleteDeviceCaption,
                SmallGlyph = GlyphHelper.GetGlyph("/Images/device-remove-16.png"),
                LargeGlyph = GlyphHelper.GetGlyph("/Images/device-remove-32.png"),
                Hint = Devices.Ribbon.RibbonStrings.DeleteDeviceHint,
                Name = "DeleteDevice"
            };

            // Device transfer, UIU and VNT synchronization, and the live-job selectors all share
            // the device-sync glyph.
            DeviceTransferCommand = new CommandWrapper(logger)
            {
                Caption = Devices.Ribbon.RibbonStrings.TransferJobsCaption,
                SmallGlyph = GlyphHelper.GetGlyph("/Images/device-sync-16.png"),
                LargeGlyph = GlyphHelper.GetGlyph("/Images/device-sync-32.png"),
                Hint = Devices.Ribbon.RibbonStrings.TransferJobsHint,
                Name = "DeviceTransfer"
            };
            // Medium transfer uses the medium-sync glyphs rather than device-sync. Its caption
            // key, TransferJobsMutationMedium, has no Caption suffix, and its hint key is
            // TransferJobsMutationMediumHint.
            MediumTransferCommand = new CommandWrapper(logger)
            {
                Caption = Devices.Ribbon.RibbonStrings.TransferJobsMutationMedium,
                SmallGlyph = GlyphHelper.GetGlyph("/Images/medium-sync-16.png"),
                LargeGlyph = GlyphHelper.GetGlyph("/Images/medium-sync-32.png"),
                Hint = Devices.Ribbon.RibbonStrings.TransferJobsMutationMediumHint,
                Name = "MediumTransfer"
            };
            // The Name is "ShowAllTransactions", with transaction-showall glyphs and Devices keys.
            ShowAllTransactionsCommand = new CommandWrapper(logger)
            {
                Caption = Devices.Ribbon.RibbonStrings.ShowAllTransactionsCaption,
                SmallGlyph = GlyphHelper.GetGlyph("/Images/transaction-showall-16.png"),
                LargeGlyph = GlyphHelper.GetGlyph("/Images/transaction-showall-32.png"),
                Hint = Devices.Ribbon.RibbonStrings.ShowAllTransactionsHint,
                Name = "ShowAllTransactions"
            };

            // Elm commands use the Devices resources and their own elm-* glyphs.
            AddElmCommand = new CommandWrapper(logger)
            {
                Caption = Devices.Ribbon.RibbonStrings.AddElmCaption,
                SmallGlyph = GlyphHelper.GetGlyph("/Images/elm-add-16.png"),
                LargeGlyph = GlyphHelper.GetGlyph("/Images/elm-add-32.png"),
                Hint = Devices.Ribbon.RibbonStrings.AddElmHint,
                Name = "AddElm"
            };
            // The Name is "DeleteElm", with elm-remove glyphs and DeleteElm keys.
            DeleteElmCommand = new CommandWrapper(logger)
            {
                Caption = Devices.Ribbon.RibbonStrings.DeleteElmCaption,
                SmallGlyph = GlyphHelper.GetGlyph("/Images/elm-remove-16.png"),
                LargeGlyph = GlyphHelper.GetGlyph("/Images/elm-remove-32.png"),
                Hint = Devices.Ribbon.RibbonStrings.DeleteElmHint,
                Name = "DeleteElm"
            };
            // The Name is "EditElm", with elm-edit glyphs. The three Elm commands follow the
            // verb-first key pattern AddElm, DeleteElm, EditElm.
            EditElmCommand = new CommandWrapper(logger)
            {
                Caption = Devices.Ribbon.RibbonStrings.EditElmCaption,
                SmallGlyph = GlyphHelper.GetGlyph("/Images/elm-edit-16.png"),
                LargeGlyph = GlyphHelper.GetGlyph("/Images/elm-edit-32.png"),
                Hint = Devices.Ribbon.RibbonStrings.EditElmHint,
                Name = "EditElm"
            };
            // The kill-media list edit uses the Devices resources and the kill-media-edit glyphs.
            // Its Name is "EditKillMediaList".
            EditKillMediaListCommand = new CommandWrapper(logger)
            {
                Caption = Devices.Ribbon.RibbonStrings.EditKillMediaListCaption,
                SmallGlyph = GlyphHelper.GetGlyph("/Images/kill-media-edit-16.png"),
                LargeGlyph = GlyphHelper.GetGlyph("/Images/kill-media-edit-32.png"),
                Hint = Devices.Ribbon.RibbonStrings.EditKillMediaListHint,
                Name = "EditKillMediaList"
            };

            // User commands use the Users resources.
            NewUserCommand = new CommandWrapper(logger)
            {
                Caption = Users.Ribbon.RibbonStrings.UserCreateCaption,
                SmallGlyph = GlyphHelper.GetGlyph("/Images/user-add-16.png"),
                LargeGlyph = GlyphHelper.GetGlyph("/Images/user-add-32.png"),
                Hint = Users.Ribbon.RibbonStrings.UserCreateHint,
                Name = "NewUser"
            };
            // User edit uses the user-edit glyphs and the UserModify keys, with the Name
            // "ModifyUser".
            ModifyUserCommand = new CommandWrapper(logger)
            {
                Caption = Users.Ribbon.RibbonStrings.UserModifyCaption,
                SmallGlyph = GlyphHelper.GetGlyph("/Images/user-edit-16.png"),
                LargeGlyph = GlyphHelper.GetGlyph("/Images/user-edit-32.png"),
                Hint = Users.Ribbon.RibbonStrings.UserModifyHint,
                Name = "ModifyUser"
            };
            // User delete uses the user-remove glyphs and the UserDelete keys, with the Name
            // "DeleteUser".
            DeleteUserCommand = new CommandWrapper(logger)
            {
                Caption = Users.Ribbon.RibbonStrings.UserDeleteCaption,
                SmallGlyph = GlyphHelper.GetGlyph("/Images/user-remove-16.png"),
                LargeGlyph = GlyphHelper.GetGlyph("/Images/user-remove-32.png"),
                Hint = Users.Ribbon.RibbonStrings.UserDeleteHint,
                Name = "DeleteUser"
            };

            // The keys are UserAssignLockingPlan, while the Name and property are
            // AssignLockingPlanToUser. The glyph pair is user-assign-plan.
            AssignLockingPlanToUserCommand = new CommandWrapper(logger)
            {
                Caption = Users.Ribbon.RibbonStrings.UserAssignLockingPlanCaption,
                SmallGlyph = GlyphHelper.GetGlyph("/Images/user-assign-plan-16.png"),
                LargeGlyph = GlyphHelper.GetGlyph("/Images/user-assign-plan-32.png"),
                Hint = Users.Ribbon.RibbonStrings.UserAssignLockingPlanHint,
                Name = "AssignLockingPlanToUser"
            };

            // The UIU and VNT commands take their text from the GarbeRia resources.
            EditUiuCommand = new CommandWrapper(logger)
            {
                Caption = GarbeRia.Ribbon.RibbonStrings.EditUiuCaption,
                SmallGlyph = GlyphHelper.GetGlyph("/Images/uiu-edit-16.png"),
                LargeGlyph = GlyphHelper.GetGlyph("/Images/uiu-edit-32.png"),
                Hint = GarbeRia.Ribbon.RibbonStrings.EditUiuHint,
                Name = "EditUiu"
            };

            // The property is named MutateUiuCommand, but its Name is "SynchronizeUiu" and its
            // text comes from the synchronize strings. Look it up by "SynchronizeUiu".
            MutateUiuCommand = new CommandWrapper(logger)
            {
                Caption = GarbeRia.Ribbon.RibbonStrings.SynchronizeUiuCaption,
                SmallGlyph = GlyphHelper.GetGlyph("/Images/device-sync-16.png"),
                LargeGlyph = GlyphHelper.GetGlyph("/Images/device-sync-32.png"),
                Hint = GarbeRia.Ribbon.RibbonStrings.SynchronizeUiuHint,
                Name = "SynchronizeUiu"
            };

            // VNT edit uses the vnt-edit glyphs and the EditVnt keys from the GarbeRia resources.
            EditVntCommand = new CommandWrapper(logger)
            {
                Caption = GarbeRia.Ribbon.RibbonStrings.EditVntCaption,
                SmallGlyph = GlyphHelper.GetGlyph("/Images/vnt-edit-16.png"),
                LargeGlyph = GlyphHelper.GetGlyph("/Images/vnt-edit-32.png"),
                Hint = GarbeRia.Ribbon.RibbonStrings.EditVntHint,
                Name = "EditVnt"
            };

            // The Name is spelled "SynchroniseVnt", while the property is SynchronizeVntsCommand.
            // Match this exact spelling in any lookup by Name.
            SynchronizeVntsCommand = new CommandWrapper(logger)
            {
                Caption = GarbeRia.Ribbon.RibbonStrings.SynchronizeVntCaption,
                SmallGlyph = GlyphHelper.GetGlyph("/Images/device-sync-16.png"),
                LargeGlyph = GlyphHelper.GetGlyph("/Images/device-sync-32.png"),
                Hint = GarbeRia.Ribbon.RibbonStrings.SynchronizeVntHint,
                Name = "SynchroniseVnt"
            };

            // The feedback commands use the Feedback resources. They only carry a caption and
            // glyphs, and what they do is wired up elsewhere.
            FeedbackEmailCommand = new CommandWrapper(logger)
            {
                Caption = Feedback.Ribbon.RibbonStrings.FeedbackEmailCaption,
                SmallGlyph = GlyphHelper.GetGlyph("/Images/email-16.png"),
                LargeGlyph = GlyphHelper.GetGlyph("/Images/email-32.png"),
                Hint = Feedback.Ribbon.RibbonStrings.FeedbackEmailHint,
                Name = "FeedbackEmail"
            };

            // Phone feedback uses the phone-* glyphs and the FeedbackPhone keys, paired with the
            // email command above.
            FeedbackPhoneCommand = new CommandWrapper(logger)
            {
                Caption = Feedback.Ribbon.RibbonStrings.FeedbackPhoneCaption,
                SmallGlyph = GlyphHelper.GetGlyph("/Images/phone-16.png"),
                LargeGlyph = GlyphHelper.GetGlyph("/Images/phone-32.png"),
                Hint = Feedback.Ribbon.RibbonStrings.FeedbackPhoneHint,
                Name = "FeedbackPhone"
            };

            // The revert command reads the Devices resources and the generic glyph file. It is
            // built after the feedback commands, although its text lives with the device strings.
            RevertJobCommand = new CommandWrapper(logger)
            {
                Caption = Devices.Ribbon.RibbonStrings.RevertJobCaption,
                SmallGlyph = GlyphHelper.GetGlyph("/Images/generic-16.png"),
                LargeGlyph = GlyphHelper.GetGlyph("/Images/generic-16.png"),
                Hint = Devices.Ribbon.RibbonStrings.RevertJobHint,
                Name = "RevertJob"
            };

            // Refreshing the view uses the Common resources, so the same command can serve any
            // tab.
            RefreshViewCommand = new CommandWrapper(logger)
            {
                Caption = Common.Ribbon.RibbonStrings.RefreshViewCaption,
                SmallGlyph = GlyphHelper.GetGlyph("/Images/refresh-16.png"),
                LargeGlyph = GlyphHelper.GetGlyph("/Images/refresh-32.png"),
                Hint = Common.Ribbon.RibbonStrings.RefreshViewHint,
                Name = "RefreshView"
            };
        }
        #endregion

        protected readonly ILogger Logger;

        #region Properties

        public ICommandWrapper QuickSearchCommand { get; private set; }
        /// <summary>
        /// Each property below is assigned once in the constructor and never replaced, so bindings
        /// can hold on to the instance.
        /// </summary>
        public ICommandWrapper NewPersonCommand { get; }
        /// <summary> Command zum löschen von Personen  </summary>
        public ICommandWrapper DeletePersonCommand { get; }
        /// <summary>
        /// The Name is "ModifyPerson", and the text comes from the PersonEdit keys of the People
        /// resources.
        /// </summary>
        public ICommandWrapper ModifyPersonCommand { get; }
        /// <summary>
        /// The Name is "AssignMediumToPerson". The text comes from the People resources and the
        /// glyph is media-assign.
        /// </summary>
        public ICommandWrapper AssignMediumToPersonCommand { get; }
        /// <summary>
        /// The Name is "PersonStatusList", with person-statuses glyphs.
        /// </summary>
        public ICommandWrapper PersonStatusListCommand { get; }
        /// <summary>
        /// This is declared among the person properties but built with the shared Common text and
        /// the generic glyphs. Its Name is "ShowReport".
        /// </summary>
        public ICommandWrapper ShowReportCommand { get; }
        /// <summary> Command zum neuen person group  </summary>
        public ICommandWrapper NewPersonGroupCommand { get; }
        /// <summary>
        /// The Name is "ModifyPersonGroup". The resource keys say PeopleGroupEdit.
        /// </summary>
        public ICommandWrapper ModifyPersonGroupCommand { get; }
        /// <summary>
        /// The Name is "DeletePersonGroup". The resource keys say PeopleGroupDelete.
        /// </summary>
        public ICommandWrapper DeletePersonGroupCommand { get; }
        /// <summary>
        /// The Name is "AssignPersonToPersonGroup".
        /// </summary>
        public ICommandWrapper AssignPersonToPersonGroupCommand { get; }
        /// <summary>
        /// The Name is "ImportFromCsv", with text from the shared Common resources.
        /// </summary>
        public ICommandWrapper ImportFromCsvCommand { get; }
        /// <summary>
        /// The Name is "ExportGridToXls", with text from the shared Common resources.
        /// </summary>
        public ICommandWrapper ExportGridToXlsCommand { get; }
        /// <summary>
        /// The Name is "GridPrintPreview", on the generic glyph pair.
        /// </summary>
        public ICommandWrapper GridPrintPreviewCommand { get; }
        /// <summary>
        /// The Name is "PrintLockingplanMatrix", with the lowercase "plan".
        /// </summary>
        public ICommandWrapper PrintLockingplanMatrixCommand { get; }
        /// <summary>
        /// The Name is "MediaDepotList", with mediadepot glyphs.
        /// </summary>
        public ICommandWrapper MediaDepotListCommand { get; }
        /// <summary>
        /// The Name is "DesignationReorder", on the shared reorder glyphs.
        /// </summary>
        public ICommandWrapper DesignationReorderCommand { get; }
        /// <summary>
        /// The Name is "ModifyMedia", with medium-edit glyphs.
        /// </summary>
        public ICommandWrapper ModifyMediaCommand { get; }
        /// <summary>
        /// The Name is "DeleteMedia", with medium-remove glyphs.
        /// </summary>
        public ICommandWrapper DeleteMediaCommand { get; }
        /// <summary>
        /// The Name is "SelectMediumLiveJobs", on the shared device-sync glyphs.
        /// </summary>
        public ICommandWrapper SelectMediumLiveJobsCommand { get; }
        /// <summary>
        /// The Name is "SelectMediumFullJobs", on the shared fullmutation glyphs.
        /// </summary>
        public ICommandWrapper SelectMediumFullJobsCommand { get; }
        /// <summary>
        /// The Name is "MassModifyMedia".
        /// </summary>
        public ICommandWrapper MassModifyMediaCommand { get; }
        /// <summary>
        /// The Name is "DuplicateMedia", with medium-duplicate glyphs.
        /// </summary>
        public ICommandWrapper DuplicateMediaCommand { get; }
        /// <summary>
        /// This is one of the commands built with a Philosophy argument. See the constructor.
        /// </summary>
        public ICommandWrapper AssignAccessProfileToMediumCommand { get; }
        /// <summary>
        /// The Name is "NewMediumTimeProfile", with text from the Time resources.
        /// </summary>
        public ICommandWrapper NewMediumTimeProfileCommand { get; }
        /// <summary>
        /// The Name is "ModifyMediumTimeProfile".
        /// </summary>
        public ICommandWrapper ModifyMediumTimeProfileCommand { get; }
        /// <summary>
        /// The Name is "DeleteMediumTimeProfile".
        /// </summary>
        public ICommandWrapper DeleteMediumTimeProfileCommand { get; }
        /// <summary>
        /// The Name is "MediumTimeProfileAssignAccessProfile". It is built with the Philosophy
        /// enum's zero value as its second argument.
        /// </summary>
        public ICommandWrapper MediumTimeProfileAssignAccessProfileCommand { get; }
        /// <summary>
        /// This command is built with Philosophy values Standard and Focus.
        /// </summary>
        public ICommandWrapper MediumTimeProfileAssignMediumCommand { get; }
        /// <summary>
        /// The Name is "NewComponentTimeProfile". It shares its glyphs with the medium variant.
        /// </summary>
        public ICommandWrapper NewComponentTimeProfileCommand { get; }
        /// <summary>
        /// The Name is "ModifyComponentTimeProfile".
        /// </summary>
        public ICommandWrapper ModifyComponentTimeProfileCommand { get; }
        /// <summary>
        /// The Name is "ComponentTimeProfileAssignElectronicComponents", and it is built with the
        /// logger only.
        /// </summary>
        public ICommandWrapper ComponentTimeProfileAssignElectronicComponentsCommand { get; }
        /// <summary>
        /// The Name is "DeleteComponentTimeProfile".
        /// </summary>
        public ICommandWrapper DeleteComponentTimeProfileCommand { get; }
        /// <summary>
        /// The Name is "AssignMediumToManagementStatus", with text from the Media resources.
        /// </summary>
        public ICommandWrapper AssignMediumToManagementStatusCommand { get; }
        /// <summary>
        /// The Name is "LostMediumWizard".
        /// </summary>
        public ICommandWrapper LostMediumWizardCommand { get; }
        /// <summary>
        /// The Name is "NewAccessProfile", with text from the Access resources.
        /// </summary>
        public ICommandWrapper NewAccessProfileCommand { get; }
        /// <summary>
        /// The Name is "ModifyAccessProfile". The keys say AccessProfileEdit.
        /// </summary>
        public ICommandWrapper ModifyAccessProfileCommand { get; }
        /// <summary>
        /// The Name is "DeleteAccessProfile".
        /// </summary>
        public ICommandWrapper DeleteAccessProfileCommand { get; }
        /// <summary>
        /// The Name is "AssignMediumToAccessProfile", built with the logger only.
        /// </summary>
        public ICommandWrapper AssignMediumToAccessProfileCommand { get; }
        /// <summary>
        /// The Name is "ComponentsStatusList", with the plural Components.
        /// </summary>
        public ICommandWrapper ComponentsStatusListCommand { get; }
        /// <summary>
        /// The Name is "ComponentReorder", with the singular Component, unlike
        /// ComponentsStatusList.
        /// </summary>
        public ICommandWrapper ComponentReorderCommand { get; }
        /// <summary>
        /// The Name is "AddMechanicalComponent".
        /// </summary>
        public ICommandWrapper AddMechanicalComponentCommand { get; }
        /// <summary>
        /// The Name is "ModifyMechanicalComponent".
        /// </summary>
        public ICommandWrapper ModifyMechanicalComponentCommand { get; }
        /// <summary>
        /// The Name is "DeleteMechanicalComponent".
        /// </summary>
        public ICommandWrapper DeleteMechanicalComponentCommand { get; }
        /// <summary>
        /// The Name is "NewCalendar", with text from the Time resources.
        /// </summary>
        public ICommandWrapper NewCalendarCommand { get; }
        /// <summary>
        /// The Name is "DeleteCalendar".
        /// </summary>
        public ICommandWrapper DeleteCalendarCommand { get; }
        /// <summary>
        /// The Name is "ModifyCalendar".
        /// </summary>
        public ICommandWrapper ModifyCalendarCommand { get; }
        /// <summary>
        /// The Name is "AssignElectronicComponentToCalendar".
        /// </summary>
        public ICommandWrapper AssignElectronicComponentToCalendarCommand { get; }
        /// <summary>
        /// The Name is "NewDoorGroup".
        /// </summary>
        public ICommandWrapper NewDoorGroupCommand { get; }
        /// <summary>
        /// The Name is "ModifyDoorGroup".
        /// </summary>
        public ICommandWrapper ModifyDoorGroupCommand { get; }
        /// <summary>
        /// The Name is "DeleteDoorGroup".
        /// </summary>
        public ICommandWrapper DeleteDoorGroupCommand { get; }
        /// <summary>
        /// The Name is "ModifyElectronicComponent".
        /// </summary>
        public ICommandWrapper ModifyElectronicComponentCommand { get; }
        /// <summary>
        /// The Name is "MassModifyElectronicComponent", with text from the Media resources.
        /// </summary>
        public ICommandWrapper MassModifyElectronicComponentCommand { get; }
        /// <summary>
        /// The Name is "DuplicateComponent", which is shorter than the property name.
        /// </summary>
        public ICommandWrapper DuplicateElectronicComponentCommand { get; }
        /// <summary>
        /// The Name is "SelectComponentFullJobs".
        /// </summary>
        public ICommandWrapper SelectComponentFullJobsCommand { get; }
        /// <summary>
        /// The Name is "DeleteEntryPoint".
        /// </summary>
        public ICommandWrapper DeleteEntryPointCommand { get; }
        /// <summary>
        /// The Name is "EditEntryPoint".
        /// </summary>
        public ICommandWrapper EditEntryPointCommand { get; }
        /// <summary>
        /// The Name is "EntryPointReorder", on the shared reorder glyphs.
        /// </summary>
        public ICommandWrapper EntryPointReorderCommand { get; }
        /// <summary>
        /// The Name is "EditHierarchy".
        /// </summary>
        public ICommandWrapper EditHierarchyCommand { get; }
        /// <summary>
        /// The Name is "EditDevice", with device-edit glyphs and text from the Components
        /// resources.
        /// </summary>
        public ICommandWrapper EditDeviceCommand { get; }
        /// <summary>
        /// The Name is "DeleteDevice", with text from the Devices resources.
        /// </summary>
        public ICommandWrapper DeleteDeviceCommand { get; }
        public ICommandWrapper SynchroniseDeviceCommand { get; }
        /// <summary>
        /// The Name is "DeviceTransfer", on the device-sync glyphs.
        /// </summary>
        public ICommandWrapper DeviceTransferCommand { get; }
        /// <summary>
        /// The Name is "MediumTransfer", on the medium-sync glyphs.
        /// </summary>
        public ICommandWrapper MediumTransferCommand { get; }
        /// <summary>
        /// The Name is "ShowAllTransactions".
        /// </summary>
        public ICommandWrapper ShowAllTransactionsCommand { get; }
        /// <summary>
        /// The Name is "AddElm", with elm-add glyphs.
        /// </summary>
        public ICommandWrapper AddElmCommand { get; }
        /// <summary>
        /// The Name is "DeleteElm".
        /// </summary>
        public ICommandWrapper DeleteElmCommand { get; }
        /// <summary>
        /// The Name is "EditElm".
        /// </summary>
        public ICommandWrapper EditElmCommand { get; }
        /// <summary>
        /// The Name is "EditKillMediaList".
        /// </summary>
        public ICommandWrapper EditKillMediaListCommand { get; }
        /// <summary>
        /// The Name is "NewUser", with text from the Users resources.
        /// </summary>
        public ICommandWrapper NewUserCommand { get; }
        /// <summary>
        /// The Name is "ModifyUser".
        /// </summary>
        public ICommandWrapper ModifyUserCommand { get; }
        /// <summary>
        /// The Name is "DeleteUser".
        /// </summary>
        public ICommandWrapper DeleteUserCommand { get; }
        /// <summary>
        /// The Name is "AssignLockingPlanToUser".
        /// </summary>
        public ICommandWrapper AssignLockingPlanToUserCommand { get; }
        /// <summary>
        /// The Name is "SelectComponentLiveJobs". It is declared far from its full-job partner but
        /// built next to it.
        /// </summary>
        public ICommandWrapper SelectComponentLiveJobsCommand { get; }
        /// <summary>
        /// The Name is "EditUiu", with text from the GarbeRia resources.
        /// </summary>
        public ICommandWrapper EditUiuCommand { get; }
        /// <summary>
        /// The matching Name is "SynchronizeUiu".
        /// </summary>
        public ICommandWrapper MutateUiuCommand { get; }
        /// <summary>
        /// The Name is "EditVnt", with text from the GarbeRia resources.
        /// </summary>
        public ICommandWrapper EditVntCommand { get; }
        /// <summary>
        /// The matching Name is "SynchroniseVnt".
        /// </summary>
        public ICommandWrapper SynchronizeVntsCommand { get; }
        /// <summary>
        /// The Name is "FeedbackEmail", with email glyphs.
        /// </summary>
        public ICommandWrapper FeedbackEmailCommand { get; }
        /// <summary>
        /// The Name is "FeedbackPhone", with phone glyphs.
        /// </summary>
        public ICommandWrapper FeedbackPhoneCommand { get; }
        /// <summary>
        /// The Name is "RevertJob", with text from the Devices resources.
        /// </summary>
        public ICommandWrapper RevertJobCommand { get; }
        /// <summary>
        /// The Name is "AddEntryPoint", with entrypoint-add glyphs.
        /// </summary>
        public ICommandWrapper AddEntryPointCommand { get; }
        /// <summary>
        /// The Name is "AddMedia", with medium-add glyphs.
        /// </summary>
        public ICommandWrapper AddMediaCommand { get; }
        /// <summary>
        /// The Name is "GiveOutMedium".
        /// </summary>
        public ICommandWrapper GiveOutMediumCommand { get; }
        /// <summary>
        /// The Name is "VisualizationWindow", not "ShowVisualization", so look it up by that text.
        /// </summary>
        public ICommandWrapper ShowVisualizationCommand { get; }
        /// <summary>
        /// The Name is "RefreshView", with refresh glyphs and text from the shared Common
        /// resources.
        /// </summary>
        public ICommandWrapper RefreshViewCommand { get; }

        #endregion
    }
}
