/*
 * Holds the editable description text of a component for the description edit form.
 */
using ObroRio.OssAccess.Presentation.Common.ViewModels;

namespace ObroRio.OssAccess.Presentation.Projects.ViewModels;

public class ComponentDescriptionFormProperty : ViewModel
{
    public string Description
    {
        get => GetValue<string>();
        set => SetValue(value);
    }
}
