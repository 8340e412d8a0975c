/*
 * Another standard-use electronic medium type that declares no members of its own.
 */
namespace ObroRio.EasyAccess.Data.Model.Media
{
	public class RemovalMedium : StandardUseElectronicMedium
	{
	}
}
