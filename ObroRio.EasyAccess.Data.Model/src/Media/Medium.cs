using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.Model.Extensions;
using ObroRio.EasyAccess.Data.Model.LockingPlans;
using ObroRio.EasyAccess.Data.Model.People;
using ObroRio.EasyAccess.Data.Model.Localization;
using ObroRio.EasyAccess.Data.Model.GarbeRia;

namespace ObroRio.EasyAccess.Data.Model.Media
{
    /// <summary>
    /// Base class for all types of media (<see cref="CylinderLockKey"/>, <see cref="Remote"/>, <see cref="Card"/>, etc.).
    /// </summary>
    public abstract class Medium : IMedium
    {
        /// <inheritdoc />
        public int Id { get; set; }

        /// <summary>
        /// Gets or sets the local ID of the media within the current <see cref="Lockingplan"/>.
        /// </summary>
        public int? SeaId { get; set; }

        /// <summary>
        /// Gets or sets the consistency timestamp for concurrency checks.
        /// </summary>
        [Timestamp]
        public byte[] Timestamp { get; set; }

        /// <inheritdoc />
        public int Amount { get; set; }

        /// <inheritdoc />
        [LocalizedMaxLength(128)]
        [Serializer("Bemerkung", 28, SerializerType.PassThrough)]
        public string Description { get; set; }

        /// <inheritdoc />
        [ForeignKey("FunctionalStatusId")]
        public FunctionalStatus FunctionalStatus { get; set; }

        /// <inheritdoc />
        public int? FunctionalStatusId { get; set; }

        /// <inheritdoc />
        [ForeignKey("PersonId")]
        public Person Person { get; set; }

        /// <inheritdoc />
        public int? PersonId { get; set; }

        /// <inheritdoc />
        public int? OldPersonId { get; set; }

        /// <inheritdoc cref="IMedium{TAccess}.Designation" />
        [ForeignKey("DesignationId")]
        public Designation Designation { get; set; }

        /// <inheritdoc cref="IMedium{TAccess}.DesignationId" />
        public int DesignationId { get; set; }

        /// <inheritdoc />
        [ForeignKey("LockingplanId")]
        public Lockingplan Lockingplan { get; set; }

        /// <inheritdoc />
        public int LockingplanId { get; set; }

        /// <inheritdoc />
        [ForeignKey("MediumManagementStatusId")]
        public MediaManagementStatus MediumManagementStatus { get; set; }

        /// <summary>
        /// Gets or sets the state of the key.
        /// </summary>
        [Serializer("Status", 45, SerializerType.AsEnum | SerializerType.SkipIfEmpty)]
        public int MediumManagementStatusId { get; set; }

        /// <inheritdoc cref="IMedium{TAccess}.ArticleNumber" />
        [LocalizedMaxLength(30)]
        [Serializer("SEAArtikelnummer", 24)]
        public string ArticleNumber { get; set; }

        /// <inheritdoc cref="IMedium{TAccess}.Article" />
        [ForeignKey("ArticleId")]
        public ManufacturedArticle Article { get; set; }

        /// <inheritdoc cref="IMedium{TAccess}.ArticleId" />
        public int ArticleId { get; set; }

        /// <inheritdoc />
        [ForeignKey("MediumTypeId")]
        public MediumType MediumType { get; set; }

        /// <inheritdoc />
        [Serializer("KM_KeyTypMech", 39, SerializerType.AsEnum)]
        public int MediumTypeId { get; set; }

        /// <inheritdoc cref="IMedium{TAccess}.Group" />
        [Serializer("KM_Gruppe", 38)]
        public string Group { get; set; }

        /// <inheritdoc />
        [ForeignKey("DepotId")]
        public MediaDepot Depot { get; set; }

        /// <inheritdoc />
        public int? DepotId { get; set; }

        /// <inheritdoc />
        [ForeignKey("OldDepotId")]
        public MediaDepot OldDepot { get; set; }

        /// <inheritdoc />
        public int? OldDepotId { get; set; }

        /// <inheritdoc />
        public string Coordinates { get; set; }

        /// <inheritdoc />
        public string DepotPlace { get; set; }

        /// <inheritdoc />
        public string OldDepotPlace { get; set; }
    }
}
