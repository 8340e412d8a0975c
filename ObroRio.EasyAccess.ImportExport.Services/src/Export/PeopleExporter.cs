/*
 * Supplies the base entity exporter with people as flat rows. LoadEntityList loads the people,
 * limited to the current lockingplan unless the user may manage other lockingplans.
 * CollectProperties builds the header row. GetValuesArray turns one person into a row of strings.
 * The two arrays must stay in the same order, so header column n labels value n of every row. The
 * success and failure texts come from the people export resources.
 */
using ObroRio.EasyAccess.Common.Core.Notifications;
using ObroRio.EasyAccess.Common.Localization.Model;
using ObroRio.EasyAccess.Common.Localization.Presentation.Export;
using ObroRio.EasyAccess.Common.Localization.Presentation.MainWindow.Backstage;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.People;
using ObroRio.EasyAccess.Data.Model.People;
using ObroRio.EasyAccess.ImportExport.Common.Helpers;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Globalization;
using System.Linq;
using Utility.Logging;
using PropertyNames = ObroRio.EasyAccess.Common.Localization.Model.People.PropertyNames;
using AddressPropertyNames = ObroRio.EasyAccess.Common.Localization.Model.Address.PropertyNames;
using PhoneInfoPropertyNames = ObroRio.EasyAccess.Common.Localization.Model.PhoneInfo.PropertyNames;

namespace ObroRio.EasyAccess.ImportExport.Services.Export
{
    /// <summary>
    /// Handles <see cref="Person"/> Export
    /// </summary>
    public class PeopleExporter : EntityExporterBase<Person>
    {
        /// <summary>
        /// The person repository
        /// </summary>
        private readonly IPersonRepository personRepository;

        /// <summary>
        /// The current user manager.
        /// </summary>
        private readonly ICurrentUserManager currentUserManager;

        /// <summary>
        /// Gets the export successful message.
        /// </summary>
        protected override string ExportSuccessfulMessage => PeopleExportStrings.ExportSuccessful;

        /// <summary>
        /// Gets the export failed message.
        /// </summary>
        protected override string ExportFailedMessage => PeopleExportStrings.ExportFailed;

        /// <summary>
        /// Initializes a new instance of the <see cref="PeopleExporter" /> class.
        /// </summary>
        /// <param name="personRepository">The person repository.</param>
        /// <param name="currentUserManager">The current user manager.</param>
        /// <param name="logger">The logger.</param>
        /// <param name="loggingManager">The logging manager.</param>
        /// <param name="progress">The progress indicator.</param>
        public PeopleExporter(IPersonRepository personRepository, ICurrentUserManager currentUserManager, ILogger logger, ILoggingManager loggingManager, IProgressIndicator progress) : base(logger, loggingManager, progress)
        {
            // Only the repository is checked here; the current user manager is stored as given.
            if (personRepository == null)
            {
                throw new ArgumentNullException(nameof(personRepository));
            }

            this.personRepository = personRepository;
            this.currentUserManager = currentUserManager;
        }

        /// <summary>
        /// Loads all entities from storage.
        /// </summary>
        /// <value>
        /// The entity list.
        /// </value>
        protected override IList<Person> LoadEntityList()
        {
            // Group and Status are eager-loaded because GetValuesArray reads their names.
            // AsNoTracking keeps the exported entities out of the context's change tracker.
            IQueryable<Person> people = this.personRepository.AllIncluding(p => p.Group, p => p.Status).AsNoTracking();

            // Users holding the ManageForOtherLockingPlans permission get every person. All other
            // users get only people assigned to the current lockingplan.
            if (!this.currentUserManager.CanExecute(EasyAccess.Common.Services.Security.Data.PeopleActions.ManageForOtherLockingPlans))
            {
                // Copied into a local variable so the query below captures a plain value and
                // compares each person's lockingplans against that single Id.
                int lockingPlanId = this.currentUserManager.GetCurrentLockingplanId();
                // A person assigned to several lockingplans is kept if any one of them has the
                // current Id, and appears once, since the filter runs on people rather than on a
                // join.
                people = people.Where(p => p.LockingPlans.Any(lp => lp.Id == lockingPlanId));
            }

            // The query runs here. The whole filtered result is loaded into memory before the base
            // class writes any row.
            return people.ToList();
        }

