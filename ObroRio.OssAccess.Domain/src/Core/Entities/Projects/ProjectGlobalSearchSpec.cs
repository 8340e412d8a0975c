/*
 * Matches projects whose name, stored stamp or location contains the search string, ignoring case.
 */
namespace ObroRio.OssAccess.Domain.Core.Entities.Projects;

using System.Linq.Expressions;

public class ProjectGlobalSearchSpec : SpecificationBase<Project>
{
    private readonly string searchString;

    public ProjectGlobalSearchSpec(string searchString)
    {
        this.searchString = searchString;
    }

    /// <summary>
    /// searchString must be non-null because its Length is read first. An empty string matches no
    /// project. The stamp is searched in its padded stored form.
    /// </summary>
    public override Expression<Func<Project, bool>> SpecExpression => project =>
        searchString.Length > 0 &&
        (
            project.Name != null && project.Name.Contains(searchString, StringComparison.OrdinalIgnoreCase) ||
            project.Stamp != null && project.Stamp.Contains(searchString, StringComparison.OrdinalIgnoreCase) ||
            project.Location != null && project.Location.Contains(searchString, StringComparison.OrdinalIgnoreCase)
        );
}
