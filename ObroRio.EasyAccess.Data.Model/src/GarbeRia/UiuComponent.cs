namespace ObroRio.EasyAccess.Data.Model.GarbeRia
{
    using System.Diagnostics.CodeAnalysis;
    using System.ComponentModel.DataAnnotations.Schema;

    /// <summary>
    /// Represents an UIU device component.
    /// </summary>
    /// <remarks><code>NULL</code>s mean it is not set, not active.</remarks>
    [ComplexType]
    [SuppressMessage(
        "StyleCop.CSharp.OrderingRules",
        "SA1202:ElementsMustBeOrderedByAccess",
        Justification = "In this case order does matter.")]
    public class UiuComponent
    {
        /// <summary>
        /// Gets or sets the electronic component id.
        /// </summary>
        /// <value>
        /// The electronic component id.
        /// </value>
        public int? ElectronicComponentId { get; set; }

        /// <summary>
        /// Gets or sets the cylinder code.
        /// </summary>
        /// <value>
        /// The cylinder code.
        /// </value>
        public int? CylinderCode { get; set; }

        /// <summary>
        /// Gets or sets the component index.
        /// </summary>
        /// <value>
        /// The component index.
        /// </value>
        public int InterfaceNumber { get; set; }

        /// <summary>
        /// Gets or sets the open timeout.
        /// </summary>
        /// <value>
        /// The open timeout.
        /// </value>
        public int OpenTimeout { get; set; }

        /// <summary>
        /// Gets or sets the lock timeout.
        /// </summary>
        /// <value>
        /// The lock timeout.
        /// </value>
        public int LockTimeout { get; set; }

        /// <summary>
        /// Gets or sets the status.
        /// </summary>
        /// <value>
        /// The status.
        /// </value>
        public bool Status { get; set; }
    }
}
