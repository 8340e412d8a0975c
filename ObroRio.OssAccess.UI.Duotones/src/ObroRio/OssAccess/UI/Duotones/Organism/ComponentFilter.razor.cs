/*
 * Keeps the filter panel's selections on the shared DataContext object. Each select handler
 * creates its list on DataContext the first time it is needed, then adds the item only if the list
 * does not already contain it; the matching remove handler takes the item back out. A null item or
 * a null DataContext makes a select handler do nothing. Close, reset and apply are left to the
 * parent through callbacks, and typed site door group text is passed up through
 * SiteDoorGroupInputChanged. After each render, tooltips are set up through JavaScript interop
 * when a runtime is injected.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using Microsoft.Extensions.Localization;
using ObroRio.OssAccess.Localization.Strings;
using ObroRio.OssAccess.UI.Duotones.Atoms;
using ObroRio.OssAccess.UI.Duotones.Molecules;
using ObroRio.OssAccess.UI.Duotones.Molecules.InputTypeahead;
using ObroRio.OssAccess.Domain.Core.Entities.Components;

namespace ObroRio.OssAccess.UI.Duotones.Organism
{
    public partial class ComponentFilter : ComponentBase
    {
        private string doorId = "";
        private List<Tuple<ComponentType, string, string>> SelectedComponentTypes = new();
        private List<IDoorGroupTypeaheadItem> SelectedDoorGroups = new();

        [Parameter]
        public IComponentFilterData? DataContext { get; set; }

        [Parameter]
        public RenderFragment? StatusInputTemplate { get; set; }

        [Parameter]
        public RenderFragment? ComponentTypeInputTemplate { get; set; }

        [Parameter]
        public RenderFragment? DoorIdInputTemplate { get; set; }

        [Parameter]
        public RenderFragment? DoorGroupInputTemplate { get; set; }

        [Parameter]
        public EventCallback CloseFilter { get; set; }

        [Parameter]
        public EventCallback ResetFilter { get; set; }

        [Parameter]
        public EventCallback ApplyFilter { get; set; }

        [Parameter]
        public EventCallback<string> SiteDoorGroupInputChanged { get; set; }

        /// <summary>
        /// Runs after every render, not just the first, so tooltips on elements added by later
        /// renders are set up as well; it skips interop when no IJSRuntime is injected.
        /// </summary>
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (jsRuntime != null)
            {
                await jsRuntime.InvokeVoidAsync(InteropFunctions.InitTooltips);
            }

            await base.OnAfterRenderAsync(firstRender);
        }

        private void OnComponentTypeSelected(IIconTypeaheadItem<ComponentType> item)
        {
            if (item == null || DataContext == null)
            {
                return;
            }

            // Creates the list on first use so the Contains and Add below never see null; later
            // calls keep the existing list.
            DataContext.ComponentTypesFilter ??= new List<IIconTypeaheadItem<ComponentType>>();

            // Contains compares with the item's equality, so picking the same type twice leaves
            // one entry.
            if (!DataContext.ComponentTypesFilter.Contains(item))
            {
                DataContext.ComponentTypesFilter.Add(item);
            }
        }

        private void RemoveComponentType(IIconTypeaheadItem<ComponentType> item)
        {
            DataContext?.ComponentTypesFilter!.Remove(item);
        }

        /// <summary>
        /// Public, unlike the other handlers, but follows the same rules: a null item or
        /// DataContext is ignored, and an id equal to one already listed is not added again.
        /// </summary>
        public void OnDoorIdSelected(string item)
        {
            if (item == null || DataContext == null)
            {
                return;
            }

            DataContext.DoorIdsFilter ??= new List<string>();

            if (!DataContext.DoorIdsFilter.Contains(item))
            {
                DataContext.DoorIdsFilter.Add(item);
            }
        }

        private void RemoveDoorId(string item)
        {
            DataContext?.DoorIdsFilter!.Remove(item);
        }

        private void OnDoorGroupSelected(IDoorGroupTypeaheadItem item)
        {
            if (item == null || DataContext == null)
            {
                return;
            }

            DataContext.DoorGroupsFilter ??= new List<IDoorGroupTypeaheadItem>();

            if (!DataContext.DoorGroupsFilter.Contains(item))
            {
                DataContext.DoorGroupsFilter.Add(item);
            }
        }

        private void RemoveDoorGroup(IDoorGroupTypeaheadItem item)
        {
            DataContext?.DoorGroupsFilter!.Remove(item);
        }

        /// <summary>
        /// Forwards the typed text unchanged to the parent's callback; this component does no
        /// searching of its own.
        /// </summary>
        private async Task OnSiteDoorGroupInputChanged(string input)
        {
            await SiteDoorGroupInputChanged.InvokeAsync(input);
        }

        [Inject]
        private IJSRuntime? jsRuntime { get; set; }

        [Inject]
        private IStringLocalizer<ObroRio.OssAccess.Localization.Strings.CommonStrings> localizer { get; set; } = null!;
    }
}
