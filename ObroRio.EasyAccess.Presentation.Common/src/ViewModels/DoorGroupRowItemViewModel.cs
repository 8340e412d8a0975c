/*
 * Shows a door group's Id, code, name and description as a grid row. It also offers a command that
 * sends an OpenViewWithFocusMessage through the messenger to open the "DoorGroupsGrid" view
 * focused on this group's Id. Property values are read from the wrapped group on each get.
 */
using System;
using System.Windows.Input;
using GalaSoft.MvvmLight;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Presentation.Common.Commands;
using ObroRio.EasyAccess.Presentation.Common.Messages;
namespace ObroRio.EasyAccess.Presentation.Common.ViewModels
{
  public class DoorGroupRowItemViewModel : ViewModelBase
  {
    private readonly DoorGroup doorGroup;
    private SafeRelayCommand idLinkClickedCommand;

    public DoorGroupRowItemViewModel(DoorGroup group)
    {
      this.doorGroup = group;
    }

    public int Id
    {
      get
      {
        return this.doorGroup.Id;
      }
    }

    public int Code
    {
      get
      {
        return this.doorGroup.DoorGroupCode;
      }
    }

    public string Name
    {
      get
      {
        return this.doorGroup.Name;
      }
    }

    public string Description
    {
      get
      {
        return this.doorGroup.Description;
      }
    }

    public ICommand IdLinkClicked
    {
      get
      {
        // The command is created on first access and then reused. It can run only while Id is not
        // 0, so a row for a group with Id 0 shows a disabled link.
        return (ICommand) this.idLinkClickedCommand ?? (ICommand) (this.idLinkClickedCommand = new SafeRelayCommand(new Action(this.OnIdLinkClicked), () =>
        {
          return this.Id != 0;
        }));
      }
    }

    private void OnIdLinkClicked()
    {
      // The Id is passed as a nullable int so that the receiver can focus that group's row.
      this.MessengerInstance.Send<OpenViewWithFocusMessage>(new OpenViewWithFocusMessage("DoorGroupsGrid", new int?(this.Id)));
    }
  }
}
