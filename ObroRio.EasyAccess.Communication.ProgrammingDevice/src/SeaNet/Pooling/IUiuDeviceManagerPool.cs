namespace ObroRio.EasyAccess.Communication.ProgrammingDevice.SeaNet.Pooling
{
    /// <summary>
    /// The pool of the UIU device managers (<see cref="UiuDeviceManagerPool"/>).
    /// </summary>
    public interface IUiuDeviceManagerPool : ISeaNetDeviceManagerPool
    {
    }
}
