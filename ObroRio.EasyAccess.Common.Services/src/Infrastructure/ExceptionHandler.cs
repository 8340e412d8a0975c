/*
 * Records exceptions as error log entries. HandleException first tries to store an entry through
 * the repository and unit of work. If that fails, it appends an XML element to a log file under
 * the local application data folder. TransferExceptionsFromFile later reads that file back,
 * inserts each entry through the repository, saves once and deletes the file. Both public methods
 * hold one static lock, so file and repository writes from different threads never interleave. The
 * element names written by ConvertExceptionToXElement must stay in step with those read by
 * ConvertXElementToErrorLog, or transferred entries come back with empty fields.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Threading;
using System.Data;
using System.Data.SqlClient;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Logging;
using ObroRio.EasyAccess.Data.Model.Logging;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Data.DataLayer.Repositories;

namespace ObroRio.EasyAccess.Common.Services.Infrastructure
{
    public class ExceptionHandler : IExceptionHandler
    {
        private readonly IErrorLogRepository errorLogRepository;
        private readonly ICurrentUserManager userManager;
        private readonly IUnitOfWork unitOfWork;

        /// <summary>
        /// Static, so every handler instance takes the same lock, and a fallback write to the file
        /// cannot overlap a transfer that is reading and deleting it.
        /// </summary>
        private static readonly object LockObj = new object();

        public ExceptionHandler(IErrorLogRepository errorLogRepository, ICurrentUserManager userManager, 
            IUnitOfWork unitOfWork)
        {
            if (errorLogRepository == null)
            {
                throw new ArgumentNullException("errorLogRepository");
            }

            if (userManager == null)
            {
                throw new ArgumentNullException("userManager");
            }

            if (unitOfWork == null)
            {
                throw new ArgumentNullException("unitOfWork");
            }

            this.errorLogRepository = errorLogRepository;
            this.userManager = userManager;
            this.unitOfWork = unitOfWork;
        }

        /// <summary>
        /// Time and login are read once, so a repository entry and its file fallback carry the same
        /// values. Exceptions from SaveExceptionToFile, such as IO errors, are not caught and reach
        /// the caller after the lock is released.
        /// </summary>
        public void HandleException(Exception ex)
        {
            if (ex == null)
            {
                throw new ArgumentNullException("ex");
            }

            Monitor.Enter(LockObj);
            try
            {
                var time = DateTime.Now;
                var loginName = userManager.GetCurrentUserLogin();

                // Try to save the error log to repository else try to save it to file.
                if (!SaveExceptionToRepository(ex, loginName, time))
                {
                    SaveExceptionToFile(ex, time, loginName);
                }
            }
            finally
            {
                // Released in finally, so a throwing file fallback does not leave the lock held
                // and block later calls.
                Monitor.Exit(LockObj);
            }
        }

        public void TransferExceptionsFromFile()
        {
            // The existence check runs before the lock is taken, so another thread may delete the
            // file in between. The FileNotFoundException catch below covers a Load that then finds
            // no file.
            if (File.Exists(ErrorLogFilePath))
            {
                Monitor.Enter(LockObj);
                try
                {
                    try
                    {
                        var errorLogsDocument = XDocument.Load(ErrorLogFilePath);
                        if (errorLogsDocument.Root != null)
                        {

                            foreach (var errorLogElement in errorLogsDocument.Root.Elements("ErrorLog"))
                            {
                                var errorLog = ConvertXElementToErrorLog(errorLogElement);
                                errorLogRepository.InsertOrUpdate(errorLog);
                            }

                            // One save covers every entry. If it throws, the DataException,
                            // SqlException or InvalidOperationException catch skips File.Delete,
                            // and the whole file stays for the next transfer.
                            unitOfWork.SaveChanges();
                        }
                    }
                    catch (XmlException) { }

                    // Also reached after an XmlException, so an unparsable file is deleted and the
                    // entries it held are dropped rather than retried.
                    File.Delete(ErrorLogFilePath);
                }
                catch (InvalidOperationException) { }
                catch (FileNotFoundException) { }
                catch (DataException) { }
                catch (SqlException) { }

                finally
                {
                    Monitor.Exit(LockObj);
                }
            }
        }

        /// <summary>
        /// SaveExceptionToFile creates this folder when it is absent; TransferExceptionsFromFile
        /// only reads from it.
        /// </summary>
        private string ErrorLogDirectoryPath
        {
            get
            {
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "IxdaNix");
            }
        }

        private string ErrorLogFilePath
        {
            get { return Path.Combine(ErrorLogDirectoryPath, "IxdaNixErrors.log"); }
        }

        /// <summary>
        /// Returns false on any failure so the caller can fall back to the file. The entry is then
        /// taken back out of the unit of work, so no later save stores it beside the file copy.
        /// </summary>
        private bool SaveExceptionToRepository(Exception ex, string loginName, DateTime time)
        {
            ErrorLog errorLog = null;
            try
            {
                errorLog = ConvertExceptionToErrorLog(ex, loginName, time);
                errorLogRepository.InsertOrUpdate(errorLog);
                unitOfWork.SaveChanges();
                return true;
            }
            // Catch all, we hope that this block will not fail.
            catch
            {
                // errorLog is still null when CreateNew or the conversion itself threw, and then
                // nothing was added that would need reverting.
                if (errorLog != null)
                {
                    errorLogRepository.RevertChanges(errorLog);
                }

                return false;
            }
        }

        /// <summary>
        /// Read-modify-write of the whole file: the existing document is loaded, the new element is
        /// appended to its root and the entire document is saved back. This is why callers must
        /// hold the lock around it.
        /// </summary>
        private void SaveExceptionToFile(Exception ex, DateTime time, string loginName)
        {
            if (!Directory.Exists(ErrorLogDirectoryPath))
            {
                Directory.CreateDirectory(ErrorLogDirectoryPath);
            }

            // Load the xml document from file.
            var errorLogFile = LoadXDocument(ErrorLogFilePath);
            
            // Add new error log entry.
            var errorLogElement = ConvertExceptionToXElement(ex, loginName, time);
            // LoadXDocument always returns a document with a root, because XDocument.Load throws
            // on XML without one and the fallback builds an ErrorLogs root.
            if (errorLogFile.Root != null)
            {
                errorLogFile.Root.Add(errorLogElement);
                errorLogFile.Save(ErrorLogFilePath);
            }
        }

        /// <summary>
        /// A missing file and an unparsable file both yield an empty ErrorLogs document. In the
        /// unparsable case the next save overwrites the old content, so its entries are lost.
        /// </summary>
        private XDocument LoadXDocument(string errorLogFilePath)
        {
            XDocument errorLogFile;
            if (File.Exists(errorLogFilePath))
            {
                try
                {
                    errorLogFile = XDocument.Load(errorLogFilePath);
                }
                catch
                {
                    errorLogFile = new XDocument(
                        new XElement("ErrorLogs")
                    );
                }
            }
            else
            {
                return new XDocument(
                    new XElement("ErrorLogs")
                );
            }

            return errorLogFile;
        }

        private ErrorLog ConvertExceptionToErrorLog(Exception ex, string loginName, DateTime time)
        {
            // The entity is obtained from the repository's CreateNew rather than constructed
            // directly, then filled with the exception's message and full ToString text.
            var errorLog = errorLogRepository.CreateNew<ErrorLog>();

            errorLog.LoginName = loginName;
            errorLog.ErrorMessage = ex.Message;
            errorLog.Content = ex.ToString();
            errorLog.TimeStamp = time;

            return errorLog;
        }

        private XElement ConvertExceptionToXElement(Exception ex, string loginName, DateTime time)
        {
            var errorLogElement = new XElement("ErrorLog");

            errorLogElement.Add(new XElement("LoginName", loginName));
            errorLogElement.Add(new XElement("ErrorMessage", ex.Message));
            errorLogElement.Add(new XElement("Content", ex.ToString()));
            // The DateTime is written in XML date-time form, which the DateTime cast in
            // ConvertXElementToErrorLog parses back.
            errorLogElement.Add(new XElement("TimeStamp", time));

            return errorLogElement;
        }

        /// <summary>
        /// A missing LoginName, ErrorMessage or Content element gives a null string, but a missing
        /// TimeStamp element makes the explicit DateTime conversion throw.
        /// </summary>
        private ErrorLog ConvertXElementToErrorLog(XElement errorLogElement)
        {
            var errorLog = errorLogRepository.CreateNew<ErrorLog>();

            errorLog.LoginName = (string)errorLogElement.Element("LoginName");
            errorLog.ErrorMessage = (string)errorLogElement.Element("ErrorMessage");
            errorLog.Content = (string)errorLogElement.Element("Content");
            errorLog.TimeStamp = (DateTime)errorLogElement.Element("TimeStamp");

            return errorLog;
        }
    }
}
