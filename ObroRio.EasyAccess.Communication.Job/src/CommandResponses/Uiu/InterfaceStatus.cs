/*
 * Holds one interface's number with its status and error codes. The constructor casts the raw
 * integers to the enums without range checks, so a value with no matching enum member keeps its
 * plain number.
 */
namespace ObroRio.EasyAccess.Communication.Job.CommandResponses.Uiu
{
    public class InterfaceStatus
    {
        public InterfaceStatus(int number, int status, int error)
        {
            Number = number;
            Status = (InterfaceStatusCode) status;
            Error = (InterfaceStatusErrorCode) error;
        }

        public int Number { get; private set; }

        public InterfaceStatusCode Status { get; private set; }

        public InterfaceStatusErrorCode Error { get; private set; }
    }
}
