namespace ObroRio.EasyAccess.Common.Core.Firmware
{
    /// <summary>
    /// How a cylinder is built into the door, as the firmware family code tells it.
    /// </summary>
    public enum ComponentMountingType
    {
        HalfCylinder = 1,
        EuroProfile = 2
    }
}
