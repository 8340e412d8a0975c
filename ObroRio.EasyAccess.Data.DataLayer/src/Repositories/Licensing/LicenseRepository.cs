/*
 * Looks up a single license either by the client GUID or by the license key string, reading
 * through the inherited All query; every other create, read, update and delete operation comes
 * from the generic base repository keyed by int.
 */
namespace ObroRio.EasyAccess.Data.DataLayer.Repositories.Licensing
{
    using System;
    using System.Data.Entity;
    using System.Linq;
    using Model.Licensing;

    /// <summary>
    /// Represents repository to License entities
    /// </summary>
    public class LicenseRepository : Repository<License, int>, ILicenseRepository
    {
        public LicenseRepository(IUnitOfWork unitOfWork, Utility.Logging.ILogger logger) : base(unitOfWork, logger)
        {
        }

        public License GetLicenseByClientId(Guid clientId)
        {
            // FirstOrDefault yields null when no license matches, and with several matches it
            // takes the first without any ordering applied.
            return All.FirstOrDefault(l => l.ClientId == clientId);
        }

        public License GetLicenseByLicenseKey(string licenseKey)
        {
            return All.FirstOrDefault(l => l.LicenseKey == licenseKey);
        }
    }
}
