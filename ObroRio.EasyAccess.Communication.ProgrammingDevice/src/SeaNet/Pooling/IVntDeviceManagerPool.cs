namespace ObroRio.EasyAccess.Communication.ProgrammingDevice.SeaNet.Pooling
{
    /// <summary>
    /// The pool of the VNT device managers (<see cref="VntDeviceManagerPool"/>).
    /// </summary>
    public interface IVntDeviceManagerPool : ISeaNetDeviceManagerPool
    {
    }
}
