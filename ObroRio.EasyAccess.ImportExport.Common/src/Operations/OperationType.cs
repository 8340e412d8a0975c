/*
 * Names each kind of import operation. The importers' registers map uses these values as keys, so
 * each operation type gets its own register.
 */
namespace ObroRio.EasyAccess.ImportExport.Common.Operations
{
    public enum OperationType
    {
        LockingPlan,
        ConceptPosition,
        Matrix,
        Designation,
        MediumTimeProfile,
        Medium,
        InitializationMedium,
        MechanicalComponent,
        ComponentTimeProfile,
        Calendar,
        ElectronicComponent,
        EntryPoint,
        Person,
        RightsList,
        ScList,
        UiuDevice,
        VntDevice,
        Job
    }
}
