namespace ObroRio.OssAccess.UI.Duotones.Molecules.Modales;

/// <summary>
/// A message: title and text are localization keys, as in ConfirmContent.
/// </summary>
public class MessageContent : ConfirmContent
{
}

/// <summary>
/// A modal content with a fixed title and text, each a localization key named after the content,
/// e.g. "ComponentSearchTitle" and "ComponentSearchText".
/// </summary>
public abstract class FixedMessageContent : ConfirmContent
{
    protected abstract string Key { get; }

    protected override void OnParametersSet()
    {
        Title ??= Key + "Title";
        Message ??= Key + "Text";
        base.OnParametersSet();
    }
}

public class ComponentSearchContent : FixedMessageContent
{
    protected override string Key => "ComponentSearch";
}

public class ComponentSearchErrorContent : FixedMessageContent
{
    protected override string Key => "ComponentSearchError";
}

public class MediumSearchContent : FixedMessageContent
{
    protected override string Key => "MediumSearchDialog";
}

public class WrongMediumContent : FixedMessageContent
{
    protected override string Key => "WrongMedium";
}

public class LegicLaunchContent : FixedMessageContent
{
    protected override string Key => "LegicLaunchDialog";
}

public class LegicLaunchErrorContent : FixedMessageContent
{
    protected override string Key => "LegicLaunchError";
}

public class UpdateContent : FixedMessageContent
{
    protected override string Key => "UpdateRunning";
}

public class UpdateApplicationContent : FixedMessageContent
{
    protected override string Key => "UpdateApplicationRunning";
}

public class UpdateErrorContent : FixedMessageContent
{
    protected override string Key => "UpdateError";
}
