namespace ObroRio.EasyAccess.Data.Model.LockingPlans
{
    /// <summary>
    /// Stored as integers, so the assigned numbers must stay fixed.
    /// </summary>
    public enum SourceType
    {
        GarveDexAccess = 0,
        Navision = 1,
    }
}
