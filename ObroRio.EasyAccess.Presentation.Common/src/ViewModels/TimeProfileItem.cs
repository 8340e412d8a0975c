/*
 * Presents a TimeProfile as a read-only list item. Id, name and description read straight through
 * to the wrapped profile. The constructor builds the shown time zones once as TimeZoneItem view
 * models. The id link command sends a message to open the MediumTimeProfilesGrid view focused on
 * this profile.
 */
using ObroRio.EasyAccess.Common.Services.Utils;
using ObroRio.EasyAccess.Data.Model.TimeProfiles;
using ObroRio.EasyAccess.Presentation.Common.Commands;
using ObroRio.EasyAccess.Presentation.Common.Messages;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Utility.Logging;

namespace ObroRio.EasyAccess.Presentation.Common.ViewModels
{
    public class TimeProfileItem : ViewModelBase, ITimeProfileItem, IClickableId
    {
        private readonly TimeProfile timeProfile;
        private readonly ILogger logger;

        public TimeProfileItem(TimeProfile timeProfile, IDictionary<int, string> timeZonesStatesIdsAndNames, ILogger logger)
        {
            if (timeProfile == null)
            {
                throw new ArgumentNullException("timeProfile");
            }
            this.timeProfile = timeProfile;
            this.logger = logger;

            // When the profile has no zone collection, TimeZones stays null rather than empty.
            if (this.timeProfile.TimeZones != null)
            {
                // Zones in the to-be-defined or inactive state are dropped. The rest are ordered
                // by their state's sort index, then by id, and all of them share one state-name
                // dictionary.
                this.TimeZones =
                    new ObservableCollection<ITimeZoneItem>(
                        this.timeProfile.TimeZones
                            .Where(tz => tz.TimeZoneStateId != TimeZoneState.ToBeDefined
                                         && tz.TimeZoneStateId != TimeZoneState.Inactive)
                            .OrderBy(tz => TimeZoneState.SortIndex(tz.TimeZoneStateId))
                            .ThenBy(tz => tz.Id)
                            .Select(tz => new TimeZoneItem(tz, timeZonesStatesIdsAndNames)));
            }
        }

        public int Id { get { return this.timeProfile.Id; } }
        public string Name { get { return this.timeProfile.Name; } }
        public string Description { get { return this.timeProfile.Description; } }
        public ObservableCollection<ITimeZoneItem> TimeZones { get; private set; }

        private ICommand idLinkClicked;
        public ICommand IdLinkClicked
        {
            get
            {
                // The command is created on first read and cached, so every later read returns the
                // same instance.
                return this.idLinkClicked ?? (this.idLinkClicked =
                    new SafeRelayCommand(() =>
                    {
                        this.MessengerInstance.Send(new OpenViewWithFocusMessage("MediumTimeProfilesGrid", this.Id));
                    }, this.logger));
            }
        }
    }
}
