/*
 * Splits one address string into building number, street name, city and zip code by matching it
 * against a shared pattern. The four outputs are in the same order as the inputs of the URL
 * (Address) component, so they can be wired straight across. The state part is only checked
 * against a shared list of supported locations. A state outside that list gives a warning, but all
 * outputs are still sent. An address the pattern does not match gives an error and no outputs.
 */
using Grasshopper.Kernel;
using System;
using System.Drawing;
using System.Text.RegularExpressions;

namespace CodeCheck.Site
{
    public class AddressParser : GH_Component
    {
        public override Guid ComponentGuid { get; } = new Guid("00F7B56A-554C-46C3-AE04-51C7548BF746");

        public AddressParser() : base(
            name: "Address Parser",
            nickname: "AP",
            description: "Extract the building number, street name, borough, and zip code from an address",
            category: CodeCheckSettings.category,
            subCategory: Helper.subCategory
        )
        {
            // The message bar shows the plugin version, read from a new CodeCheckInfo instance.
            Message = new CodeCheckInfo().Version;
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddTextParameter("Address", "A", "", GH_ParamAccess.item);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddTextParameter("Building Number", "N", "Unique identifier assigned to a property within a street", GH_ParamAccess.item);
            pManager.AddTextParameter("Street Name", "S", "Official name of the street where the building is located", GH_ParamAccess.item);
            pManager.AddTextParameter("Borough", "B", "Represents one of the five boroughs of New York City:\nManhattan (1)\nBronx (2)\nBrooklyn (3)\nQueens (4)\nStaten Island (5)", GH_ParamAccess.item);
            pManager.AddTextParameter("Zip Code", "Z", "Five-digit code that helps identify specific geographic areas for mail delivery", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            string address = null;
            // Stops with no outputs when no address arrives or it cannot be read as text.
            if (!DA.GetData(0, ref address)) return;

            Match m = Helper.regex.Match(address);
            if (m.Success)
            {
                // Group numbers follow the capture order of the shared pattern, so reordering the
                // pattern's groups changes which output each part reaches.
                string AddressNo = m.Groups[1].Value;
                string StreetName = m.Groups[2].Value;
                string City = m.Groups[3].Value;
                string State = m.Groups[4].Value;
                string ZipCode = m.Groups[5].Value;

                // A state outside the list only warns; solving continues below.
                if (!Helper.locations.Contains(State))
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, $"CodeCheck currently only supports locations in NYC.");
                }

                DA.SetData(0, AddressNo);
                DA.SetData(1, StreetName);
                // The city group is sent to the Borough output unchanged, not as a borough code,
                // except that a Manhattan address's city, New York, is sent as Manhattan.
                DA.SetData(2, City.ToLower() == "new york" ? "Manhattan" : City);
                DA.SetData(3, ZipCode);
            }
            else
            {
                // A failed match leaves all four outputs empty.
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Invalid address format.");
            }
        }
        public override GH_Exposure Exposure => GH_Exposure.secondary;
        protected override Bitmap Icon => Properties.Resources.AddressParser;
    }
}
