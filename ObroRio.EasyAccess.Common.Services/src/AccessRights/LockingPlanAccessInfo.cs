/*
 * Holds the compiled access rights of a locking plan: its components, its entry points and, for
 * each medium, one access entry per component. Both classes only store the lists passed to their
 * constructors and expose them through read-only properties. StandardAccessRightsProvider builds
 * one MediumAccessInfo per focus medium.
 */
using System.Collections;
using System.Collections.Generic;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.Model.Media;

namespace ObroRio.EasyAccess.Common.Services.AccessRights
{
    public class LockingPlanAccessInfo
    {
        public LockingPlanAccessInfo(IList<ElectronicComponent> allComponents, IList<EntryPoint> allEntryPoints, IList<MediumAccessInfo> allMediumAccesses)
        {
            AllComponents = allComponents;
            AllEntryPoints = allEntryPoints;
            AllMediumAccesses = allMediumAccesses;
        }

        public IList<ElectronicComponent> AllComponents { get; }

        public IList<EntryPoint> AllEntryPoints { get; }

        public IList<MediumAccessInfo> AllMediumAccesses { get; }
    }

    public class MediumAccessInfo
    {
        public MediumAccessInfo(ElectronicMediumBase medium, IList<ComponentAccessInfo> accessInfos)
        {
            Medium = medium;
            AccessInfos = accessInfos;
        }

        public ElectronicMediumBase Medium { get; }

        /// <summary>
        /// Holds one ComponentAccessInfo per electronic component of the plan, in the order the
        /// components were loaded.
        /// </summary>
        public IList<ComponentAccessInfo> AccessInfos { get; }
    }
}
