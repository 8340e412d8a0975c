using ObroRio.EasyAccess.Data.Model.Media;

namespace ObroRio.EasyAccess.Communication.Job.VntCommands
{
    /// <summary>
    /// Sends the parameters of a medium to the unit at the address: medium code, communication
    /// and validation function, end date.
    /// </summary>
    public class SetMediumParameters : VntCommand
    {
        public SetMediumParameters(StandardUseElectronicMedium medium, string address)
            : base("MSP", address, medium.MediumCode, medium.HasCommunicationFunction, medium.ValidationActive, Date(medium.EndDate))
        {
        }
    }
}
