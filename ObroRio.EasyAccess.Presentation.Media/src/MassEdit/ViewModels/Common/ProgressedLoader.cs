/*
 * Fetches per-medium data for a medium code range in fixed-size pages and reports progress as each
 * page completes. Each public method walks the range from the minimum code in steps of pageSize
 * and merges each page's dictionary into the running result. Progress is scaled linearly into the
 * caller's from-to percent band. LoadAllowedComponents and LoadAccessProfiles report the start and
 * end of the band explicitly, while LoadDeniedComponents reports only after each page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObroRio.EasyAccess.Data.ReadStore.Media.MassEdit;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;
using ObroRio.EasyAccess.Data.ReadStore.Media.MassEdit.FocusPro;

namespace ObroRio.EasyAccess.Presentation.Media.MassEdit.ViewModels.Common
{
    internal static class ProgressedLoader
    {
        public static Dictionary<int, int[]> LoadAllowedComponents(IAllowedComponentsQuery query, int lockingPlanId, int minMediumCode, int maxMediumCode, int pageSize, int fromProgressPercent, int toProgressPercent, IIsBusyService busyService)
        {
            busyService.SetProgressPercent(fromProgressPercent);
            // pageSize must be positive, or this divides by zero. Codes 1 to 250 with pageSize 100
            // give 249 / 100 + 1 = 3 pages, covering 1-100, 101-200 and 201-300. When max is below
            // min, no page is fetched and the result is empty.
            var totalPages = (maxMediumCode - minMediumCode) / pageSize + 1;
            var processedCode = minMediumCode;
            var currentPage = 0;
            var dictionary = new Dictionary<int, int[]>();
            while (processedCode <= maxMediumCode)
            {
                var intermediateDictionary = query.GetAllowedComponents(lockingPlanId, processedCode, processedCode + pageSize - 1);
                // Keys must not repeat across pages. Union compares whole pairs and the arrays
                // compare by reference, so a key seen twice reaches ToDictionary twice and throws
                // ArgumentException.
                dictionary = dictionary.Union(intermediateDictionary).ToDictionary(v => v.Key, v => v.Value);
                processedCode += pageSize;
                currentPage++;
                // When max is not below min, the loop runs exactly totalPages times, so the last
                // page reports toProgressPercent.
                var progress = CalculateProgress(fromProgressPercent, toProgressPercent, currentPage, totalPages);
                busyService.SetProgressPercent(progress);
            }
            busyService.SetProgressPercent(toProgressPercent);
            return dictionary;
        }

        public static Dictionary<int, int[]> LoadDeniedComponents(IDeniedComponentsQuery query, int lockingPlanId, int minMediumCode, int maxMediumCode, int pageSize, int fromProgressPercent, int toProgressPercent, IIsBusyService busyService)
        {
            var totalPages = (maxMediumCode - minMediumCode) / pageSize + 1;
            var processedCode = minMediumCode;
            var currentPage = 0;
            var dictionary = new Dictionary<int, int[]>();
            while (processedCode <= maxMediumCode)
            {
                var intermediateDictionary = query.GetDeniedComponents(lockingPlanId, processedCode, processedCode + pageSize - 1);
                dictionary = dictionary.Union(intermediateDictionary).ToDictionary(v => v.Key, v => v.Value);
                processedCode += pageSize;
                currentPage++;
                var progress = CalculateProgress(fromProgressPercent, toProgressPercent, currentPage, totalPages);
                busyService.SetProgressPercent(progress);
                busyService.SetProgressPercent(progress);
            }
            return dictionary;
        }

        public static Dictionary<int, int[]> LoadAccessProfiles(IAccessProfilesQuery query, int lockingPlanId, int minMediumCode, int maxMediumCode, int pageSize, int fromProgressPercent, int toProgressPercent, IIsBusyService busyService)
        {
            busyService.SetProgressPercent(fromProgressPercent);
            var totalPages = (maxMediumCode - minMediumCode) / pageSize + 1;
            var processedCode = minMediumCode;
            var currentPage = 0;
            var dictionary = new Dictionary<int, int[]>();
            while (processedCode <= maxMediumCode)
            {
                var intermediateDictionary = query.GetAccessProfiles(lockingPlanId, processedCode, processedCode + pageSize - 1);
                dictionary = dictionary.Union(intermediateDictionary).ToDictionary(v => v.Key, v => v.Value);
                processedCode += pageSize;
                currentPage++;
                var progress = CalculateProgress(fromProgressPercent, toProgressPercent, currentPage, totalPages);
                busyService.SetProgressPercent(progress);
            }
            busyService.SetProgressPercent(toProgressPercent);
            return dictionary;
        }

        private static int CalculateProgress(int fromProgressPercent, int toProgressPercent, int page, int pagesCount)
        {
            // Casting to decimal before multiplying avoids integer division. Going from 20 to 60
            // over 3 pages gives 33, 47 and 60. Math.Round on decimal rounds halves to even, so
            // 2.5 becomes 2.
            return fromProgressPercent + (int)Math.Round((decimal)(toProgressPercent - fromProgressPercent) * page / pagesCount);
        }
    }
}
