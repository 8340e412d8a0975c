/*
 * Standard-use electronic medium adding only the IStandardFocusElectronicMedium contract.
 */
namespace ObroRio.EasyAccess.Data.Model.Media
{
	public class StandardFocusElectronicMedium : StandardUseElectronicMedium, IStandardFocusElectronicMedium
	{
	}
}
