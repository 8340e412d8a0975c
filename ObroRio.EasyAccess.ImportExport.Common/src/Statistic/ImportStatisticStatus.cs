namespace ObroRio.EasyAccess.ImportExport.Common.Statistic
{
    public enum ImportStatisticStatus
    {
        /// <summary>
        /// All succeeds.
        /// </summary>
        Success,
        /// <summary>
        /// Some records processed with data errors.
        /// </summary>
        SuccessWithDataErrors,
        /// <summary>
        /// There is some error, which prevents from processing.
        /// </summary>
        Failed
    }
}
