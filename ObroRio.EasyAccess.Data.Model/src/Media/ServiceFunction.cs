namespace ObroRio.EasyAccess.Data.Model.Media
{
    /// <summary>
    /// Contains all supported service functions.
    /// </summary>
    public class ServiceFunction : LocalizationKeyCodeTable
    {
        #region Constants

        /// <summary>
        /// Empty service function.
        /// </summary>
        public const int None = 1;

        /// <summary>
        /// Change the battery of a media.
        /// </summary>
        public const int BatteryChange = 2;

        /// <summary>
        /// Remove a medium completely from a system.
        /// </summary>
        public const int Removal = 3;

        /// <summary>
        /// Initializes a medium.
        /// </summary>
        public const int Initialization = 4;

        /// <summary>
        /// Mutates a medium.
        /// </summary>
        public const int Mutation = 5;

        /// <summary>
        /// Removes the access rights of a medium for a certain time.
        /// </summary>
        public const int FreePassOff = 6;

        #endregion
    }
}
