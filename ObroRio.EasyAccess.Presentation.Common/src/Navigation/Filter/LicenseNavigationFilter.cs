/*
 * Visibility is whatever the supplied predicate returns for context.License. The filter only
 * stores and invokes that delegate.
 */
using System;
using ObroRio.EasyAccess.Common.Licensing;

namespace ObroRio.EasyAccess.Presentation.Common.Navigation.Filter
{
    public class LicenseNavigationFilter : INavigationFilter
    {
        private readonly Func<ILicenseInfo, bool> check;

        public LicenseNavigationFilter(Func<ILicenseInfo, bool> check)
        {
            this.check = check;
        }

        public bool CheckVisible(INavigationFilterContext context)
        {
            return this.check.Invoke(context.License);
        }
    }
}
