/*
 * Holds the priroNex ribbon category name, the category given an icon at priority load.
 */
using Grasshopper;
using Grasshopper.Kernel;

namespace CodeCheck
{
    public static class priroNexSettings
    {
        public static readonly string category = "priroNex";

        private static readonly GH_SettingsServer settings = new GH_SettingsServer("CodeCheck");
    }
}
