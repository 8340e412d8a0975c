/*
 * Guards an action against losing unsaved form edits, which are tracked in the global
 * ApplicationInformation.FormHasPendingEdits flag. A true result means the caller should stop;
 * this happens only when edits are pending and the user cancels the dialog.
 */
using Prism.Events;
using Blazored.Modal.Services;
using ObroRio.OssAccess.Core.Events;
using ObroRio.OssAccess.Domain.Models;
using ObroRio.OssAccess.UI.Duotones;

namespace ObroRio.OssAccess.Infrastructure.Services;

public class EditFormService : IEditFormService
{
	private readonly IEventAggregator eventAggregator;
	private readonly IModalService modalService;
	
	public EditFormService(IEventAggregator eventAggregator, IModalService modalService)
	{
		this.eventAggregator = eventAggregator;
		this.modalService = modalService;
	}
	
	public async Task<bool> HandlePendingEditsAsync()
	{
		if (!ApplicationInformation.FormHasPendingEdits)
		{
			return false;
		}

		// show confirmation dialog. if confirmed, hide. if cancelled, return.
		if ((await modalService.ShowConfirmation("PendingEditsTitle", "ContinueAndLosePendingEdits", "Proceed", "Cancel", "danger"))?.Cancelled ?? false)
		{
			// A null dialog result counts as confirmed, since ?? false turns it into proceed.
			return true;
		}

		// Subscribers learn that edits are no longer pending, and the cleared flag makes later
		// calls return false at once.
		eventAggregator.GetEvent<PendingEditsEvent>().Publish(false);
		ApplicationInformation.FormHasPendingEdits = false;
		return false;
	}
}
