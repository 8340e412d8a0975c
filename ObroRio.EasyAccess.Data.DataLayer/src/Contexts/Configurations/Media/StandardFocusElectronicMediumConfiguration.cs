/*
 * Maps StandardFocusElectronicMedium into the shared Media.Medium table, using the MediaKind value
 * ElectronicStandardFocus, which differs from the plain Electronic value, to tell its rows apart.
 */
using System.Data.Entity.ModelConfiguration;
using ObroRio.EasyAccess.Data.Model.Media;

namespace ObroRio.EasyAccess.Data.DataLayer.Contexts.Configurations.Media
{    
    internal class StandardFocusElectronicMediumConfiguration : EntityTypeConfiguration<StandardFocusElectronicMedium>
    {
        public StandardFocusElectronicMediumConfiguration()
        {
            Map(m =>
            {
                m.ToTable("Medium",
                    "Media");
                m.Requires("MediaKind").HasValue("ElectronicStandardFocus");
            });            
        }
    }
}
