namespace ObroRio.EasyAccess.Common.Core.Reports
{
    /// <summary>
    /// One medium of a person as the person report lists it.
    /// </summary>
    public class MediaInfo
    {
        public int Id { get; set; }

        public string LockingPlanName { get; set; }

        public string LockingPlanNumber { get; set; }

        /// <summary>
        /// The localization key of the medium type.
        /// </summary>
        public string MediumType { get; set; }

        public string DesignationName { get; set; }

        /// <summary>
        /// The code of an electronic medium; null for a mechanical one.
        /// </summary>
        public string MediumCode { get; set; }

        /// <summary>
        /// The code of a mechanical medium; null for an electronic one.
        /// </summary>
        public string MechanicalCode { get; set; }
    }
}
