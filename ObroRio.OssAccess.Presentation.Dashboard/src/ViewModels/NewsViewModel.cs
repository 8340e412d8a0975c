/*
 * Fetches a news web page for the current culture and turns up to four of its entries into items
 * for the news view. OnParametersSetAsync calls LoadAndParseNews and stores the result in
 * NewsItems. Any load error is logged, and the previous value, null at first, is kept. Titles and
 * subtitles are shortened by Excerpt before being wrapped as INewsItem.
 */
using HtmlAgilityPack;
using ImpromptuInterface;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using ObroRio.OssAccess.Core.Extensions;
using ObroRio.OssAccess.Domain.Models;
using ObroRio.OssAccess.Presentation.Common.ViewModels;
using ObroRio.OssAccess.UI.Duotones.Organism;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;
using System.Web;

namespace ObroRio.OssAccess.Presentation.Dashboard.ViewModels;

public class NewsViewModel : ViewModel
{
    private readonly ILogger<NewsViewModel> logger;
    private readonly IOptions<AppSettings> settings;

    public NewsViewModel(ILogger<NewsViewModel> logger, IOptions<AppSettings> settings)
    {
        this.logger = logger;
        this.settings = settings;
    }

    public IEnumerable<INewsItem>? NewsItems
    {
        get => GetValue<IEnumerable<INewsItem>?>();
        private set => SetValue(value);
    }

    public override async Task OnParametersSetAsync()
    {
        await base.OnParametersSetAsync();

        try
        {
            NewsItems = await LoadAndParseNews();
        }
        catch (Exception ex)
        {
            logger.LogError(ex, "Error on loading sea news.");
        }
    }

    private string Excerpt(string input, int maxLength)
    {
        input = input.Trim();
        if (input.Length > maxLength)
        {
            // The result is exactly maxLength characters including the ellipsis: a 50-character
            // title with maxLength 40 keeps its first 37 characters plus "...". maxLength must be
            // at least 3 for the substring length to be valid.
            return input.Substring(0, maxLength - "...".Length) + "...";
        }
        else
        {
            return input;
        }
    }

    private async Task<IEnumerable<INewsItem>?> LoadAndParseNews()
    {
        var newsList = new List<INewsItem>();

        var languageCode = CultureInfo.DefaultThreadCurrentCulture
            .ValidOrDefault(ApplicationInformation.AvailableWebsiteLanguageCodes).Name;

        // The "{languageCode}" placeholder in the configured URL is replaced by the culture name
        // chosen above.
        var url = settings.Value?.NewsUrl?.Replace("{languageCode}", languageCode);

        var htmlWeb = new HtmlWeb();
        var htmlDoc = await htmlWeb.LoadFromWebAsync(url);

        var newsNodes = htmlDoc.DocumentNode.SelectNodes("//*[@id='boxMainMiddle']//div[@class='row']");
        if (newsNodes != null)
        {
            foreach (var newsNode in newsNodes)
            {
                // A row missing any expected child node or the link's href throws here and is
                // skipped, so one malformed row does not stop the rest.
                try
                {
                    var category = HttpUtility.HtmlDecode(newsNode.SelectSingleNode("div/h6").InnerText);
                    var title = HttpUtility.HtmlDecode(newsNode.SelectSingleNode("div/h2").InnerText);
                    var subtitle = HttpUtility.HtmlDecode(newsNode.SelectSingleNode("div/p[1]").InnerText);
                    var href = newsNode.SelectSingleNode("div/p/a").Attributes["href"].Value;

                    // ActLike wraps the anonymous object in a proxy implementing INewsItem. With a
                    // null base URL, the link is just the relative href.
                    newsList.Add(new { Category = category, Title = Excerpt(title, 40), Subtitle = Excerpt(subtitle, 100), Url = settings.Value?.SeaBaseUrl + href }.ActLike<INewsItem>());

                    if (newsList.Count >= 4) break;
                }
                catch (Exception)
                {
                }
            }
        }

        return newsList;
    }
}
