using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace ObroRio.OssAccess.Presentation.GlobalSearch;

public class _Imports : ComponentBase
{
    /// <summary>
    /// Renders nothing; this type only carries the shared imports for the Razor files in this
    /// namespace.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
    }
}
