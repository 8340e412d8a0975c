namespace ObroRio.EasyAccess.Data.Model.Components
{
    /// <summary>
    /// A mechanical component may have no concept position, because ConceptPositionId is nullable.
    /// </summary>
    public interface IMechanicalComponent : IComponent
    {
        /// <summary>
        /// Symbol identifier describing location of the cylinder on the lockplan
        /// </summary>
        string ForeignPosition { get; set; }

        /// <summary>
        /// Position identifier
        /// </summary>
        int? ConceptPositionId { get; set; }

        /// <summary>
        /// Cylinder position object that describes location of the compoment on the locking plan
        /// </summary>
        ConceptPosition ConceptPosition { get; set; }

        /// <summary>
        /// Alternative article flag
        /// </summary>
        bool ExistsAlternativeArticle { get; set; }

        /// <summary>
        /// Alternative article symbol
        /// </summary>
        string AlternativeArticle { get; set; }

        /// <summary>
        /// Accumulated count of component replacements
        /// </summary>
        int CylinderNumber { get; set; }
    }
}
