namespace ObroRio.EasyAccess.Common.Licensing
{
	/// <summary>
	/// Interface for ClientPcHandler to get informations from PC.
	/// </summary>
	public interface IMacAddressProvider
	{
		/// <summary>
		/// Gets the first net physical address.
		/// </summary>
		/// <returns></returns>
		string GetFirstNetPhysicalAddress();

		/// <summary>
		/// Gets the client name.
		/// </summary>
		/// <returns></returns>
		string GetClientName();
	}
}
