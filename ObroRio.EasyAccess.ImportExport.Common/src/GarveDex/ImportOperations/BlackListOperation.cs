/*
 * Imports blacklist entries that record which electronic media are denied on which electronic
 * components. The serializer returns entries keyed by cylinder code, each holding medium codes.
 * Both kinds of code are turned into database ids through the shared entity cache. Every matched
 * pair becomes one ElectronicComponentDeniedMedium row, and all rows are inserted in one save.
 */
using ObroRio.EasyAccess.Common.Core.Exceptions;
using ObroRio.EasyAccess.Data.DataLayer.UnitOfWorks;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.Model.Import;
using ObroRio.EasyAccess.Data.Model.Media;
using ObroRio.EasyAccess.ImportExport.Common.Operations.Import.Common;
using ObroRio.EasyAccess.ImportExport.Common.Registers;
using ObroRio.EasyAccess.ImportExport.Common.Serializers.Components;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace ObroRio.EasyAccess.ImportExport.Common.GarveDex.ImportOperations
{
    internal class BlackListOperation : BaseOperation
    {
        public BlackListOperation(
            IOperationRegister register,
            IImportOperationServiceProvider serviceProvider
        )
            : base(register, serviceProvider)
        {
        }

        protected override void Executing(XElement element)
        {
            var serializer = ResolveSerializer<IBlackListXmlSerializer>();
            var systemsElm = element.Element(serializer.CollectionElementName);
            // A missing collection element or an empty blacklist ends the operation without
            // changing Counter or FailedCounter.
            if (systemsElm == null)
                return;

            var blacklists = serializer.ReadBlackList(systemsElm);
            if (!blacklists.Any())
                return;

            var cachedComponents = EntityCache.GetRecords<ElectronicComponent>().Select(c => new { Id = c.Id, CylinderCode = c.CylinderCode }).ToDictionary(v => v.CylinderCode, v => v.Id);
            var cachedMedia = EntityCache.GetRecords<Medium>().OfType<ElectronicMediumBase>().Select(m => new { Id = m.Id, MediumCode = m.MediumCode }).ToDictionary(v => v.MediumCode, v => v.Id);

            var entries = new List<ElectronicComponentDeniedMedium>();

            // Only components already in the cache are checked, so blacklist entries for unknown
            // cylinder codes are dropped.
            foreach (var component in cachedComponents)
            {
                if (blacklists.ContainsKey(component.Key))
                {
                    // Join keeps only the medium codes found in the cache. For example, an entry
                    // listing two codes of which only one is cached yields one row, and a code
                    // listed twice yields two rows.
                    var data = blacklists[component.Key].Join(cachedMedia, mc => mc, m => m.Key, (mc, m) => new ElectronicComponentDeniedMedium() { ElectronicComponentId = component.Value, MediumId = m.Value });
                    entries.AddRange(data);
                }
            }

            // All rows go in one save, so a single failure counts every entry as failed.
            try
            {
                using (var ctx = CreateUnitOfWork())
                {
                    ctx.BulkInsert(entries);
                    ctx.SaveChanges();
                }

                Counter = entries.Count;
            }
            catch (Exception ex)
            {
                Register.OnFailure(ex);
                FailedCounter = entries.Count;
            }
        }
    }
}
