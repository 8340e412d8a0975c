namespace GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Data
{
    /// <summary>
    /// The interface over which the peripheral reached a component, in the order
    /// SearchOssComponentCommand names the interfaces it searches.
    /// </summary>
    public enum PhyToComponent
    {
        SERIAL = 0,
        RADIO = 1,
    }
}
