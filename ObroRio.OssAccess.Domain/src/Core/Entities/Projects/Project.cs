/*
 * A project identifies its media either by a Legic stamp or by a DesFire AID and key, chosen by
 * Mode. Each Create overload fixes Mode, and ProjectExtensions.GetIdentifier reads it. The Legic
 * stamp is stored right-padded with '0' to twice LegicLaunchDataLength characters. SearchStamp and
 * RemainingSearchStamp are computed rather than stored, and they split the stamp after
 * StampLength*2 characters. Sites can be attached only after the project has a positive Id, and
 * attaching a site writes that Id into the site's ProjectId.
 */
namespace ObroRio.OssAccess.Domain.Core.Entities.Projects;

using LiteDB;
using Models;
using ObroRio.OssAccess.Domain.Core.Entities.Components;
using ObroRio.OssAccess.Domain.Core.Entities.Settings;
using ObroRio.OssAccess.Domain.Core.Entities.Sites;

public class Project : EntityBase<int>
{
    public override int Id { get; protected set; }

    public bool Active { get; set; }

    public string Name { get; private set; }

    public string Location { get; private set; }

    public string Remark { get; private set; }

    public string Stamp { get; private set; }

    /// <summary>
    /// Both values are computed on every read. For StampLength 3 and stamp "AB1200…", SearchStamp
    /// is "AB1200" and RemainingSearchStamp is everything after those six characters.
    /// </summary>
    [BsonIgnore]
    public string SearchStamp => Stamp.GetSearchStamp(StampLength);

    [BsonIgnore]
    public string RemainingSearchStamp => Stamp.GetRemainingSearchStamp(StampLength);

    /// <summary>
    /// Counted in pairs of stamp characters, so the default of 12 selects the first 24 characters
    /// of the padded stamp.
    /// </summary>
    public int StampLength { get; private set; } = 12;

    public int MinStampLength { get; private set; } = 1;

    public DateTime CreatedDate { get; private set; }

    public DateTime UpdatedDate { get; private set; }

    /// <summary>
    /// Not stored. The names the project detail shows the dates by.
    /// </summary>
    [BsonIgnore]
    public DateTime CreationDateTime => CreatedDate;

    /// <summary>
    /// This is never null, because it always returns UpdatedDate.
    /// </summary>
    [BsonIgnore]
    public DateTime? ModificationDateTime => UpdatedDate;

    /// <summary>
    /// The customer's identification of the project; the detail shows each one that is set.
    /// </summary>
    public string ProjectIdentification { get; private set; }

    public string ProjectIdentificationDescription { get; private set; }

    public string ProjectIdentificationCustomerId { get; private set; }

    public string ProjectIdentificationCustomerDescription { get; private set; }

    public string ProjectIdentificationCustomerChange { get; private set; }

    /// <summary>
    /// Only the DesFire overloads set Aid and DesFireKey. For a Legic project, GetIdentifier
    /// ignores them.
    /// </summary>
    public string Aid { get; private set; }
    
    public string DesFireKey { get; private set; }

    /// <summary>
    /// Only Create sets Mode. Neither Update overload changes it.
    /// </summary>
    public MediumTechnology Mode { get; private set; }

    public string HostSystemFilePath { get; private set; }

    public ICollection<Site> Sites { get; private set; } = new List<Site>();

    /// <summary>
    /// PadRight only lengthens the stamp, so a stamp already at or above the full length is stored
    /// unchanged. A null stamp throws here.
    /// </summary>
    public static Project Create(
        string title,
        string stamp,
        int stampLength,
        int minStampLength,
        string location,
        string remark,
        string hostSystemFilePath)
    {
        return new Project()
        {
            Mode = MediumTechnology.Legic,
            Name = title,
            Stamp = stamp.PadRight(ApplicationInformation.LegicLaunchDataLength * 2, '0'),
            StampLength = stampLength,
            MinStampLength = minStampLength,
            Location = location,
            Remark = remark,
            CreatedDate = DateTime.Now,
            UpdatedDate = DateTime.Now,
            HostSystemFilePath = hostSystemFilePath
        };
    }
    
    /// <summary>
    /// Stamp stays null, and StampLength and MinStampLength keep their defaults of 12 and 1.
    /// </summary>
    public static Project Create(
        string title,
        string aid,
        string desFireKey,
        string location,
        string remark,
        string hostSystemFilePath)
    {
        return new Project()
        {
            Mode = MediumTechnology.Desfire,
            Name = title,
            Aid = aid,
            DesFireKey = desFireKey,
            Location = location,
            Remark = remark,
            CreatedDate = DateTime.Now,
            UpdatedDate = DateTime.Now,
            HostSystemFilePath = hostSystemFilePath
        };
    }

    /// <summary>
    /// Each null argument keeps the current value. A new stamp is padded as in Create, and
    /// UpdatedDate is refreshed even if nothing else changes.
    /// </summary>
    public void Update(
        string title = default,
        string stamp = default,
        int? stampLength = default,
        int? minStampLength = default,
        string location = default,
        string remark = default,
        string hostSystemFilePath = default)
    {
        this.Name = title ?? Name;
        this.Stamp = stamp?.PadRight(ApplicationInformation.LegicLaunchDataLength * 2, '0') ?? Stamp;
        this.StampLength = stampLength ?? StampLength;
        this.MinStampLength = minStampLength ?? MinStampLength;
        this.Location = location ?? Location;
        this.Remark = remark ?? Remark;
        this.UpdatedDate = DateTime.Now;
        this.HostSystemFilePath = hostSystemFilePath ?? HostSystemFilePath;
    }
    
    /// <summary>
    /// This follows the same null-keeps-current rule for the DesFire fields. Stamp and the stamp
    /// lengths are left alone.
    /// </summary>
    public void Update(
        string title,
        string aid,
        string desFireKey,
        string location,
        string remark,
        string hostSystemFilePath)
    {
        this.Name = title ?? Name;
        this.Aid = aid ?? Aid;
        this.DesFireKey = desFireKey ?? DesFireKey;
        this.Location = location ?? Location;
        this.Remark = remark ?? Remark;
        this.UpdatedDate = DateTime.Now;
        this.HostSystemFilePath = hostSystemFilePath ?? HostSystemFilePath;
    }

    public void Add(Site site)
    {
        // A site's ProjectId is taken from Id, so an unsaved project with Id 0 would link its
        // sites to no project.
        if (Id <= 0)
        {
            throw new Exception("Invalid project id. A project needs to be stored to the database before adding a site");
        }

        // There is no duplicate check, so adding the same site twice leaves two entries in Sites.
        Sites.Add(site);
        site.ProjectId = Id;
    }

    public void Add(IEnumerable<Site> sites)
    {
        // Id cannot change inside the loop, so either every site is added or the first call throws
        // and none is.
        foreach (var site in sites)
        {
            this.Add(site);
        }
    }

    public bool Remove(IEnumerable<Site> sites)
    {
        var result = false;
        foreach (var site in sites)
        {
            // The non-short-circuit |= keeps removing after the first hit, and the result is true
            // if any site was removed.
            result |= this.Remove(site);
        }

        return result;
    }

    public bool Remove(Site site)
    {
        // Sites are matched by Id, not by reference. The stored instance is the one removed, only
        // the first match goes, and its ProjectId is not reset.
        var siteEntity = Sites.FirstOrDefault(a => a.Id == site.Id);
        if (siteEntity != default)
        {
            Sites.Remove(siteEntity);
            return true;
        }

        return false;
    }
}
