/*
 * Writes initialization media to XML and applies imported XML to media already in memory.
 * WriteEntity emits the id, medium code, SC count, first SC and one Results element for each
 * initialization result. UpdateMedium finds an existing medium by its KE_KeyCode value and
 * overwrites its SC fields and results from the element. No medium is ever created on import, so
 * an unknown code returns null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Autofac;
using ObroRio.EasyAccess.Data.Model.Media;

namespace ObroRio.EasyAccess.ImportExport.Common.Serializers.Media
{
    public class InitializationMediumXmlSerializer : EntityXmlSerializer, IInitializationMediumXmlSerializer
    {
        public override XName ElementName { get { return xElementName; } }

        private readonly XName xElementName = XName.Get("InitialisationMedia", Namespace);
        internal readonly XName XId = XName.Get("KE_KeyElNr", Namespace);
        private readonly XName xCode = XName.Get("KE_KeyCode", Namespace);

        private readonly XName xFirstSc = XName.Get("SCBeginnend", Namespace);
        private readonly XName xNumberSc = XName.Get("AnzahlSC", Namespace);


        private readonly XName xResult = XName.Get("Results", Namespace);
        private readonly XName xResultDateTime = XName.Get("DateTime", Namespace);
        private readonly XName xResultCylinderCode = XName.Get("CylinderCode", Namespace);
        

        public XElement WriteEntity(InitializationMedium entity)
        {
            var xEntity = new XElement(xElementName);
            // The id is written, but UpdateMedium never reads it back; matching uses only the
            // medium code.
            xEntity.Add(new XElement(XId, entity.Id));
            xEntity.Add(new XElement(xCode, entity.MediumCode));
            xEntity.Add(new XElement(xNumberSc, entity.NumberSc));
            xEntity.Add(new XElement(xFirstSc, entity.FirstSc));
            foreach(var result in entity.InitializationResults)
            {
                var xRes = new XElement(xResult);
                xRes.Add(new XElement(xResultDateTime, result.DateTime));
                xRes.Add(new XElement(xResultCylinderCode, result.CylinderCode));
                xEntity.Add(xRes);
            }

            return xEntity;
        }

        public InitializationMedium UpdateMedium(List<InitializationMedium> media, XElement element)
        {
            // The explicit XElement-to-int conversion throws when the child is missing or not
            // numeric. KE_KeyCode, AnzahlSC and SCBeginnend must therefore all be present.
            var code = (int) element.Element(xCode);
            // If several media share a code, only the first in list order is updated.
            var initMedium = media.FirstOrDefault(m => m.MediumCode == code);
            if (initMedium == null)
                return null;

            // The matched medium is changed in place, so the caller's list reflects the update
            // even though the medium is also returned.
            initMedium.NumberSc = (int) element.Element(xNumberSc);
            initMedium.FirstSc = (int) element.Element(xFirstSc);
            // Results are replaced, not merged. An element with no Results children leaves the
            // medium with an empty list, and each result needs both a CylinderCode and a parsable
            // DateTime child.
            initMedium.InitializationResults = element.Elements(xResult)
                .Select(e => new InitializationMediumResult
                {
                    CylinderCode = (int) e.Element(xResultCylinderCode),
                    DateTime = (DateTime) e.Element(xResultDateTime),
                }).ToList();

            return initMedium;
        }
    }
}
