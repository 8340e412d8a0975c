/*
 * Base for transaction list replies; decodes the payload into transaction items and tracks whether
 * another page follows.
 */
using GalleTec.Protocols.SepProtocol.Core.Telegrams.Data;

namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Responses {
    public class ReadTalBase : DeviceResponse {
        /// <summary>
        /// Starts true, so a reply reports more data until decoding says otherwise.
        /// </summary>
        private bool _isNextTalAvailable = true;

        public bool IsNextTalAvailable
        {
            get { return _isNextTalAvailable; }
            set
            {
                if (_isNextTalAvailable != value)
                {
                    _isNextTalAvailable = value;
                }
            }
        }

        public TransactionDataType TransactionDataType { get; set; }

        public TransactionItemList Transactions {
            // The flag is passed by ref, so each read decodes the payload again and may update
            // IsNextTalAvailable.
            get { return TransactionItem.GetListOfTransaction(Source, Data, ref _isNextTalAvailable, TransactionDataType); }
        }

        public ReadTalBase() {
        }

        public ReadTalBase(DeviceCommandResponseCode responseCode, byte[] data) : base(responseCode, data) {
        }
    }
}
