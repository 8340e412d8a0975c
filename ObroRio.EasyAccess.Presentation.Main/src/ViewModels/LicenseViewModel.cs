/*
 * Read-only wrapper that exposes a license's key, client id and client name for binding.
 */
using System;
using ObroRio.EasyAccess.Data.Model.Licensing;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;

namespace ObroRio.EasyAccess.Presentation.Main.ViewModels
{
    public class LicenseViewModel : EntityViewModel<License>
    {
        public LicenseViewModel(License entity)
        {
            // SetEntity supplies the Entity that every property reads from, so values follow the
            // wrapped License object.
            SetEntity(entity);
        }

        public string LicenseKey
        {
            get
            {
                return Entity.LicenseKey;
            }
        }

        public Guid ClientId
        {
            get
            {
                return Entity.ClientId;
            }
        }

        public string ClientName
        {
            get
            {
                return Entity.ClientName;
            }
        }
    }
}
