namespace ObroRio.EasyAccess.Data.Model.GarbeRia
{
    /// <summary>
    /// Contains supported GarbeRia languages.
    /// </summary>
    public class VntLanguage : LocalizationKeyCodeTable
    {
        /// <summary>
        /// German.
        /// </summary>
        public const int German = 1;

        /// <summary>
        /// French.
        /// </summary>
        public const int French = 2;

        /// <summary>
        /// English.
        /// </summary>
        public const int English = 3;

        /// <summary>
        /// Dutch.
        /// </summary>
        public const int Dutch = 4;

        /// <summary>
        /// Italian.
        /// </summary>
        public const int Italian = 5;
    }
}
