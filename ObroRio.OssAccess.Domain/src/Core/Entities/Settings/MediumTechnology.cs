/*
 * The medium kinds a project's Mode can select: Legic or DesFire.
 */
namespace ObroRio.OssAccess.Domain.Core.Entities.Settings;

public enum MediumTechnology
{
    Legic,
    Desfire
}
