namespace ObroRio.EasyAccess.Data.Model.GarbeRia
{
    using ObroRio.EasyAccess.Common.Localization.Model.GarbeRia;
    using Localization;
    using System.Collections.Generic;

    /// <summary>
    /// Represents an UIU device.
    /// </summary>
    public class UiuDevice : GarbeRiaDevice
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="UiuDevice"/> class.
        /// </summary>
        public UiuDevice()
        {
            // There are exactly six fixed component slots, and InterfaceNumber 1 to 6 identifies
            // each one. They are created here so that no slot is ever null on a new device.
            this.UiuComponent1 = new UiuComponent { InterfaceNumber = 1 };
            // Each slot keeps its own number. UiuComponents relies on slot N carrying
            // InterfaceNumber N.
            this.UiuComponent2 = new UiuComponent { InterfaceNumber = 2 };
            this.UiuComponent3 = new UiuComponent { InterfaceNumber = 3 };
            this.UiuComponent4 = new UiuComponent { InterfaceNumber = 4 };
            this.UiuComponent5 = new UiuComponent { InterfaceNumber = 5 };
            this.UiuComponent6 = new UiuComponent { InterfaceNumber = 6 };
        }

        /// <summary>
        /// Gets or sets the order index of the unit.
        /// </summary>
        public int OrderIndex { get; set; }

        /// <summary>
        /// Gets or sets the model.
        /// </summary>
        [LocalizedMaxLength(24, PropertyNameResourceType = typeof(PropertyNames))]
        public string Model { get; set; }

        /// <summary>
        /// Gets or sets the component count.
        /// </summary>
        public int MaxComponentCount { get; set; }

        /// <summary>
        /// Gets or sets the UIU component 1.
        /// </summary>
        public UiuComponent UiuComponent1 { get; set; }

        /// <summary>
        /// Gets or sets the UIU component 2.
        /// </summary>
        public UiuComponent UiuComponent2 { get; set; }

        /// <summary>
        /// Gets or sets the UIU component 3.
        /// </summary>
        public UiuComponent UiuComponent3 { get; set; }

        /// <summary>
        /// Gets or sets the UIU component 4.
        /// </summary>
        public UiuComponent UiuComponent4 { get; set; }

        /// <summary>
        /// Gets or sets the UIU component 5.
        /// </summary>
        public UiuComponent UiuComponent5 { get; set; }

        /// <summary>
        /// Gets or sets the UIU component 6.
        /// </summary>
        public UiuComponent UiuComponent6 { get; set; }

        /// <summary>
        /// Gets all UIU components in an enumerable object.
        /// </summary>
        public IEnumerable<UiuComponent> UiuComponents => new[] { this.UiuComponent1, this.UiuComponent2, this.UiuComponent3, this.UiuComponent4, this.UiuComponent5, this.UiuComponent6 };
    }
}
