/*
 * Queries licenses as a whole; the two lookups, by client Guid or by license key string, each
 * return a single License.
 */
using System;
using System.Linq;
using ObroRio.EasyAccess.Data.Model.Licensing;

namespace ObroRio.EasyAccess.Data.DataLayer.Repositories.Licensing
{
    public interface ILicenseRepository : IRepository<License, int>
    {
        IQueryable<License> All { get; }
        License GetLicenseByClientId(Guid clientId);
        License GetLicenseByLicenseKey(string licenseKey);
    }
}
