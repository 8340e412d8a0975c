/*
 * The two display formats for medium ids: decimal or hexadecimal.
 */
namespace ObroRio.OssAccess.Domain.Core.Entities.Settings;

public enum MediumIdFormats
{
    Decimal,
    Hexadecimal
}
