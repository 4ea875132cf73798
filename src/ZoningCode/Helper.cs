/*
 * Holds the subcategory under which the zoning code components and pickers are listed.
 */
namespace CodeCheck.ZoningCode
{
    internal class Helper
    {
        public static readonly string subCategory = "2 : Zoning Code";
    }
}
