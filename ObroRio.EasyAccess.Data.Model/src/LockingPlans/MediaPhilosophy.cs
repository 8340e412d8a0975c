namespace ObroRio.EasyAccess.Data.Model.LockingPlans
{
    using System.Linq.Expressions;

    /// <summary>
    /// Media philosophy.
    /// </summary>
    public class MediaPhilosophy : LocalizationKeyCodeTable
    {
        #region Constants

        /// <summary>
        /// Vision Standard.
        /// </summary>
        public const int VisionStandard = 1;

        /// <summary>
        /// Vision Focus.
        /// </summary>
        public const int VisionFocus = 2;

        /// <summary>
        /// Easy Standard.
        /// </summary>
        public const int EasyStandard = 3;

        /// <summary>
        /// Easy Focus.
        /// </summary>
        public const int EasyFocus = 4;

        /// <summary>
        /// Focus-Pro (small).
        /// </summary>
        public const int FocusProSmall = 5;

        /// <summary>
        /// Focus-Pro (big).
        /// </summary>
        public const int FocusProBig = 6;

        /// <summary>
        /// Foreign.
        /// </summary>
        public const int Foreign = 7;

        #endregion
    }
}
