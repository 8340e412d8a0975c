/*
 * Specializes the FocusPro time profile serializer for component profiles. It overrides the
 * element and collection names and the factory that creates each empty profile, whose concrete
 * type depends on the active philosophy.
 */
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Data.Model.TimeProfiles;
using ObroRio.EasyAccess.Data.Model.TimeProfiles.StandardAndFocus;
using System.Collections.ObjectModel;
using System.Xml.Linq;

namespace ObroRio.EasyAccess.ImportExport.Common.Serializers.TimeProfiles
{
    public class ComponentFocusProTimeProfileXmlSerializer : FocusProTimeProfileXmlSerializer, IComponentFocusProTimeProfileXmlSerializer
    {
        private readonly XName xElementName = XName.Get("FocusProCompTimeProfile", Namespace);
        private readonly XName xCollectionElementName = XName.Get("FocusProCompTimeProfiles", Namespace);

        public override XName ElementName { get { return xElementName; } }

        public override XName CollectionElementName { get { return xCollectionElementName; } }

        protected override TimeProfile CreateTimeProfile()
        {
            TimeProfile timeProfile;

            // Standard and Focus both produce a StandardAndFocusComponentTimeProfile; any other
            // philosophy value falls through to FocusProComponentTimeProfile.
            if (ActivePhilosophy == Philosophy.Standard || ActivePhilosophy == Philosophy.Focus)
            {
                timeProfile = new StandardAndFocusComponentTimeProfile();
            }
            else
            {
                timeProfile = new FocusProComponentTimeProfile();
            }
            // Every created profile starts with an empty TimeZones collection, whichever type was
            // chosen.
            timeProfile.TimeZones = new Collection<Data.Model.TimeProfiles.TimeZone>();
            return timeProfile;
        }
    }
}
