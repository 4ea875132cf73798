/*
 * Keeps the Geoservice and OpenAI API keys in Grasshopper's persistent settings under the
 * CodeCheck name. Each setter writes the settings file at once, so a key survives restarts.
 */
using Grasshopper;
using Grasshopper.Kernel;

namespace CodeCheck
{
    public static class CodeCheckSettings
    {
        /// <summary>
        /// Every CodeCheck component and picker passes this as its ribbon category.
        /// </summary>
        public static readonly string category = "CodeCheck";

        private static readonly GH_SettingsServer settings = new GH_SettingsServer("CodeCheck");

        public static void SetGeoserviceKey(string newKey)
        {
            settings.SetValue("GeoserviceKey", newKey);
            settings.WritePersistentSettings();
        }

        public static string GetGeoserviceKey()
        {
            // Returns an empty string when no key was ever stored.
            return settings.GetValue("GeoserviceKey", "");
        }

        public static void SetOpenAIKey(string newKey)
        {
            settings.SetValue("OpenAIKey", newKey);
            settings.WritePersistentSettings();
        }

        public static string GetOpenAIKey()
        {
            return settings.GetValue("OpenAIKey", "");
        }
    }
}
