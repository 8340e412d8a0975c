/*
 * Info bar whose action command sends an OpenViewWithFocusMessage through the view model's
 * messenger, using the view name and optional id given at construction. The command is built once
 * in the constructor and returned by the ActionCommand override. A value written through the
 * inherited setter is never returned.
 */
using System.Windows.Input;
using ObroRio.EasyAccess.Presentation.Common.Commands;
using Utility.Logging;
using ObroRio.EasyAccess.Presentation.Common.Messages;

namespace ObroRio.EasyAccess.Presentation.Common.ViewModels
{
    public class RetryRefreshViewModel : InfoBarViewModel
    {
        private readonly string viewName;
        private readonly int? idToRefresh;
        private readonly SafeRelayCommand invokeRefreshCommand;
        private readonly ILogger logger;

        public RetryRefreshViewModel(string viewName, int? idToRefresh, ILogger logger)
        {
            this.viewName = viewName;
            this.idToRefresh = idToRefresh;
            this.logger = logger;

            this.invokeRefreshCommand = new SafeRelayCommand(() => 
            {
                this.MessengerInstance.Send(new OpenViewWithFocusMessage(this.viewName, this.idToRefresh));

            }, this.logger);
        }

        public override ICommand ActionCommand { get { return this.invokeRefreshCommand; } }
    }
}
