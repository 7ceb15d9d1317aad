/*
 * Declares an empty FilterControl class with no members or behavior.
 */
namespace UFIDA.U8.UAP.Runtime.Filter
{
    public class FilterControl
    {
    }
}
