namespace ObroRio.OssAccess.UI.Components;

/// <summary>
/// A navigation entry registered with the "Navigation" region: the title and the route it opens.
/// </summary>
public record NavigationItem(string Title, string Url);
