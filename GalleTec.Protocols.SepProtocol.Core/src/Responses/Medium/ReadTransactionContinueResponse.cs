/*
 * Decodes the response data into transaction items each time Transactions is read, always using
 * the Vision data type. The decoder can change IsValid through its ref argument.
 */
using GalleTec.Protocols.SepProtocol.Core.Telegrams.Data;

namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Responses.Medium
{

  public sealed class ReadTransactionContinueResponse : DeviceResponse
  {
    private bool _isValid = true;
    private TransactionDataType _transactionDataType = TransactionDataType.Vision;

    public bool IsValid
    {
      get { return _isValid; }
      set { _isValid = value; }
    }

    public TransactionItemList Transactions => TransactionItem.GetListOfTransaction(base.Source, base.Data, ref _isValid, _transactionDataType);

    public ReadTransactionContinueResponse() : base()
    {
    }
  }
}
