/*
 * A plain data pair of an integer Id and a Name, with no behavior.
 */
namespace ObroRio.EasyAccess.Presentation.Components.ViewModels
{
    public class ValidationModeItem
    {
        public int Id { get; set; }

        public string Name { get; set; }
    }
}
