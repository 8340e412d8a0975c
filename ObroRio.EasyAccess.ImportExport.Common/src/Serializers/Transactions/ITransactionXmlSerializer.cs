/*
 * Reads and writes Transaction entities and names the element that holds their collection.
 */
using ObroRio.EasyAccess.Data.Model.Transactions;
using System.Xml.Linq;

namespace ObroRio.EasyAccess.ImportExport.Common.Serializers.Transactions
{
    public interface ITransactionXmlSerializer : IMainEntityXmlSerializer<Transaction>
    {
        XName CollectionElementName { get; }
    }
}
