namespace ObroRio.EasyAccess.Communication.ProgrammingDevice.SeaNet
{
  /// <summary>
  /// Holds data about component state
  /// </summary>
  public class ComponentState
  {
    // ---------------------------------------------------------------------------
    // Constructor
    // ---------------------------------------------------------------------------
    public ComponentState(int cylinderCode, int model)
    {
      // Values are stored without validation. The private setters make the object unchangeable
      // after construction.
      this.CylinderCode = cylinderCode;
      this.Model = model;
    }


    // ---------------------------------------------------------------------------
    // Public Properties
    // ---------------------------------------------------------------------------
    /// <summary>
    /// Gets the cylinder code
    /// </summary>
    public int CylinderCode { get; private set; }

    /// <summary>
    /// Gets the model
    /// </summary>
    public int Model { get; private set; }
  }
}
