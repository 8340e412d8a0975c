using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace ObroRio.OssAccess.Presentation.Settings
{
	/// <summary>
	/// The empty render tree means this component renders nothing.
	/// </summary>
	public class _Imports : ComponentBase
	{
		protected override void BuildRenderTree(RenderTreeBuilder __builder)
		{
		}
	}
}
