namespace ObroRio.EasyAccess.Data.Model.GarbeRia
{
    /// <summary>
    /// Contains codes for functional status of the GarbeRia devices.
    /// </summary>
    public class SeaNetFunctionalStatus : LocalizationKeyCodeTable
    {
        /// <summary>
        /// The status <code>Recorded</code>.
        /// </summary>
        public const int Recorded = 1;

        /// <summary>
        /// The status <code>Programmed</code>.
        /// </summary>
        public const int Programmed = 2;

        /// <summary>
        /// The status <code>Replaced</code>.
        /// </summary>
        public const int Replaced = 3;
    }
}
