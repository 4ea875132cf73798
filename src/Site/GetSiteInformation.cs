/*
 * Turns a Geoservice request URL, such as the ones the URL (BBL) and URL (BIN) components build,
 * into site data for a lot. It fetches the response through Helper.CallGeoserviceAPI, reads lot
 * and building fields from the returned object, then scans the embedded ZoningTaxLotDatabase CSV
 * resource for the row whose BBL matches to fill in zoning fields. Values that neither source
 * supplies are output as "N/A", so every output gets a value once the request and the lot lookup
 * succeed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Grasshopper.Kernel;
using Rhino.Geometry;
using System.IO;
using Newtonsoft.Json;

namespace CodeCheck.Site
{
    public class GetSiteInformation : GH_Component
    {
        /// <summary>
        /// Initializes a new instance of the GetSiteInformation class.
        /// </summary>
        public GetSiteInformation()
          : base("Get Site Information", "GSI",
              "Get information on the given location from the NYC Planning Geoservice API and the NYC Zoning Tax Lot Database",
              CodeCheckSettings.category, Helper.subCategory)
        {
          Message = new CodeCheckInfo().Version;
        }

        /// <summary>
        /// Registers all the input parameters for this component.
        /// </summary>
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
          pManager.AddTextParameter("URL", "U", "NYC Planning Geoservice API URL used to get information about the given location", GH_ParamAccess.item);
        }

        /// <summary>
        /// Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
          pManager.AddTextParameter("Borough, Block, Lot", "BBL", "A unique identifier used in NYC to distinguish individual tax lots, consisting of three parts: borough, block, and lot", GH_ParamAccess.item);
          pManager.AddIntegerParameter("Building Identification Number", "BIN", "A unique 7-digit identifier assigned by NYC to track specific buildings in various databases, helping with permits and property records", GH_ParamAccess.item);
          pManager.AddTextParameter("Coordinates", "C", "Geographic latitude and longitude values used for mapping locations and spatial analysis", GH_ParamAccess.list);
          pManager.AddTextParameter("Zoning Districts", "ZD", "A regulatory designation governing building size, usage, and restrictions within specific areas", GH_ParamAccess.list);
          pManager.AddTextParameter("Commercial Overlays", "CO", "Special zoning designations that allow commercial activities in primarily residential or manufacturing districts", GH_ParamAccess.list);
          pManager.AddTextParameter("Special Districts", "SD", "Designated areas with unique zoning regulations aimed at preserving character or promoting specific land uses", GH_ParamAccess.list);
          pManager.AddTextParameter("Limited Height District", "LHD", "A zoning classification that enforces a maximum building height restriction to maintain urban scale and aesthetics", GH_ParamAccess.item);
          pManager.AddTextParameter("Zoning Map Number", "ZN", "A numerical reference used to locate specific zoning regulations within NYC's official zoning maps", GH_ParamAccess.item);
          pManager.AddTextParameter("Building Class", "BC", "A classification code indicating the type and usage of a building (e.g., residential, commercial, industrial)", GH_ParamAccess.item);
          pManager.AddTextParameter("Community District", "CD", "A designated area within NYC used for local planning, governance, and community services", GH_ParamAccess.item);
          pManager.AddIntegerParameter("Number of Buildings", "B", "The total count of buildings within the specified lot", GH_ParamAccess.item);
        }

        /// <summary>
        /// This is the method that actually does the work.
        /// </summary>
        /// <param name="DA">The DA object is used to retrieve from inputs and store in outputs.</param>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
          string url = null;

          // Nothing is computed until a URL is connected.
          if (!DA.GetData(0, ref url)) { return; }

          (bool success, string data) = Helper.CallGeoserviceAPI(url);

          // When the call fails, data holds the error text that Helper built, and it becomes the
          // component's error.
          if (!success)
          {
            AddRuntimeMessage(GH_RuntimeMessageLevel.Error, data);
            return;
          }

          // data is the Geoservice "display" object that CallGeoserviceAPI turned back into text,
          // so it is parsed again here to get its top-level fields.
          var parsedData = JsonConvert.DeserializeObject<Dictionary<string, object>>(data);

          // Trimming makes a blank or whitespace-only BBL count as empty, which is reported as an
          // invalid location.
          string bbl = parsedData["out_bbl"].ToString().Trim();
          if (string.IsNullOrEmpty(bbl))
          {
            AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Invalid location.");
            return;
          }

          // These keep "N/A" unless the Function_1B branch or a matching CSV row replaces them.
          string communityDistrict = "N/A";
          string commercialOverlay = "N/A";
          string limitedHeightDistrict = "N/A";

          string buildingClass = parsedData["out_rpad_bldg_class"].ToString();
          // Convert.ToInt32 accepts both the long and the numeric string that Json.NET can produce
          // for a JSON value.
          int bin = Convert.ToInt32(parsedData["out_bin"]);
          int numberOfBuildings = Convert.ToInt32(parsedData["out_num_of_bldgs"]);

          List<string> coordinates = new List<string>();

          if (url.Split('?')[0].Split('/')[5] == "Function_1B")
          {
            communityDistrict = parsedData["out_cdta_2020"].ToString();
            coordinates.Add(parsedData["out_latitude"].ToString());
            coordinates.Add(parsedData["out_longitude"].ToString());
          }
          else
          {
            // The coordinates output still gets a single "N/A" item.
            coordinates.Add("N/A");
          }

          // These start empty and are filled only by a matching CSV row.
          List<string> zoningDistricts = new List<string>();
          List<string> specialDistricts = new List<string>();
          List<string> zoningMapNumber = new List<string>();
          try
          {
            // The resource is held as bytes, so it is decoded as UTF-8 and read one line at a
            // time.
            using (StringReader reader = new StringReader(Encoding.UTF8.GetString(Properties.Resources.ZoningTaxLotDatabase)))
            {
              // Skips the header row.
              reader.ReadLine();
              string line;

              while ((line = reader.ReadLine()) != null)
              {
                var values = line.Split(',');
                // Column 3 holds the BBL. The match is an exact string comparison, so the CSV must
                // format the BBL the same way as the Geoservice out_bbl field.
                if (values.Length > 0 && values[3] == bbl)
                {
                  // Columns 4–7 hold up to four zoning districts, and blank cells are dropped. For
                  // example, "R6,C1-3,," becomes two entries.
                  zoningDistricts = new List<string>() { values[4], values[5], values[6], values[7] }.Where(value => !string.IsNullOrEmpty(value)).ToList();
                  specialDistricts = new List<string>() { values[8], values[9] }.Where(value => !string.IsNullOrEmpty(value)).ToList();
                  zoningMapNumber = new List<string>() { values[10], values[11], values[12] }.Where(value => !string.IsNullOrEmpty(value)).ToList();
                  if (!string.IsNullOrEmpty(values[13])) { commercialOverlay = values[13]; }
                  if (!string.IsNullOrEmpty(values[14])) { limitedHeightDistrict = values[14]; }
                  // Only the first matching row is used.
                  break;
                }
              }
            }
          }
          catch (Exception ex)
          {
            // Any error while reading or splitting the resource stops the solve before any output
            // is set.
            AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Failed to retrieve zoning tax lot data. Error: " + ex.Message);
            return;
          }

          // These lists stay empty when no CSV row matched the BBL.
          if (zoningDistricts.Count == 0) { zoningDistricts.Add("N/A"); }
          if (specialDistricts.Count == 0) { specialDistricts.Add("N/A"); }
          if (zoningMapNumber.Count == 0) { zoningMapNumber.Add("N/A"); }

          // Output indices follow the registration order in RegisterOutputParams: 3 zoning, 4
          // overlay, 5 special, 6 height, 7 map number. The calls are grouped by list and item
          // rather than by index, so keep the indices if the order changes.
          DA.SetData(0, bbl);
          DA.SetData(1, bin);
          DA.SetDataList(2, coordinates);
          DA.SetDataList(3, zoningDistricts);
          DA.SetDataList(5, specialDistricts);
          DA.SetDataList(7, zoningMapNumber);
          DA.SetData(4, commercialOverlay);
          DA.SetData(6, limitedHeightDistrict);
          DA.SetData(8, buildingClass);
          DA.SetData(9, communityDistrict);
          DA.SetData(10, numberOfBuildings);
        }

        public override GH_Exposure Exposure => GH_Exposure.quarternary;

        /// <summary>
        /// Provides an Icon for every component that will be visible in the User Interface.
        /// Icons need to be 24x24 pixels.
        /// You can add image files to your project resources and access them like this:
        /// return Resources.IconForThisComponent;
        /// </summary>
        protected override System.Drawing.Bitmap Icon => Properties.Resources.GetSiteInformation;

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid => new Guid("1D6E4694-8682-4FE7-893F-605D23CF1BD7");
    }
}
