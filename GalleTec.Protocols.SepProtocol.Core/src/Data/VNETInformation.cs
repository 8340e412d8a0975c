using GalleTec.Utility.Core.Converter;

namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Data
{
	/// <summary>
	/// VNET Information Data
	/// </summary>
	public sealed class VNETInformation
	{
		#region Constants Private

		/// <summary>
		/// Byte positions within the 5-byte VNET information block.
		/// </summary>
		private const int _isShowTransactionIndex = 0;
		private const int _isShowBatteryWarningIndex = 1;
		private const int _mediumWriteEventIndex = 2;
		private const int _numberOfEventIndex = 3;
		private const int _numberOfBatteryWarning = 4;

		#endregion

		#region Properties

		/// <summary>
		/// Get or set if the lock has valid VNET Information, if not then all information and show transaction or battery warning will not be used
		/// </summary>
		public bool HasVNETInformation { get; set; }

		/// <summary>
		/// Get or set if we should show all transaction to from the user
		/// </summary>
		public bool IsShowTransaction { get; set; }

		/// <summary>
		/// Get or set if we should show all battery warning to from the user
		/// </summary>
		public bool IsShowBatteryWarning { get; set; }

		/// <summary>
		/// Get or set the medium write event
		/// </summary>
		public MediumWriteEvent MediumWriteEvent { get; set; }

		/// <summary>
		/// Get or set the number of event that the medium received so far
		/// </summary>
		public ushort NumberOfEvent { get; set; }

		/// <summary>
		/// Get or set the number of low battery warning that the medium received so far
		/// </summary>
		public ushort NumberOfBatteryWarning { get; set; }

		#endregion

		#region Constructors

		/// <summary>
		/// Default constructor
		/// </summary>
		public VNETInformation()
		{
			this.HasVNETInformation = false;
		}

		/// <summary>
		/// Copy constructor
		/// </summary>
		/// <param name="vnetInformation">Data to copy</param>
		public VNETInformation(VNETInformation vnetInformation)
		{
			if (IsNullOrEmpty(vnetInformation) == false)
			{
				this.HasVNETInformation = vnetInformation.HasVNETInformation;

				this.IsShowTransaction = vnetInformation.IsShowTransaction;
				this.IsShowBatteryWarning = vnetInformation.IsShowBatteryWarning;

				this.MediumWriteEvent = vnetInformation.MediumWriteEvent;
				this.NumberOfEvent = vnetInformation.NumberOfEvent;
				this.NumberOfBatteryWarning = vnetInformation.NumberOfBatteryWarning;
			}
		}

		/// <summary>
		/// Build a new instance with the specify byte array
		/// </summary>
		/// <param name="data">Array must be 5 bytes long</param>
		public VNETInformation(byte[] data)
		{
			if (data != null && data.Length == 5)
			{
				this.HasVNETInformation = true;

				this.IsShowTransaction = EndianBitConverter.Little.ToBoolean(data, _isShowTransactionIndex);
				this.IsShowBatteryWarning = EndianBitConverter.Little.ToBoolean(data, _isShowBatteryWarningIndex);

				this.MediumWriteEvent = (MediumWriteEvent)data[_mediumWriteEventIndex];
				this.NumberOfEvent = data[_numberOfEventIndex];
				this.NumberOfBatteryWarning = data[_numberOfBatteryWarning];
			}
			else
			{
				this.HasVNETInformation = false;
			}
		}

		#endregion

		#region Methods Static Public

		/// <summary>
		/// Indicates whether the specified object is null or contains information
		/// </summary>
		/// <param name="value">The object to verify</param>
		/// <returns></returns>
		public static bool IsNullOrEmpty(VNETInformation value)
		{
			if (value == null)
			{
				return true;
			}

			return value.HasVNETInformation == false;
		}

		#endregion
	}
}
