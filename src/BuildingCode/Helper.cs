/*
 * Shared subcategory label that places every component here in one panel group.
 */
using Grasshopper.Kernel;
using System.Security.Cryptography;

namespace CodeCheck.BuildingCode
{
    class Helper
    {
        public static readonly string subCategory = "3 : Building Code";
    }
}
