/*
 * Chooses the capability rules that apply to an electronic medium. Rules for current media are
 * matched on the medium's exact runtime type. Older rules are matched on the key type id of the
 * medium's article. Both lookups scan the injected lazy entries in order, take the first whose
 * metadata matches, and create only that one instance through Value. A medium with no matching
 * entry throws NotSupportedException instead of getting a default.
 */
using System;
using System.Collections.Generic;
using ObroRio.EasyAccess.Data.Model.Media;
using System.Linq;
using ObroRio.EasyAccess.Common.Services.MediaBusinessLogic.BackwardCompatibility;

namespace ObroRio.EasyAccess.Common.Services.MediaBusinessLogic
{
    public class MediaBusinessLogic : IMediaBusinessLogic
    {
        private readonly IEnumerable<Lazy<IFocusProMediumBusinessRules, MediumBusinessRulesMetaData>> mediumBusinessRules;
        private readonly IEnumerable<Lazy<IStandardFocusMediumBusinessRules, MediumBusinessRulesMetaData>> oldMediumBusinessRules;

        public MediaBusinessLogic(IEnumerable<Lazy<IFocusProMediumBusinessRules, MediumBusinessRulesMetaData>> mediumBusinessRules,
            IEnumerable<Lazy<IStandardFocusMediumBusinessRules, MediumBusinessRulesMetaData>> oldMediumBusinessRules)
        {
            this.mediumBusinessRules = mediumBusinessRules;
            this.oldMediumBusinessRules = oldMediumBusinessRules;
        }

        public IStandardFocusMediumBusinessRules StandardAndFocusRules(ElectronicMediumBase medium)
        {
            if (medium == null)
            {
                throw new ArgumentNullException("medium");
            }

            return StandardAndFocusRules(medium.Article.KeyTypeId);
        }

        public IStandardFocusMediumBusinessRules StandardAndFocusRules(int? keyTypeId)
        {
            var rules =
                oldMediumBusinessRules.FirstOrDefault(r => r.Metadata.KeyTypeId.HasValue && r.Metadata.KeyTypeId == keyTypeId);

            if (rules == null)
            {
                throw new NotSupportedException("Unsopported medium key type.");
            }

            return rules.Value;
        }

        public IFocusProMediumBusinessRules Rules(ElectronicMediumBase medium)
        {
            if (medium == null)
            {
                throw new ArgumentNullException("medium");
            }

            var rules =
                mediumBusinessRules.FirstOrDefault(r => r.Metadata.MediumType == medium.GetType());

            if (rules == null)
            {
                throw new NotSupportedException("Unsopported medium type.");
            }

            return rules.Value;
        }

        public IFocusProMediumBusinessRules FocusProRules()
        {
            // The new medium instance serves only as a type key for the lookup and is not kept.
            return Rules(new FocusPlusElectronicMedium());
        }
    }
}
