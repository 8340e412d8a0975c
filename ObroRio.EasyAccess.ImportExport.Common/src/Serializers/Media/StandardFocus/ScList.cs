namespace ObroRio.EasyAccess.ImportExport.Common.Serializers.Media.StandardFocus
{
    /// <summary>
    /// Represents a single record in the table of mediaAccessProfiles
    /// </summary>
    public class ScList
    {
        /// <summary>
        /// Gets or sets the medium code. Cannot be null.
        /// </summary>
        public int MediumCode { get; set; }

        /// <summary>
        /// Gets or sets a list of the cylinder codes (attached electronic device codes). Cannot be null.
        /// </summary>
        public int[] CylinderCodes { get; set; }
    }
}
