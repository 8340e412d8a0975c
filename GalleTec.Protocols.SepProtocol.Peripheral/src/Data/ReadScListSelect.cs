namespace GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Data
{
    /// <summary>
    /// Which part of the lock code list ReadScList reads; each part starts 1499 or 1500 codes after
    /// the one before.
    /// </summary>
    public enum ReadScListSelect
    {
        Part0 = 0,
        Part1 = 1,
        Part2 = 2,
    }
}
