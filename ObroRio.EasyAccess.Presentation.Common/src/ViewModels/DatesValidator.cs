/*
 * Checks a view model's optional start and end dates and records messages against its StartDate
 * and EndDate properties. ValidateViewModel first clears both properties' old messages, then
 * checks each date on its own and finally their order. One run can add several messages to the
 * same property: a start date in 2060 with an end date in 2020 gives the start both an
 * out-of-bounds message and an ordering message.
 */
using System;
using ObroRio.EasyAccess.Common.Core.Helpers;
using ObroRio.EasyAccess.Data.DataLayer;


namespace ObroRio.EasyAccess.Presentation.Common.ViewModels {
    public class DatesValidator : IDatesValidator {
        public void ValidateViewModel(IDatesValidatingViewModel viewModel) {
            // Clearing first stops messages from earlier runs piling up, since the checks below
            // only ever append.
            viewModel.DeleteValidationMessages(PropertyHelper.GetPropertyName<IDatesValidatingViewModel, DateTime?>((mvm) => mvm.StartDate));
            viewModel.DeleteValidationMessages(PropertyHelper.GetPropertyName<IDatesValidatingViewModel, DateTime?>((mvm) => mvm.EndDate));

            ValidateStartDate(viewModel);
            ValidateEndDate(viewModel);
            ValidateStartAndEndDate(viewModel);
        }

        /// <summary>
        /// Fires only when both dates are set and the start is strictly later than the end; equal
        /// dates pass. Both properties get a message, so each field shows the conflict.
        /// </summary>
        private void ValidateStartAndEndDate(IDatesValidatingViewModel viewModel) {
        if(viewModel.StartDate.HasValue) {
            if(viewModel.EndDate.HasValue) {
        if(DateTime.Compare(viewModel.StartDate.Value, viewModel.EndDate.Value) > 0) {
        viewModel.AppendValidationMessage(PropertyHelper.GetPropertyName<IDatesValidatingViewModel, DateTime?>((mvm) =>
        mvm.StartDate), ErrorMessages.StartDatumGreaterThenEndDatum);
        viewModel.AppendValidationMessage(PropertyHelper.GetPropertyName<IDatesValidatingViewModel, DateTime?>((mvm) =>
        mvm.EndDate), ErrorMessages.EndDatumLessThenStartDatum);
           }
        }
        }
    }

    private void ValidateStartDate(IDatesValidatingViewModel viewModel) {
        if(viewModel.StartDate.HasValue) {
            // The bounds are inclusive at midnight: 2000-01-01 and 2050-12-31 pass, but a time of
            // day on the last date, such as 2050-12-31 08:00, compares later and is rejected.
            if(DateTime.Compare(viewModel.StartDate.Value, new DateTime(2000, 1, 1)) < 0 ||
                DateTime.Compare(viewModel.StartDate.Value, new DateTime(2050, 12, 31)) > 0) {
                    viewModel.AppendValidationMessage(PropertyHelper.GetPropertyName<IDatesValidatingViewModel,
                        DateTime?>((mvm) => mvm.StartDate), ErrorMessages.StartDateIsOutOfBounds);
            }
        }
        // A missing start date is an error only when StartDateActive equals true.
        if(!viewModel.StartDate.HasValue) {
            if(viewModel.StartDateActive == true) {
                viewModel.AppendValidationMessage(PropertyHelper.GetPropertyName<IDatesValidatingViewModel,
                    DateTime?>((mvm) => mvm.StartDate), ErrorMessages.StartDateMustBeSelectedWhenActive);
            }
        }
    }

    /// <summary>
    /// Mirrors ValidateStartDate for the end date, with the same inclusive 2000-01-01 to 2050-12-31
    /// range and the EndDateActive flag.
    /// </summary>
    private void ValidateEndDate(IDatesValidatingViewModel viewModel) {
        if(viewModel.EndDate.HasValue) {
            if(DateTime.Compare(viewModel.EndDate.Value, new DateTime(2000, 1, 1)) < 0 ||
                DateTime.Compare(viewModel.EndDate.Value, new DateTime(2050, 12, 31)) > 0) {
                    viewModel.AppendValidationMessage(PropertyHelper.GetPropertyName<IDatesValidatingViewModel,
                        DateTime?>((mvm) => mvm.EndDate), ErrorMessages.EndDateIsOutOfBounds);
            }
        }
        if(!viewModel.EndDate.HasValue) {
            if(viewModel.EndDateActive == true) {
                viewModel.AppendValidationMessage(PropertyHelper.GetPropertyName<IDatesValidatingViewModel,
                    DateTime?>((mvm) => mvm.EndDate), ErrorMessages.EndDateMustBeSelectedWhenActive);
            }
        }
    }
    }
}
