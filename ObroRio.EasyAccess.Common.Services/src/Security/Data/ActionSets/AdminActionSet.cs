/*
 * Builds the action set that holds every integer constant declared on a fixed list of action
 * classes, read by reflection instead of written out by hand.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace ObroRio.EasyAccess.Common.Services.Security.Data.ActionSets
{
    public class AdminActionSet : PermittedActionSet
    {
        public AdminActionSet() :
            base(CreateActionList())
        { }

        /// <summary>
        /// The order of the calls only affects list order. The base set drops any value declared in
        /// more than one class, and a new actions class grants nothing until a call for it is added
        /// here.
        /// </summary>
        private static IEnumerable<int> CreateActionList()
        {
            var actionList = new List<int>();
            CreateActionList(actionList, typeof(SecurityActions));
            CreateActionList(actionList, typeof(PeopleActions));
            CreateActionList(actionList, typeof(MediaActions));
            CreateActionList(actionList, typeof(AccessProfilesActions));
            CreateActionList(actionList, typeof(TimeProfileActions));
            CreateActionList(actionList, typeof(LogsActions));
            CreateActionList(actionList, typeof(ComponentsActions));
            CreateActionList(actionList, typeof(JobsActions));
            CreateActionList(actionList, typeof(GlobalActions));
            CreateActionList(actionList, typeof(LockingPlanActions));
            CreateActionList(actionList, typeof(ExportAction));
            CreateActionList(actionList, typeof(ImportActions));
            CreateActionList(actionList, typeof(LicensingActions));
            CreateActionList(actionList, typeof(BackupRestoreActions));
            CreateActionList(actionList, typeof(WizardActions));
            CreateActionList(actionList, typeof(SeaNetActions));
            CreateActionList(actionList, typeof(VisualizationActions));
            CreateActionList(actionList, typeof(DevicesActions));
            return actionList;
        }

        private static void CreateActionList(List<int> actionList, Type actionsType)
        {
            // GetFields without binding flags returns public fields only, and IsLiteral keeps just
            // const fields, so static readonly and instance fields are skipped. Adding a public
            // const to a listed class grants it here automatically.
            foreach (var fieldInfo in actionsType.GetFields())
            {
                if (fieldInfo.IsLiteral)
                {
                    // The cast unboxes the raw value, so a const of any type other than int throws
                    // InvalidCastException when the set is built.
                    actionList.Add((int)fieldInfo.GetRawConstantValue());
                }
            }
        }
    }
}
