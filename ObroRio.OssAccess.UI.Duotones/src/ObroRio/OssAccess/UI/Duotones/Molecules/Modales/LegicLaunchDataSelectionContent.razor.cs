/*
 * Shows a localized heading, a description and a drop-down of the Stamps strings, and keeps the
 * chosen stamp in value. On initialisation it registers its own SubmitCommand with the shared
 * modal submit command. A primary button such as ModalActions then closes the modal with Ok
 * carrying the selected stamp. Dispose unregisters the command again, so it stops reacting once
 * the component is gone.
 */
using Blazored.Modal;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Prism.Commands;
using ObroRio.OssAccess.Domain.Core.Entities;
using ObroRio.OssAccess.Localization.Strings;
using ObroRio.OssAccess.UI.Duotones.Atoms;
using ObroRio.OssAccess.UI.Duotones.Commands;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ObroRio.OssAccess.UI.Duotones.Molecules.Modales;

public class LegicLaunchDataSelectionContent : ComponentBase, IDisposable
{
	[CascadingParameter] private BlazoredModalInstance BlazoredModal { get; set; } = default!;
	[Parameter] public IEnumerable<string> Stamps { get; set; } = default!;
	[Inject] private IModalApplicationCommands modalApplicationCommands { get; set; } = default!;
	[Inject] private IStringLocalizer<CommonStrings> localizer { get; set; } = default!;
	
	/// <summary>
	/// This is the selected stamp, bound two-way to the select. It is null when Stamps is null or
	/// empty.
	/// </summary>
	private string value = default!;
	private DelegateCommand SubmitCommand = default!;
	public void Dispose()
	{
		modalApplicationCommands.SubmitCommand.UnregisterCommand(SubmitCommand);
	}
	protected override void OnInitialized()
	{
		// The lambda reads value when the command executes, so the modal closes with the user's
		// latest pick. Without a cascading modal instance it does nothing.
		SubmitCommand = new(() => BlazoredModal?.CloseAsync(Blazored.Modal.Services.ModalResult.Ok(value)));
		modalApplicationCommands.SubmitCommand.RegisterCommand(SubmitCommand);
		base.OnInitialized();
	}
	protected override void OnParametersSet()
	{
		// This runs each time parameters are set, so the selection then resets to the first stamp;
		// for example, ["A","B"] selects "A".
		value = Stamps?.FirstOrDefault()!;
		base.OnParametersSet();
	}
	protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
	{
		{
			{
				__builder.OpenElement(0, "h2");
				__builder.AddContent(1, (string)localizer["LegicLaunchDataSectionTitle"]);
				__builder.CloseElement();
			} 
		}
		__builder.AddMarkupContent(2, "\r\n");
		{
			{
				__builder.OpenElement(3, "p");
				__builder.AddContent(4, (string)localizer["LegicLaunchDataSectionDescription"]);
				__builder.CloseElement();
			} 
		}
		__builder.AddMarkupContent(5, "\r\n\r\n");
		{
			{
				__builder.OpenElement(6, "div");
				__builder.AddAttribute(7, "class", "select-wrapper");
				{
					__builder.OpenElement(8, "select");
					__builder.AddAttribute(9, "class", "select");
					__builder.AddAttribute(10, "value", Microsoft.AspNetCore.Components.BindConverter.FormatValue(value));
					__builder.AddAttribute(11, "onchange", Microsoft.AspNetCore.Components.EventCallback.Factory.CreateBinder<string>(this, __value => value = __value, value));
					__builder.SetUpdatesAttributeName("value");
					foreach (var stamp in Stamps ?? Enumerable.Empty<string>())
					{
						{
							__builder.OpenElement(12, "option");
							// Each option is keyed by its stamp text. Duplicate stamp strings
							// would produce duplicate sibling keys, which Blazor rejects with an
							// exception.
							__builder.SetKey(stamp);
							__builder.AddContent(13, stamp);
							__builder.CloseElement();
						}
					}
					__builder.CloseElement();
				}
				__builder.AddMarkupContent(14, "\r\n    ");
				{
					__builder.OpenComponent<Svg>(15);
					__builder.AddAttribute(16, "Type", (object?)"icon");
					__builder.AddAttribute(17, "Name", (object?)Icons.Chevron);
					__builder.CloseComponent();
				}
				__builder.CloseElement();
			} 
		}
	}
}
