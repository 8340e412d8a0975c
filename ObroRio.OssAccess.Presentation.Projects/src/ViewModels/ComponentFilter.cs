using System.Text.RegularExpressions;
using ImpromptuInterface;
using Microsoft.Extensions.Localization;
using ObroRio.OssAccess.Domain.Core.ValueObjects;
using ObroRio.OssAccess.Domain.Core.Entities.Components;
using ObroRio.OssAccess.Localization.Strings;
using ObroRio.OssAccess.Presentation.Common.ViewModels;
using ObroRio.OssAccess.UI.Duotones.Molecules.InputTypeahead;
using ObroRio.OssAccess.UI.Duotones;
using ObroRio.OssAccess.UI.Duotones.Organism;

namespace ObroRio.OssAccess.Presentation.Projects.ViewModels;

/// <summary>
/// View model for the component filter. All filters are enumerated to avoid Entity Framework
/// dependencies. Filters that filters against non value types are initiated as null. Set filter
/// properties to null to clear them.
/// </summary>
public class ComponentFilter
  : ViewModel
  , IComponentFilter
  , IComponentFilterData
{
	/// <summary>
	/// Initializes a new instance of the <see cref="ComponentFilter"/> class.
	/// </summary>
  /// <param name="localizer">Localizer for the view model.</param>
	public ComponentFilter(
    IStringLocalizer<CommonStrings> localizer)
	{
    // Every component type except None becomes a typeahead item whose display text is the enum
    // name followed by its localized label; a type without a localizer key is looked up under an
    // empty key.
    ComponentTypes = Enum.GetValues<ComponentType>()
      .Where(a => a != ComponentType.None)
      .Select(a => new
      {
        Key = a,
        Image = a.ToIconString(),
        Value = $"{a} {localizer[a.ToLocalizerString() ?? string.Empty]}"
      }.ActLike<IIconTypeaheadItem<ComponentType>>())
      .ToList();
  }

  /// <summary>
  /// Gets a value containing the available component types.
  /// </summary>
  public IEnumerable<IIconTypeaheadItem<ComponentType>> ComponentTypes
  {
    get => GetValue<IEnumerable<IIconTypeaheadItem<ComponentType>>>();
    init => SetValue(value);
  }

  /// <summary>
  /// Gets the door group items.
  /// </summary>
  public IEnumerable<IDoorGroupTypeaheadItem> SiteDoorGroups
  {
    get => GetValue<IEnumerable<IDoorGroupTypeaheadItem>>();
    private set => SetValue(value);
  }

  /// <summary>
  /// Gets or sets a value indicating whether initialized components should displayed.
  /// </summary>
  public bool StatusInitializedFilter
  {
    get => GetValue<bool>();
    set
    {
      // The two status filters are mutually exclusive: turning one on clears the other, while
      // turning one off leaves the other as it is.
      if (value)
      {
        StatusNeutralFilter = false;
      }

      SetValue(value);
    }
  }

  /// <summary>
  /// Gets or sets a value indicating whether not initialized components should displayed.
  /// </summary>
  public bool StatusNeutralFilter
  {
    get => GetValue<bool>();
    set
    {
      // Mirrors the initialized setter so that at most one status filter is on at any time.
      if (value)
      {
        StatusInitializedFilter = false;
      }

      SetValue(value);
    }
  }

  /// <summary>
  /// Gets or sets the component type filter.
  /// </summary>
  public IList<IIconTypeaheadItem<ComponentType>>? ComponentTypesFilter
  {
    get => GetValue<IList<IIconTypeaheadItem<ComponentType>>>();
    set => SetValue(value);
  }

  /// <summary>
  /// Gets or sets the door id filter.
  /// </summary>
  public IList<string>? DoorIdsFilter
  {
    get => GetValue<IList<string>>();
    set => SetValue(value);
	}

  /// <summary>
  /// Gets ot sets the door groups to filter by
  /// </summary>
  public IList<IDoorGroupTypeaheadItem>? DoorGroupsFilter
  {
    get => GetValue<IList<IDoorGroupTypeaheadItem>>();
    set => SetValue(value);
  }

  /// <summary>
  /// Gets the count of the current filters activated.
  /// </summary>
  public int Count
  {
    get => GetValue<int>();
    set => SetValue(value);
  }

  /// <summary>
  /// Perform filtering against the collection of components.
  /// </summary>
  /// <param name="components">Collection of components.</param>
  /// <returns>A filtered collection of components.</returns>
  public IEnumerable<Component> Filter(IReadOnlyCollection<Component> components)
  {
    // Count is the number of active filter categories, not the number of selected values; three
    // selected component types still add only one.
    int count = 0;
    if (StatusInitializedFilter)
    {
      count++;
    }

    if (StatusNeutralFilter)
    {
      count++;
    }

    if (ComponentTypesFilter?.Any() ?? false)
    {
      count++;
    }

    if (DoorGroupsFilter?.Any() ?? false)
    {
      count++;
    }

		if (DoorIdsFilter?.Any() ?? false)
    {
      count++;
    }

    this.Count = count;

		// Filters are OR-combined: a component is kept when it matches any active filter, so
		// adding more filters widens the result rather than narrowing it.
		var result = components
			.Where(component =>
			{
				if (this.StatusInitializedFilter)
				{
					if (component.LastInit is not null)
					{
						return true;
					}
				}

				if (this.StatusNeutralFilter)
				{
					if (component.LastInit == null)
					{
						return true;
					}
				}

				// Empty lists count as inactive, the same as null, so they match nothing here and
				// do not add to the count.
				if (ComponentTypesFilter?.Any() == true
					&& ComponentTypesFilter.Any(a => a.Key == component.ComponentType))
				{
					return true;
				}

				// A component matches when it shares at least one door group id with the selected
				// groups.
				if (DoorGroupsFilter?.Any() == true
					&& DoorGroupsFilter
                        .Select(a => a.Id)
                        .Intersect(component.DoorGroups)
                        .Any())
				{
					return true;
				}

				if (DoorIdsFilter?.Any() == true
					&& DoorIdsFilter.Any(a => TestDoorId(a, component.DoorId)))
				{
					return true;
				}

				return false;
			})
			.ToList();

		// With no active filter every predicate returns false, so the unfiltered input is returned
		// instead of an empty list.
		return count > 0
			? result
			: components;
	}

	/// <summary>
	/// Clears all filters with a single operations
	/// </summary>
	public void Reset()
  {
    this.StatusInitializedFilter = false;
    this.StatusNeutralFilter = false;
    this.ComponentTypesFilter = null;
    this.DoorIdsFilter = null;
    this.DoorGroupsFilter = null;
    this.Count = 0;
  }

    public void DoorGroupIdInputChanged(string? doorGroupInput)
    {
        // A null input resets the suggestions to an empty list.
        if (doorGroupInput is null)
        {
            this.SiteDoorGroups = Enumerable.Empty<IDoorGroupTypeaheadItem>();
            return;
        }

        // Numeric input lists every group with an id at or above the typed value, e.g. "12" offers
        // ids 12, 13 and so on; any other text matches names case-insensitively.
        if (int.TryParse(doorGroupInput, out var doorGroupId))
        {
            this.SiteDoorGroups = this.siteDoorGroupItems.Where(a => a.Id >= doorGroupId);
        }
        else
        {
            this.SiteDoorGroups = this.siteDoorGroupItems
                .Where(a => a.Name?.Contains(doorGroupInput, StringComparison.OrdinalIgnoreCase) == true);
        }
    }

    private static bool TestDoorId(string testValue, int doorId)
	{
		// Each "*" stands for exactly one digit and the pattern is anchored at both ends, e.g.
		// "1*" matches door 12 but not 1 or 123. Other characters are matched literally.
		string expression = "^" + Regex.Escape(testValue.Trim()).Replace("\\*", "\\d") + "$";
		var regex = new Regex(expression);
		return regex.IsMatch(doorId.ToString());
	}


    private IEnumerable<IDoorGroupTypeaheadItem> siteDoorGroupItems = new List<IDoorGroupTypeaheadItem>();

    public void SetSiteDoorGroups(IEnumerable<DoorGroup> siteDoorGroups)
    {
        // The list is materialized so that later typeahead queries do not re-enumerate the
        // caller's sequence.
        this.siteDoorGroupItems = siteDoorGroups
            .Select(a =>  new
            {
                a.Id,
                a.Name,
                a.Description,
            }.ActLike<IDoorGroupTypeaheadItem>())
            .ToList();

        // Clears the visible suggestions, which stay empty until the user types.
        this.DoorGroupIdInputChanged(null);
    }
}
