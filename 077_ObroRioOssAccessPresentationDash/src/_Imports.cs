using System.Net.Http;
using ObroRio.OssAccess.Presentation.Dashboard;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;

namespace ObroRio.OssAccess.Presentation.Dashboard;

/// <summary>
/// Holds the namespace imports shared by this assembly's views and renders nothing itself.
/// </summary>
public class _Imports : ComponentBase
{
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
    }
}
