/*
 * Registers the plugin with Grasshopper. One class gives the assembly's identity, icon, version
 * and license. The other runs at priority load and gives two ribbon categories their icon and
 * one-letter symbol before components are placed in them.
 */
using System;
using System.Drawing;

using Grasshopper.Kernel;
using Grasshopper;

namespace CodeCheck
{
    public class CodeCheckInfo : GH_AssemblyInfo
    {
        public override string Name => "CodeCheck";

        public override string Description => "A Grasshopper plugin that accelerates architectural workflows through automated code compliance.";

        public override string AuthorName => "Alex Example";

        public override string AuthorContact => "https://www.food4rhino.com/en/app/codecheck";

        /// <summary>
        /// Grasshopper identifies the assembly by this Id, so it must not change between builds.
        /// </summary>
        public override Guid Id { get; } = new Guid("118B0318-50F8-47B1-B246-7CF88AE3F46A");

        public override Bitmap Icon => Properties.Resources.CodeCheck;

        public override string Version => "1.0.0";

        public override GH_LibraryLicense License => GH_LibraryLicense.commercial;
    }

    public class CodeCheckIcon : GH_AssemblyPriority
    {
        public override GH_LoadingInstruction PriorityLoad()
        {
            Instances.ComponentServer.AddCategoryIcon("CodeCheck", Properties.Resources.CodeCheck);
            Instances.ComponentServer.AddCategorySymbolName("CodeCheck", 'C');

            // This name must equal priroNexSettings.category for its components to appear under
            // this icon.
            Instances.ComponentServer.AddCategoryIcon("priroNex", Properties.Resources.priroNex);
            Instances.ComponentServer.AddCategorySymbolName("priroNex", 'M');
            // Proceed lets the rest of the assembly load after the categories are set up.
            return GH_LoadingInstruction.Proceed;
        }
    }
}