        /// <summary>
        /// Collects the properties.
        /// </summary>
        /// <returns>an array of properties</returns>
        protected override string[] CollectProperties()
        {
            // Each header reads "neutral text ( localized text )". GetString with InvariantCulture
            // returns the neutral resource, and the generated property returns the text for the
            // resource class's current culture. The file can then be read in any language. The
            // order is People fields, then Address, then PhoneInfo, then Email, and GetValuesArray
            // must follow it entry by entry.
            return new List<string>(21)
            {
                $"{PropertyNames.ResourceManager.GetString(nameof(PropertyNames.Id), CultureInfo.InvariantCulture)} ( {PropertyNames.Id} )",
                $"{PropertyNames.ResourceManager.GetString(nameof(PropertyNames.FirstName), CultureInfo.InvariantCulture)} ( {PropertyNames.FirstName} )",
                $"{PropertyNames.ResourceManager.GetString(nameof(PropertyNames.LastName), CultureInfo.InvariantCulture)} ( {PropertyNames.LastName} )",
                $"{PropertyNames.ResourceManager.GetString(nameof(PropertyNames.PersonalId), CultureInfo.InvariantCulture)} ( {PropertyNames.PersonalId} )",
                $"{PropertyNames.ResourceManager.GetString(nameof(PropertyNames.Function), CultureInfo.InvariantCulture)} ( {PropertyNames.Function} )",
                $"{PropertyNames.ResourceManager.GetString(nameof(PropertyNames.Group), CultureInfo.InvariantCulture)} ( {PropertyNames.Group} )",
                $"{PropertyNames.ResourceManager.GetString(nameof(PropertyNames.Status), CultureInfo.InvariantCulture)} ( {PropertyNames.Status} )",
                $"{PropertyNames.ResourceManager.GetString(nameof(PropertyNames.Free1), CultureInfo.InvariantCulture)} ( {PropertyNames.Free1} )",
                $"{PropertyNames.ResourceManager.GetString(nameof(PropertyNames.Free2), CultureInfo.InvariantCulture)} ( {PropertyNames.Free2} )",
                $"{AddressPropertyNames.ResourceManager.GetString(nameof(AddressPropertyNames.Street), CultureInfo.InvariantCulture)} ( {AddressPropertyNames.Street} )",
                $"{AddressPropertyNames.ResourceManager.GetString(nameof(AddressPropertyNames.Street2), CultureInfo.InvariantCulture)} ( {AddressPropertyNames.Street2} )",
                $"{AddressPropertyNames.ResourceManager.GetString(nameof(AddressPropertyNames.Zip), CultureInfo.InvariantCulture)} ( {AddressPropertyNames.Zip} )",
                $"{AddressPropertyNames.ResourceManager.GetString(nameof(AddressPropertyNames.City), CultureInfo.InvariantCulture)} ( {AddressPropertyNames.City} )",
                $"{AddressPropertyNames.ResourceManager.GetString(nameof(AddressPropertyNames.Country), CultureInfo.InvariantCulture)} ( {AddressPropertyNames.Country} )",
                $"{PhoneInfoPropertyNames.ResourceManager.GetString(nameof(PhoneInfoPropertyNames.Home), CultureInfo.InvariantCulture)} ( {PhoneInfoPropertyNames.Home} )",
                $"{PhoneInfoPropertyNames.ResourceManager.GetString(nameof(PhoneInfoPropertyNames.Work), CultureInfo.InvariantCulture)} ( {PhoneInfoPropertyNames.Work} )",
                $"{PhoneInfoPropertyNames.ResourceManager.GetString(nameof(PhoneInfoPropertyNames.Mobile), CultureInfo.InvariantCulture)} ( {PhoneInfoPropertyNames.Mobile} )",
                $"{PhoneInfoPropertyNames.ResourceManager.GetString(nameof(PhoneInfoPropertyNames.Fax), CultureInfo.InvariantCulture)} ( {PhoneInfoPropertyNames.Fax} )",
                $"{PropertyNames.ResourceManager.GetString(nameof(PropertyNames.Email), CultureInfo.InvariantCulture)} ( {PropertyNames.Email} )"
            }.ToArray();
        }
        /// <summary>
        /// Gets the values array for person
        /// </summary>
        /// <param name="person">The person.</param>
        /// <returns>an array of values</returns>
        protected override string[] GetValuesArray(Person person)
        {
            // Same 19 positions as CollectProperties. Null-conditional access gives a null cell
            // when a person has no group, status, address or phone record, instead of throwing.
            return new List<string>(21)
            {
                person.Id.ToString(CultureInfo.InvariantCulture),
                person.FirstName,
                person.LastName,
                person.PersonalId,
                person.Function,
                person.Group?.Name,
                person.Status?.Name,
                person.Free1,
                person.Free2,
                person.Address?.Street,
                person.Address?.Street2,
                person.Address?.Zip,
                person.Address?.City,
                person.Address?.Country,
                person.Phone?.Home,
                person.Phone?.Work,
                person.Phone?.Mobile,
                person.Phone?.Fax,
                person.Email
            }.ToArray();
        }
    }
}
