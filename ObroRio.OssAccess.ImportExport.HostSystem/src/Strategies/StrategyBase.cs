/*
 * Keeps validators in the order added; GetValidators returns the list itself as a read-only view,
 * so later additions show in it.
 */
using ObroRio.OssAccess.ImportExport.HostSystem.Validators;

namespace ObroRio.OssAccess.ImportExport.HostSystem.Strategies;

internal abstract class StrategyBase
{
    private readonly List<IValidator> validators = [];

    public void AddValidator(IValidator validator)
    {
        validators.Add(validator);
    }

    public IReadOnlyList<IValidator> GetValidators()
    {
        return validators;
    }
}
