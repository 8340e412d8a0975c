using System.ComponentModel.DataAnnotations.Schema;
using ObroRio.EasyAccess.Data.Model.Security;

namespace ObroRio.EasyAccess.Data.Model.UserPreferences
{
    /// <summary>
    /// Notification switch stored per user through UserId. DisableNotification defaults to false,
    /// so notifications stay on unless a row turns them off.
    /// </summary>
    public class SettingsNotification : IEntity<int>
    {
        /// <inheritdoc />
        public int Id { get; set; }

        /// <summary>
        /// User that owns this notification setting.
        /// </summary>
        [ForeignKey("UserId")]
        public User User { get; set; }

        /// <summary>
        /// ID of the user that owns this notification setting.
        /// </summary>
        public int UserId { get; set; }

        /// <summary>
        /// Gets or sets the status of notification.
        /// </summary>
        public bool DisableNotification { get; set; }
    }
}
