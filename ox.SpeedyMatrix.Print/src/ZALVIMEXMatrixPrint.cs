namespace ox.SpeedyMatrix.Print
{
    /// <summary>
    /// Prints the room plan: the plan's designations against its entry points, grouped by building and floor
    /// and limited to the selected outline (ZALVIMEXFilters), laid out and drawn like the concept plan.
    /// ZALVIMEXData reads the plan type set here.
    /// </summary>
    public class ZALVIMEXMatrixPrint : ZALVIMEXMatrixPrintConcept
    {
        public ZALVIMEXMatrixPrint(ZALVIMEXSettings cSettings, ZALVIMEXFilters cFilters) : base(cSettings, cFilters)
        {
            cSettings.PlanType = ZALVIMEXSettings.ePlanType.Room;
        }
    }
}
