/*
 * Shares lookup data between import operations. It keeps arrays of access profile ids and
 * component ids keyed by time profile name, component ids keyed by calendar name, and arrays of
 * int pairs for new components and new media. Each Add method pairs with a Get method, and an
 * entity cache completes the set.
 */
using ObroRio.EasyAccess.ImportExport.Common.Helpers;
using System;

namespace ObroRio.EasyAccess.ImportExport.Common.Operations.Import.Common
{

    public interface ISharedContext
    {
        void AddMediumAccessProfileIdToTimeProfile(string timeProfileName, int[] accessProfilesIds);
        int[] GetMediaAccessProfileIdsForTimeProfile(string timeProfileName);

        void AddComponentIdToTimeProfile(string timeProfileName, int[] componentsIds);
        int[] GetComponentIdsForTimeProfile(string timeProfileName);

        void AddComponentIdToCalendar(string calendarName, int[] componentsIds);
        int[] GetComponentIdsForCalendar(string calendarName);

        void AddNewComponentIds(Tuple<int, int>[] newComponentIds);
        Tuple<int, int>[] GetNewComponentIds();

        void AddNewMediaIds(Tuple<int, int>[] newMediaIds);
        Tuple<int, int>[] GetNewMediaIds();

        ImportEntityCache EntityCache { get; }
    }
}
