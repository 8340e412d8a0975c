namespace ObroRio.EasyAccess.Presentation.Common.ViewModels
{
    /// <summary>Time profile data for UniversalGridView.</summary>
    public interface ITimeZoneItem
    {
        /// <summary>Time zone dtoID.</summary>
        int Id { get; }

        /// <summary>Time which is shown in UniversalGrid for Time1.</summary>
        string Time1Start { get; }

        /// <summary>Time which is shown in UniversalGrid for Time1.</summary>
        string Time1End { get; }

        /// <summary>Determines if Time1 is Read Only.</summary>
        bool Time1ReadOnly { get; }

        /// <summary>Time which is shown in UniversalGrid for Time2.</summary>
        string Time2Start { get; }

        /// <summary>Time which is shown in UniversalGrid for Time2.</summary>
        string Time2End { get; }
        
        /// <summary>Determines if Time2 is Read Only.</summary>
        bool Time2ReadOnly { get; }

        /// <summary>Time which is shown in UniversalGrid for Time3.</summary>
        string Time3Start { get; }

        /// <summary>Time which is shown in UniversalGrid for Time3.</summary>
        string Time3End { get; }

        /// <summary>Determines if Time3 is Read Only.</summary>
        bool Time3ReadOnly { get; }

        /// <summary>Determines if Monday is true or false.</summary>
        bool MondayChecked { get; }
        
        /// <summary>Determines if Thuesday is true or false.</summary>
        bool TuesdayChecked { get; }

        /// <summary>Determines if Wednesday is true or false.</summary>
        bool WednesdayChecked { get; }

        /// <summary>Determines if Thursday is true or false.</summary>
        bool ThursdayChecked { get; }

        /// <summary>Determines if Friday is true or false.</summary>
        bool FridayChecked { get; }

        /// <summary>Determines if Saturday is true or false.</summary>
        bool SaturdayChecked { get; }

        /// <summary>Determines if Sunday is true or false.</summary>
        bool SundayChecked { get; }

        /// <summary>Determines if Free1 is true or false.</summary>
        bool Free1Checked { get; }

        /// <summary>Determines if Free2 is true or false.</summary>
        bool Free2Checked { get; }

        /// <summary>Determines if Free3 is true or false.</summary>
        bool Free3Checked { get; }

        /// <summary>Determines if Free4 is true or false.</summary>
        bool Free4Checked { get; }

        /// <summary>Determines the state of Time zone which is shown in UnivisalGrid.</summary>
        string TimeZoneState { get; }

        /// <summary>Unique identification number of TimeZoneState</summary>
        int TimeZoneStateId { get; }
        
        /// <summary>Determine the ReadOnlyState of whole Grid.</summary>
        bool IsReadOnly { get; }
        
        /// <summary>Determines the IsEnabledState of RadioButtons.</summary>
        bool IsRadioButtonEnabled { get; }
    }
}
