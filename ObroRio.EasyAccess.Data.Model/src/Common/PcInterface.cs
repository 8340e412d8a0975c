namespace ObroRio.EasyAccess.Data.Model.Common
{
    /// <summary>
    /// Defines PC interface
    /// </summary>
    public enum PcInterface
    {
        /// <summary>
        /// Because no explicit values are assigned, they run from 0 to 3 in declaration order, so
        /// inserting or reordering members changes any stored values.
        /// </summary>
        Direct,
        Modem,
        Lan,
        LanDirect
    }
}
