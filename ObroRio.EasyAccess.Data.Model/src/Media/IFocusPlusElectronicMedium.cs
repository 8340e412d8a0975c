/*
 * Adds four members to a standard-use electronic medium: contactless technology as text, an
 * optional auto-update distance, a killed flag and an optional validation expiry.
 */
using System;

namespace ObroRio.EasyAccess.Data.Model.Media
{
    public interface IFocusPlusElectronicMedium : IStandardUseElectronicMedium, IElectronicMediumBase, IMedium, IEntityWithLockingPlan<int>, IEntity<int>
    {
        string ContactLessTechnology { get; set; }
        int? AutoUpdateDistance { get; set; }
        bool IsKilled { get; set; }
        DateTime? ValidationExpiry { get; set; }
    }
}
