/*
 * Names four philosophies with explicit values 0 to 3. FocusPro is 0 and so is the enum's default.
 */
namespace ObroRio.EasyAccess.Common.Core.Philosophy
{
    public enum Philosophy
    {
        FocusPro = 0,
        Standard = 1,
        Focus = 2,
        Foreign = 3
    }
}
