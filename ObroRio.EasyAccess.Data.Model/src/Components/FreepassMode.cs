namespace ObroRio.EasyAccess.Data.Model.Components
{
    /// <summary>
    /// No free pass is code 1, not 0; 0 matches no mode.
    /// </summary>
    public class FreepassMode : LocalizationKeyCodeTable
    {
        public const int None = 1;
        public const int Medium = 2;
        public const int Time = 3;
        public const int MediumTime = 4;

        /// <summary>
        /// The name the firmware rules give the mode without free pass; not a constant, so the code
        /// table keeps one row and one name for id 1.
        /// </summary>
        public static readonly int Permanent = None;
    }
}
