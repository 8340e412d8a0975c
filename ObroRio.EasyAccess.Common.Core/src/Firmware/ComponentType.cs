namespace ObroRio.EasyAccess.Common.Core.Firmware
{
    /// <summary>
    /// Kind of electronic component (ElectronicComponent.TypeId) that the firmware rules tell apart.
    /// </summary>
    public enum ComponentType
    {
        CylinderStandard = 1,
        CylinderAdvanced = 2,
        CylinderEasy = 3,
        CylinderDynamic = 4,
        CylinderFocus = 5
    }
}
