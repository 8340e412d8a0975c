/*
 * Defines the duplex contract between the service and its clients. Clients call the request
 * operations, and results come back through the one-way callback interface, not as return values.
 * Only GetServiceVersion returns data directly.
 */
using System.ServiceModel;

namespace ObroRio.DdcpService.Common
{
	/// <summary>
	/// A required session keeps each client's callback channel tied to its calls.
	/// </summary>
	[ServiceContract(
		SessionMode = SessionMode.Required,
		CallbackContract = typeof(IDdcpServiceCallback))]
	public interface IDdcpService
	{
		[OperationContract]
		string GetServiceVersion();

		[OperationContract]
		void EnableCallbacks(bool enabled);

		[OperationContract]
		void BroadcastGetInformation();

		[OperationContract]
		void SendGetInformation(string address);

		[OperationContract]
		void SendSetConfiguration(SetConfigurationRequest request);

		[OperationContract]
		void SendAnnounce(string address);
	}

	public interface IDdcpServiceCallback
	{
		[OperationContract(IsOneWay = true)]
		void GetInformationResponseReceived(GetInformationResponse response);

		[OperationContract(IsOneWay = true)]
		void SetConfigurationResponseReceived(SetConfigurationResponse response);

		[OperationContract(IsOneWay = true)]
		void AnnounceResponseReceived(AnnounceResponse response);
	}
}
