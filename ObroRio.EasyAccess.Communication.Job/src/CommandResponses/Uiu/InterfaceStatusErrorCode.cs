namespace ObroRio.EasyAccess.Communication.Job.CommandResponses.Uiu
{
	/// <summary>UIU interface status error code
	/// </summary>
	public enum InterfaceStatusErrorCode
	{
		/// <summary>No error
		/// </summary>
		Ok = 0,

		/// <summary>Connection error
		/// </summary>
		ConnectionError = 1,

		/// <summary>FC System code error (Different facility code)
		/// </summary>
		FcSystemCodeError = 2,

		/// <summary>Cylinder code error
		/// </summary>
		CylinderCodeError = 3,

		/// <summary>Read data error
		/// </summary>
		ReadDataError = 4
	}
}
