/*
 * Turns rows of a 19-column people CSV into Person import items. The header names are built from
 * invariant-culture resources, and each row from DataFromFile is mapped by fixed position to a
 * Person with an Address and a PhoneInfo, marked AddOrUpdate. Group and status cells hold names
 * that are looked up in dictionaries given by the caller; an unknown name becomes an error message
 * on the item rather than an exception, so the row still reaches DataToImport.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace ObroRio.EasyAccess.ImportExport.Common.Helpers
{
    using System.Globalization;
    using ObroRio.EasyAccess.Data.Model.Common;
    using ObroRio.EasyAccess.Data.Model.People;
    using ObroRio.EasyAccess.Common.Localization.Presentation.MainWindow.Backstage;

    public class PeopleCsvDataImporter : CsvDataAnalyzer<Person>
    {
        /// <summary>
        /// Maps names as written in the Status column to status ids; matching follows this
        /// dictionary's own key comparer.
        /// </summary>
        private readonly IDictionary<string, int> personStatuses;
        /// <summary>
        /// Same kind of mapping for the Group column, from group name to group id.
        /// </summary>
        private readonly IDictionary<string, int> personGroups;

        /// <summary>
        /// 19 equals the number of header names below and is one more than the highest cell index,
        /// 18, read by GetImportItemFromArray.
        /// </summary>
        public PeopleCsvDataImporter(string filePath, IDictionary<string, int> personStatuses,
            IDictionary<string, int> personGroups)
            : base(filePath, 19)
        {
            this.personStatuses = personStatuses;
            this.personGroups = personGroups;
        }

        protected override string[] GetFirstRowPropertiesArray()
        {
            // Order matches the cell positions used when reading rows: Id at 0, Group at 5, Status
            // at 6, address cells 9 to 13, phones 14 to 17, Email at 18. Lookups use
            // InvariantCulture, so the names do not follow the UI language, and string.Format
            // turns a missing resource (null) into an empty string.
            return new List<string>
                       {
                           string.Format("{0}", ObroRio.EasyAccess.Common.Localization.Model.People.PropertyNames.ResourceManager.GetString(
                           "Id", CultureInfo.InvariantCulture)),
                           string.Format("{0}", ObroRio.EasyAccess.Common.Localization.Model.People.PropertyNames.ResourceManager.GetString(
                           "FirstName", CultureInfo.InvariantCulture)),
                           string.Format("{0}", ObroRio.EasyAccess.Common.Localization.Model.People.PropertyNames.ResourceManager.GetString(
                           "LastName", CultureInfo.InvariantCulture)),
                           string.Format("{0}", ObroRio.EasyAccess.Common.Localization.Model.People.PropertyNames.ResourceManager.GetString(
                           "PersonalId", CultureInfo.InvariantCulture)),
                           string.Format("{0}", ObroRio.EasyAccess.Common.Localization.Model.People.PropertyNames.ResourceManager.GetString(
                           "Function", CultureInfo.InvariantCulture)),
                           string.Format("{0}", ObroRio.EasyAccess.Common.Localization.Model.People.PropertyNames.ResourceManager.GetString(
                           "Group", CultureInfo.InvariantCulture)),
                           string.Format("{0}", ObroRio.EasyAccess.Common.Localization.Model.People.PropertyNames.ResourceManager.GetString(
                           "Status", CultureInfo.InvariantCulture)),
                           string.Format("{0}", ObroRio.EasyAccess.Common.Localization.Model.People.PropertyNames.ResourceManager.GetString(
                           "Free1", CultureInfo.InvariantCulture)),
                           string.Format("{0}", ObroRio.EasyAccess.Common.Localization.Model.People.PropertyNames.ResourceManager.GetString(
                           "Free2", CultureInfo.InvariantCulture)),
                           string.Format("{0}", ObroRio.EasyAccess.Common.Localization.Model.Address.PropertyNames.ResourceManager.GetString(
                           "Street", CultureInfo.InvariantCulture)),
                           string.Format("{0}", ObroRio.EasyAccess.Common.Localization.Model.Address.PropertyNames.ResourceManager.GetString(
                           "Street2", CultureInfo.InvariantCulture)),
                           string.Format("{0}", ObroRio.EasyAccess.Common.Localization.Model.Address.PropertyNames.ResourceManager.GetString(
                           "Zip", CultureInfo.InvariantCulture)),
                           string.Format("{0}", ObroRio.EasyAccess.Common.Localization.Model.Address.PropertyNames.ResourceManager.GetString(
                           "City", CultureInfo.InvariantCulture)),
                           string.Format("{0}", ObroRio.EasyAccess.Common.Localization.Model.Address.PropertyNames.ResourceManager.GetString(
                           "Country", CultureInfo.InvariantCulture)),
                           string.Format("{0}", ObroRio.EasyAccess.Common.Localization.Model.PhoneInfo.PropertyNames.ResourceManager.GetString(
                           "Home", CultureInfo.InvariantCulture)),
                           string.Format("{0}", ObroRio.EasyAccess.Common.Localization.Model.PhoneInfo.PropertyNames.ResourceManager.GetString(
                           "Work", CultureInfo.InvariantCulture)),
                           string.Format("{0}", ObroRio.EasyAccess.Common.Localization.Model.PhoneInfo.PropertyNames.ResourceManager.GetString(
                           "Mobile", CultureInfo.InvariantCulture)),
                           string.Format("{0}", ObroRio.EasyAccess.Common.Localization.Model.PhoneInfo.PropertyNames.ResourceManager.GetString(
                           "Fax", CultureInfo.InvariantCulture)),
                           string.Format("{0}", ObroRio.EasyAccess.Common.Localization.Model.People.PropertyNames.ResourceManager.GetString(
                           "Email", CultureInfo.InvariantCulture))
                       }.ToArray();
        }

        /// <summary>
        /// Adds no checks of its own, so the base class alone decides whether the file is valid.
        /// </summary>
        protected override bool AdditionalValidation()
        {
            return true;
        }

        protected override void PrepareDataToImport()
        {
            // One import item per row, in file order; rows with unknown group or status names are
            // kept and carry their messages.
            foreach (var persondata in this.DataFromFile)
            {
                ImportItem<Person> item = this.GetImportItemFromArray(persondata);
                this.DataToImport.Add(item);
            }
        }

        /// <summary>
        /// Empty or whitespace cells become null, and a blank Id becomes 0. A non-blank Id goes
        /// through int.Parse with InvariantCulture, so a value such as "12a" throws FormatException
        /// out of PrepareDataToImport. data needs at least 19 cells. Address and Phone are created
        /// even when all their cells are blank.
        /// </summary>
        private ImportItem<Person> GetImportItemFromArray(string[] data)
        {
            ImportItem<Person> item = new ImportItem<Person>
                                          {
                                              Purpose = ImportItemPurpose.AddOrUpdate,
                                              ObjectToImport = new Person
                                                                   {
                                                                       Id = (string.IsNullOrWhiteSpace(data[0])) ? 0 : int.Parse(data[0], CultureInfo.InvariantCulture),
                                                                       FirstName = (string.IsNullOrWhiteSpace(data[1])) ? null : data[1],
                                                                       LastName = (string.IsNullOrWhiteSpace(data[2])) ? null : data[2],
                                                                       PersonalId = (string.IsNullOrWhiteSpace(data[3])) ? null : data[3],
                                                                       Function = (string.IsNullOrWhiteSpace(data[4])) ? null : data[4],
                                                                       Free1 = (string.IsNullOrWhiteSpace(data[7])) ? null : data[7],
                                                                       Free2 = (string.IsNullOrWhiteSpace(data[8])) ? null : data[8],
                                                                       Email = (string.IsNullOrWhiteSpace(data[18])) ? null : data[18],
                                                                       Address =
                                                                           new Address
                                                                               {
                                                                                   Street = (string.IsNullOrWhiteSpace(data[9])) ? null : data[9],
                                                                                   Street2 = (string.IsNullOrWhiteSpace(data[10])) ? null : data[10],
                                                                                   Zip = (string.IsNullOrWhiteSpace(data[11])) ? null : data[11],
                                                                                   City = (string.IsNullOrWhiteSpace(data[12])) ? null : data[12],
                                                                                   Country = (string.IsNullOrWhiteSpace(data[13])) ? null : data[13]
                                                                               },
                                                                       Phone =
                                                                           new PhoneInfo
                                                                               {
                                                                                   Home = (string.IsNullOrWhiteSpace(data[14])) ? null : data[14],
                                                                                   Work = (string.IsNullOrWhiteSpace(data[15])) ? null : data[15],
                                                                                   Mobile = (string.IsNullOrWhiteSpace(data[16])) ? null : data[16],
                                                                                   Fax = (string.IsNullOrWhiteSpace(data[17])) ? null : data[17],
                                                                               }
                                                                   }
                                          };

            // The cell is used untrimmed: with personGroups holding "Staff" mapped to 4, "Staff"
            // sets GroupId to 4, while " Staff" under the default comparer adds a
            // NonExistingPersonGroup message and leaves GroupId unset.
            if (!string.IsNullOrWhiteSpace(data[5]))
            {
                if (this.personGroups.ContainsKey(data[5]))
                {
                    item.ObjectToImport.GroupId = this.personGroups[data[5]];
                }
                else
                {
                    item.ErrorMessages.Add(string.Format(PeopleImportStrings.NonExistingPersonGroup, data[5]));
                }
            }

            // Status follows the same rule against personStatuses; a blank cell leaves StatusId at
            // its default and adds no message.
            if (!string.IsNullOrWhiteSpace(data[6]))
            {
                if (this.personStatuses.ContainsKey(data[6]))
                {
                    item.ObjectToImport.StatusId = this.personStatuses[data[6]];
                }
                else
                {
                    item.ErrorMessages.Add(string.Format(PeopleImportStrings.NonExistingPersonStatus, data[6]));
                }
            }

            return item;
        }
    }
}
