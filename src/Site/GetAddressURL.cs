/*
 * Builds the NYC Planning Geoservice Function_1B request URL from a building number, street name,
 * borough and zip code. It appends the Geoservice key kept in CodeCheckSettings. All four inputs
 * must arrive. Each of these ends the solve with an error and no URL: a missing key, an error
 * while reading it, or a borough rejected by the shared borough check. The component only produces
 * text and makes no request itself.
 */
using Grasshopper.Kernel;
using System;
using System.Drawing;

namespace CodeCheck.Site
{
    public class GetAddressURL : GH_Component
    {
        public override Guid ComponentGuid { get; } = new Guid("5C97DC51-29B5-4A8A-8F8D-2FC59D4AFA6A");

        public GetAddressURL() : base(
            name: "URL (Address)",
            nickname: "UA",
            description: "Get the URL used to retrieve information on the address given from the NYC Planning Geoservice API",
            category: CodeCheckSettings.category,
            subCategory: Helper.subCategory
        )
        {
            Message = new CodeCheckInfo().Version;
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddTextParameter("Building Number", "N", "Unique identifier assigned to a property within a street", GH_ParamAccess.item);
            pManager.AddTextParameter("Street Name", "S", "Official name of the street where the building is located", GH_ParamAccess.item);
            pManager.AddTextParameter("Borough", "B", "Represents one of the five boroughs of New York City:\nManhattan (1)\nBronx (2)\nBrooklyn (3)\nQueens (4)\nStaten Island (5)", GH_ParamAccess.item);
            pManager.AddTextParameter("Zip Code", "Z", "Five-digit code that helps identify specific geographic areas for mail delivery", GH_ParamAccess.item);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddTextParameter("URL", "U", "NYC Planning Geoservice API URL used to get information about the given location", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            string AddressNo = null;
            string StreetName = null;
            string Borough = null;
            string ZipCode = null;
            if (!DA.GetData(0, ref AddressNo)) return;
            if (!DA.GetData(1, ref StreetName)) return;
            if (!DA.GetData(2, ref Borough)) return;
            if (!DA.GetData(3, ref ZipCode)) return;

            string key = null;

            try
            {
                // The key is whatever SetGeoserviceKey last saved. Because the getter defaults to
                // an empty string, the empty check below covers a key that was never set.
                key = CodeCheckSettings.GetGeoserviceKey();
                if (string.IsNullOrEmpty(key))
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Geoservice API key not found. Add a key or request to get a key.");
                    return;
                }
            }
            catch (Exception e)
            {
                // Any error while reading the settings is reported instead of letting the solve
                // fail.
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, $"Failed to retrieve key. Error: {e.Message}");
                return;
            }

            // The borough is validated only after the key is found. Once it passes, its text is
            // sent as given, whether name or code.
            if (!Helper.IsBorough(Borough))
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Invalid borough name or code.");
                return;
            }

            // Parts are URL encoded, so spaces or "&" in the street name stay within their parameter.
            DA.SetData(0, $"{Helper.APIURL}Function_1B?AddressNo={Uri.EscapeDataString(AddressNo)}&StreetName={Uri.EscapeDataString(StreetName)}&Borough={Uri.EscapeDataString(Borough)}&ZipCode={Uri.EscapeDataString(ZipCode)}&Key={key}");
        }
        public override GH_Exposure Exposure => GH_Exposure.tertiary;
        protected override Bitmap Icon => Properties.Resources.GetAddressURL;
    }
}
