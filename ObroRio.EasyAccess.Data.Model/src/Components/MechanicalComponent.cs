/*
 * Serializable mechanical component. It adds a free-text ForeignPosition, an optional link to a
 * concept position, an alternative-article flag with article text of at most 30 characters, and a
 * cylinder number marked as required.
 */
namespace ObroRio.EasyAccess.Data.Model.Components
{
    using ObroRio.EasyAccess.Data.Model.Localization;
    using System;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;

    [Serializable]
    public class MechanicalComponent : Component, IMechanicalComponent
    {
        public string ForeignPosition { get; set; }

        /// <summary>
        /// This id is nullable, so a component can exist without a concept position. The ForeignKey
        /// attribute on ConceptPosition pairs that navigation property with this id.
        /// </summary>
        public int? ConceptPositionId { get; set; }

        [ForeignKey("ConceptPositionId")]
        public ConceptPosition ConceptPosition { get; set; }

        public bool ExistsAlternativeArticle { get; set; }

        [LocalizedMaxLength(30, PropertyNameResourceType = typeof(ObroRio.EasyAccess.Common.Localization.Model.MechanicalComponent.PropertyNames))]
        public string AlternativeArticle { get; set; }

		[LocalizedRequired(PropertyNameResourceType = typeof(ObroRio.EasyAccess.Common.Localization.Model.MechanicalComponent.PropertyNames))]
        public int CylinderNumber { get; set; }
    }
}
