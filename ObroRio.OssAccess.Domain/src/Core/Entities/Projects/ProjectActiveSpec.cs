/*
 * Finds active projects whose identity matches a medium. Legic media match either the exact stored
 * stamp and StampLength, or a prefix of stampLength*2 characters. DesFire media match the AID and
 * the key. Any other medium matches nothing.
 */
namespace ObroRio.OssAccess.Domain.Core.Entities.Projects;

using System.Linq.Expressions;
using ObroRio.OssAccess.Domain.Models;
using ObroRio.OssAccess.Domain.Devices.Models;

public class  ProjectActiveSpec : SpecificationBase<Project>
{
    private readonly Identifier identifier;
    private readonly int stampLength;
    private readonly bool exactStamp;

    public ProjectActiveSpec(Identifier identifier, int stampLength, bool exactStamp = true)
    {
        this.identifier = identifier;
        this.stampLength = stampLength;
        this.exactStamp = exactStamp;
    }

    /// <summary>
    /// The length guards come before Substring in the &amp;&amp; chain, so short stamps fail the
    /// test instead of throwing. With stampLength 2, the first 4 characters are compared, and a
    /// project with StampLength 3 still qualifies.
    /// </summary>
    public override Expression<Func<Project, bool>> SpecExpression => project => identifier.IsLegic
        ? exactStamp
            ? project.Active &&
              project.Stamp == identifier.Identity && project.StampLength == stampLength

            : stampLength <= ApplicationInformation.LegicLaunchDataLength &&
              stampLength * 2 <= identifier.Identity.Length &&
              stampLength * 2 <= project.Stamp.Length &&
              project.Active &&
              project.Stamp.Substring(0, stampLength * 2) == identifier.Identity.Substring(0, stampLength * 2) &&
              project.StampLength >= stampLength
        : identifier.IsDesfire
            ? project.Active && project.Aid == identifier.Identity && project.DesFireKey == identifier.Key
        : false;
}
