/*
 * Outcome of an import run. ImportRunining is the starting value, and ImportProcess replaces it
 * before returning.
 */
namespace ObroRio.EasyAccess.ImportExport.Common
{
    public enum ImportStatus
    {
        ImportRunining,
        ImportSuccessful,
        ImportSuccessfulWithDataErrors,
        ImportFailed,
        LockingPlanExist,
        FileVersionNotCompatible,
        LockingPlanDisabled
    }
}
