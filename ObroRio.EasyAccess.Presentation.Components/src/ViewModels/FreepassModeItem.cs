/*
 * Plain pair of an Id and a display name.
 */
namespace ObroRio.EasyAccess.Presentation.Components.ViewModels
{
  public class FreepassModeItem
  {
    public int Id { get; set; }

    public string Name { get; set; }
  }
}
