using ObroRio.EasyAccess.Data.Model;

namespace ObroRio.EasyAccess.Data.Model.AccessProfiles
{
    /// <summary>
    /// These constants are row keys in the code table, so changing their values breaks stored
    /// references.
    /// </summary>
    public class AccessProfileOwnerType : LocalizationKeyCodeTable
    {
        /// <summary>
        /// Medium acess profile id.
        /// </summary>
        public const int Medium = 1;

        /// <summary>
        /// Component acess profile id.
        /// </summary>
        public const int Component = 2;
        /// <summary>
        /// Another name for <see cref="Medium"/>; not a constant, so the code table keeps one row and
        /// one name for id 1.
        /// </summary>
        public static readonly int ElectronicMedium = Medium;
    }
}
