/*
 * Maps FocusPlusElectronicMedium into the shared Medium table of the Media schema. Rows of this
 * type are told apart by the MediaKind column holding "ElectronicFocusPlus". All names come from
 * MediumDbMapping.
 */
using System.Data.Entity.ModelConfiguration;
using ObroRio.EasyAccess.Data.DataLayer.Contexts.Mappings.Media;
using ObroRio.EasyAccess.Data.Model.Media;

namespace ObroRio.EasyAccess.Data.DataLayer.Contexts.Configurations.Media
{
    class FocusPlusElectronicMediumConfiguration : EntityTypeConfiguration<FocusPlusElectronicMedium>
    {
        public FocusPlusElectronicMediumConfiguration()
        {
            Map(m =>
            {
                m.ToTable(MediumDbMapping.MediumTable, MediumDbMapping.Schema);
                m.Requires(MediumDbMapping.MediaColumnDiscriminator)
                 .HasValue(MediumDbMapping.MediaDiscriminatorElectronicFocusPlus);
            });
            // The column name is looked up through MediumDbMapping, which resolves it to
            // "AutoUpdateDistance". A property missing from that lookup would yield an empty
            // string.
            Property(m => m.AutoUpdateDistance).HasColumnName(MediumDbMapping.DbColumnName<FocusPlusElectronicMedium, int?>(m => m.AutoUpdateDistance));
        }
    }
}
