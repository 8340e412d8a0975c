/*
 * Holds an electronic component and an entry point together in one object.
 */
namespace ObroRio.EasyAccess.Data.ReadStore.Components;
using Model.Components;

public class ElectronicComponentGridRowItem
{
    public ElectronicComponent ElectronicComponent { get; set; }

    public EntryPoint EntryPoint { get; set; }
}
