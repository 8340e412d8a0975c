/*
 * Wraps one search result so a results list can show its localized table and column names and its
 * value, and can open the matching grid. Opening first closes the search popup and then sends a
 * message that names the grid view for the result's table together with its Id, so that grid can
 * focus the record.
 */
using System.Windows.Input;
using ObroRio.EasyAccess.Common.Core.Services;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Presentation.Common.Commands;
using ObroRio.EasyAccess.Presentation.Common.Messages;
using ObroRio.EasyAccess.Presentation.Common.ViewModels;

namespace ObroRio.EasyAccess.Presentation.Main.ViewModels
{
    public class SearchItemViewModel : ViewModelBase
    {
        #region Private Fields

        private readonly IUiServicesFacade uiServices;
        private readonly SearchItem item;
        private SafeRelayCommand openItemCommand;

        #endregion

        #region Constructor

        public SearchItemViewModel(SearchItem item, IUiServicesFacade uiServices)
        {
            this.item = item;
            this.uiServices = uiServices;
        }

        #endregion

        #region Public Properties

        public string LocalizedTableName => this.item.LocalizedTableName;

        public string LocalizedColumnName => this.item.LocalizedColumnName;

        public string TableName => this.item.TableName;

        public string Value => this.item.Value;

        public int Id => this.item.Id;

        public string ColumnName => this.item.ColumnName;

        /// <summary>
        /// Created on first access and reused afterwards. It is enabled only for a non-zero Id, so
        /// a result without a record ID cannot be opened.
        /// </summary>
        public ICommand OpenItemCommand
        {
            get
            {
                return this.openItemCommand ?? (this.openItemCommand = new SafeRelayCommand(
                           this.OnOpenItem, () => this.Id != 0));
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// IsBusy is set first. The dispatcher then runs the popup close as its action and the view
        /// selection as its continuation, so the popup is closed before the grid message is sent.
        /// The error delegate receives the exception and does nothing with it.
        /// </summary>
        private void OnOpenItem()
        {
            this.IsBusy = true;

            this.uiServices.DispatcherService.RunAsyncAndContinue(
                () =>
                {
                    this.MessengerInstance.Send(new ClosePopUpMessage());
                },
                () =>
                {
                    // Table names are matched exactly and case-sensitively, and each maps to a
                    // fixed grid name that cannot always be built from the table name. For
                    // example, TableName "Medium" with Id 42 sends
                    // OpenViewWithFocusMessage("MediaGrid", 42), and "Person" maps to
                    // "PeopleGrid". A table not listed here sends no message.
                    if (this.TableName == "Person")
                    {
                        this.MessengerInstance.Send(new OpenViewWithFocusMessage("PeopleGrid", this.Id));
                    }
                    else if (this.TableName == "AccessProfile")
                    {
                        this.MessengerInstance.Send(new OpenViewWithFocusMessage("AccessProfilesGrid", this.Id));
                    }
                    else if (this.TableName== "Calendar")
                    {
                        this.MessengerInstance.Send(new OpenViewWithFocusMessage("CalendarGrid", this.Id));
                    }
                    else if (this.TableName == "ComponentTimeProfile")
                    {
                        this.MessengerInstance.Send(new OpenViewWithFocusMessage("ComponentTimeProfilesGrid", this.Id));
                    }
                    else if (this.TableName == "ElectronicComponent")
                    {
                        this.MessengerInstance.Send(new OpenViewWithFocusMessage("ElectronicComponentsGrid", this.Id));
                    }
                    else if (this.TableName == "DoorGroup")
                    {
                        this.MessengerInstance.Send(new OpenViewWithFocusMessage("DoorGroupsGrid", this.Id));
                    }
                    else if (this.TableName == "EntryPoint")
                    {
                        this.MessengerInstance.Send(new OpenViewWithFocusMessage("EntryPointsGrid", this.Id));
                    }
                    else if (this.TableName == "MechanicalComponent")
                    {
                        this.MessengerInstance.Send(new OpenViewWithFocusMessage("MechanicalComponentsGrid", this.Id));
                    }
                    else if (this.TableName == "Medium")
                    {
                        this.MessengerInstance.Send(new OpenViewWithFocusMessage("MediaGrid", this.Id));
                    }
                    else if (this.TableName == "MediumTimeProfile")
                    {
                        this.MessengerInstance.Send(new OpenViewWithFocusMessage("MediumTimeProfilesGrid", this.Id));
                    }
                },
                exception => { });
        }

        #endregion
    }
}
