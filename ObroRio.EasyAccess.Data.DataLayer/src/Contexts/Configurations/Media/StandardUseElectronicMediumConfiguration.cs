/*
 * Maps StandardUseElectronicMedium as the Electronic kind in the shared Media.Medium table and
 * names the columns for its own flags and for the date and active flag inside StartDate and
 * EndDate. Each column name comes from MediumDbMapping.DbColumnName, which is given the same
 * property expression, so every column name stays tied to one property.
 */
using System;
using System.Data.Entity.ModelConfiguration;
using ObroRio.EasyAccess.Data.DataLayer.Contexts.Mappings.Media;
using ObroRio.EasyAccess.Data.Model.Media;

namespace ObroRio.EasyAccess.Data.DataLayer.Contexts.Configurations.Media
{
    internal class StandardUseElectronicMediumConfiguration
        : EntityTypeConfiguration<StandardUseElectronicMedium>
    {
        public StandardUseElectronicMediumConfiguration()
        {
            Map(m =>
            {
                m.ToTable("Medium", "Media");
                m.Requires("MediaKind").HasValue("Electronic");
            });

            // The generic type argument must match the property's type, bool here, or the
            // expression passed to DbColumnName will not compile.
            Property(m => m.HasCommunicationFunction)
                .HasColumnName(
                    MediumDbMapping.DbColumnName<StandardUseElectronicMedium, bool>(
                        m => m.HasCommunicationFunction));

            // StartDate is a nested value whose members each get their own column; as the type
            // arguments show, Date is a nullable DateTime and IsActive a nullable bool.
            Property(m => m.StartDate.Date)
                .HasColumnName(
                    MediumDbMapping.DbColumnName<StandardUseElectronicMedium, DateTime?>(
                        m => m.StartDate.Date));

            Property(m => m.StartDate.IsActive)
                .HasColumnName(
                    MediumDbMapping.DbColumnName<StandardUseElectronicMedium, bool?>(
                        m => m.StartDate.IsActive));

            // EndDate follows the same pattern as StartDate and gets two columns of its own.
            Property(m => m.EndDate.Date)
                .HasColumnName(
                    MediumDbMapping.DbColumnName<StandardUseElectronicMedium, DateTime?>(
                        m => m.EndDate.Date));

            Property(m => m.EndDate.IsActive)
                .HasColumnName(
                    MediumDbMapping.DbColumnName<StandardUseElectronicMedium, bool?>(
                        m => m.EndDate.IsActive));

            // These columns sit in a table shared with other media kinds, so rows of those kinds
            // leave them empty.
            Property(m => m.ValidationActive)
                .HasColumnName(
                    MediumDbMapping.DbColumnName<StandardUseElectronicMedium, bool>(
                        m => m.ValidationActive));

            Property(m => m.DoesCollectEvents)
                .HasColumnName(
                    MediumDbMapping.DbColumnName<StandardUseElectronicMedium, bool>(
                        m => m.DoesCollectEvents));

            Property(m => m.DoesCollectBatteryStatus)
                .HasColumnName(
                    MediumDbMapping.DbColumnName<StandardUseElectronicMedium, bool>(
                        m => m.DoesCollectBatteryStatus));
        }
    }
}
