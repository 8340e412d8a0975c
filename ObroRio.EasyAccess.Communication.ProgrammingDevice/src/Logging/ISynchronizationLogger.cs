/*
 * Logging contract for synchronization, with Info, Debug and Error each taking a message and a
 * params array of values.
 */
namespace ObroRio.EasyAccess.Communication.ProgrammingDevice.Logging
{
    public interface ISynchronizationLogger
    {
        void Info(string msg, params object[] parameters);
        void Debug(string msg, params object[] parameters);
        void Error(string msg, params object[] parameters);
    }
}
