using System;

namespace ObroRio.EasyAccess.Communication.Job.CommandResponses
{
	/// <summary>
	/// An error code of VNT-prot_offline.pdf protocol document
	/// </summary>
	public enum VntErrorCode
	{
		/// <summary>No error
		/// </summary>
		NoError = 0x00,

		/// <summary>The command was carried out (the names callers use for <see cref="NoError"/>)
		/// </summary>
		Ok = NoError,
		Success = NoError,

		/// <summary>Unknown code
		/// </summary>
		UnknownCode = -1,

		/// <summary>No answer came, or the connection closed
		/// </summary>
		Unknown = UnknownCode,

		/// <summary>Unknown command
		/// </summary>
		UnknownCommand = 0x01,

		/// <summary>Parameter error
		/// </summary>
		ParameterError = 0x02,

		/// <summary>TAL is busy
		/// </summary>
		AcuIsBusy = 0x03,

		/// <summary>Too many requests
		/// </summary>
		TooManyRequests = 0x04,

		/// <summary>Object does not exist
		/// </summary>
		ObjectDoesNotExist = 0x05,

		/// <summary>Object already exists
		/// </summary>
		ObjectAlreadyExists = 0x06,

		/// <summary>Login failed
		/// </summary>
		LoginFailed = 0x07,

		/// <summary>Invalid remote path
		/// </summary>
		InvalidRemotePfad = 0x08,

		/// <summary>Data not available
		/// </summary>
		DataNotAvailable = 0x09,

		/// <summary>No more free space on harddisk
		/// </summary>
		DiskFull = 0x0A,

		/// <summary>Invalid IP address
		/// </summary>
		InvalidIpAddress = 0x0B,

		/// <summary>Host is not authentic - access denied
		/// </summary>
		HostNotAuthentic = 0x0C,
		/// <summary>
		/// The mode is not valid for the request.
		/// </summary>
		InvalidAcuMode = 0x0D
	}
}
