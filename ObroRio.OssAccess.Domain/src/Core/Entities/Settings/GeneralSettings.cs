using LiteDB;
using System;

namespace ObroRio.OssAccess.Domain.Core.Entities.Settings
{
    /// <summary>
    /// Application settings with defaults German culture, decimal medium ids and Legic mode.
    /// </summary>
    public class GeneralSettings : IEntity<int>
    {
        public int Id { get; protected set; }

        public string CultureName { get; protected set; } = "de";

        public MediumIdFormats? MediumIdFormat { get; protected set; } = MediumIdFormats.Decimal;

        public MediumTechnology? ApplicationMode { get; protected set; } = MediumTechnology.Legic;

        /// <summary>
        /// Not stored by LiteDB, so it is lost on reload unless set again.
        /// </summary>
        [BsonIgnore]
        public string DatabaseLocation { get; protected set; }

        public static GeneralSettings Create()
        {
            return new GeneralSettings();
        }

        /// <summary>
        /// Copies every field but the Id, nulls included, unlike the other overload: the stored
        /// settings stay the one row they are (a reset to GeneralSettings.Create() would otherwise
        /// give them the new row's id 0, and the save would add a second row beside the first).
        /// </summary>
        public void Update(GeneralSettings settings)
        {
            CultureName = settings.CultureName;
            DatabaseLocation = settings.DatabaseLocation;
            MediumIdFormat = settings.MediumIdFormat;
            ApplicationMode = settings.ApplicationMode;
        }

        /// <summary>
        /// Null arguments keep current values, so a field can never be cleared to null here.
        /// </summary>
        public void Update(string cultureName = null,
            string databaseLocation = null,
            MediumIdFormats? mediumIdFormat = null,
            MediumTechnology? applicationMode = null)
        {
            CultureName = cultureName ?? CultureName;
            DatabaseLocation = databaseLocation ?? DatabaseLocation;
            MediumIdFormat = mediumIdFormat ?? MediumIdFormat;
            ApplicationMode = applicationMode ?? ApplicationMode;
        }
    }
}
