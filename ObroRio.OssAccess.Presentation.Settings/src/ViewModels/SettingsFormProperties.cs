/*
 * Holds the editable values of the settings form: title, culture, database folder, medium ID
 * format and application mode. Each value is kept in the base view model's storage rather than in
 * its own field.
 */
using System.Globalization;
using ObroRio.OssAccess.Domain.Core.Entities.Settings;
using ObroRio.OssAccess.Presentation.Common.ViewModels;

namespace ObroRio.OssAccess.Presentation.Settings.ViewModels;

public class SettingsFormProperties : ViewModel
{
    /// <summary>
    /// Every property reads through GetValue and writes through SetValue on the base ViewModel.
    /// </summary>
    public string? Title
    {
        get => GetValue<string?>();
        set => SetValue(value);
    }
    
    public CultureInfo? Culture
    {
        get => GetValue<CultureInfo?>();
        set => SetValue(value);
    }
    
    public string? DatabaseFolder
    {
        get => GetValue<string?>();
        set => SetValue(value);
    }
    
    public MediumIdFormats? MediumIdFormat
    {
        get => GetValue<MediumIdFormats>();
        set => SetValue(value);
    }
    
    public MediumTechnology? ApplicationMode
    {
        get => GetValue<MediumTechnology>();
        set => SetValue(value);
    }
}
