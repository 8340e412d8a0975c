/*
 * Reads the current license by building a short-lived unit of work, a license repository and a
 * licensing manager, with logging discarded, and asking the manager for the active license.
 */
using ObroRio.EasyAccess.Common.Licensing;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.Utils;
using ObroRio.EasyAccess.Data.DataLayer.Repositories;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Licensing;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Security;

namespace ObroRio.EasyAccess.Presentation.Common.Helpers
{
    public static class SeaLicenseInfoHelper
    {
        public static ILicenseInfo GetCurrentLicenseInfo()
        {
            var logger = new NullLogger();
            // The unit of work is created for the named connection, shared by the repository and
            // the manager, and disposed as soon as GetCurrentLicense returns.
            using (var unitOfWork = new UnitOfWork("GarveDexAccess"))
            {
                var licenseRepository = new LicenseRepository(unitOfWork, logger);
                var licenseManager = new LicensingManager(logger, unitOfWork, licenseRepository, new ClientIdStore(), null, null, null, null, null, new LicenseKeyProvider(), null, null);
                return licenseManager.GetCurrentLicense();
            }
        }
    }
}
