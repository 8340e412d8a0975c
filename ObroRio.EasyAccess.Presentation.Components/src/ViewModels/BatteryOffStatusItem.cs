/*
 * Holds an id and a display name for a battery-off status entry.
 */
namespace ObroRio.EasyAccess.Presentation.Components.ViewModels
{
    public class BatteryOffStatusItem
    {
        public int Id { get; set; }

        public string Name { get; set; }
    }
}
