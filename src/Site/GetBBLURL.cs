using System;
using System.Linq;

using Grasshopper.Kernel;
using Rhino.Geometry;

namespace CodeCheck.Site
{
    /// <summary>
    /// Builds a Geoservice request URL for a tax lot from its borough, block and lot. The output is
    /// meant to be passed to the Get Site Information component; no request is sent here.
    /// </summary>
    public class GetBBLURL : GH_Component
    {
        /// <summary>
        /// Initializes a new instance of the GetBBLURL class.
        /// </summary>
        public GetBBLURL()
          : base("URL (BBL)", "UBBL",
              "Get the URL used to retrieve information on the BBL (Borough, Block, Lot) given from the NYC Planning Geoservice API",
              CodeCheckSettings.category, Helper.subCategory)
        {
          Message = new CodeCheckInfo().Version;
        }

        /// <summary>
        /// Registers all the input parameters for this component.
        /// </summary>
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
          pManager.AddTextParameter("Borough", "B", "Represents one of the five boroughs of New York City:\nManhattan (1)\nBronx (2)\nBrooklyn (3)\nQueens (4)\nStaten Island (5)", GH_ParamAccess.item);
          pManager.AddIntegerParameter("Block", "K", "A numerical designation assigned within a borough to define a specific section of land", GH_ParamAccess.item);
          pManager.AddIntegerParameter("Lot", "L", "A specific parcel of land within a block, representing an individual piece of property", GH_ParamAccess.item);
        }

        /// <summary>
        /// Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
          pManager.AddTextParameter("URL", "U", "NYC Planning Geoservice API URL used to get information about the given location", GH_ParamAccess.item);
        }

        /// <summary>
        /// This is the method that actually does the work.
        /// </summary>
        /// <param name="DA">The DA object is used to retrieve from inputs and store in outputs.</param>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
          string borough = null;
          int block = 0;
          int lot = 0;

          // Any missing input stops the solve with no output, so nothing runs with the default
          // zero block or lot.
          if (!DA.GetData(0, ref borough)) { return; }
          if (!DA.GetData(1, ref block)) { return; }
          if (!DA.GetData(2, ref lot)) { return; }

          string key = null;
          try
          {
            // The key is read before the inputs are validated. A missing key is reported even when
            // the borough, block or lot is also wrong.
            key = CodeCheckSettings.GetGeoserviceKey();
            if (string.IsNullOrEmpty(key))
            {
              AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Geoservice API key not found. Add a key or request to get a key.");
              return;
            }
          }
          catch (Exception ex)
          {
            AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Failed to retrieve key. Error: " + ex.Message);
            return;
          }

          // Both numeric codes and names are accepted, with names compared in lower case. For
          // example "Brooklyn" and "3" both pass. The value is put into the URL exactly as the
          // user typed it.
          if (!Helper.IsBorough(borough))
          {
            AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Invalid borough name or code.");
            return;
          }
          // Only the number of characters is checked. 12345 passes and 123456 fails. A negative
          // value counts its minus sign, so -1234 is five characters and passes.
          if (block.ToString().Length > 5)
          {
            AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Invalid block number. The identifier must have a maximum length of 5 digits.");
            return;
          }
          // Same length rule as the block with a four-character limit, so 9999 passes and 10000
          // fails.
          if (lot.ToString().Length > 4)
          {
            AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Invalid lot number. The identifier must have a maximum length of 4 digits.");
            return;
          }

          // The key goes into the query string in plain text, so anyone who sees the output URL
          // also sees the key.
          string url = Helper.APIURL + String.Format("Function_BBL?Borough={0}&Block={1}&Lot={2}&Key={3}", borough, block, lot, key);

          DA.SetData(0, url);
        }

        public override GH_Exposure Exposure => GH_Exposure.tertiary;

        /// <summary>
        /// Provides an Icon for every component that will be visible in the User Interface.
        /// Icons need to be 24x24 pixels.
        /// You can add image files to your project resources and access them like this:
        /// return Resources.IconForThisComponent;
        /// </summary>
        protected override System.Drawing.Bitmap Icon => Properties.Resources.GetBBLURL;

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid => new Guid("1A01F8BC-2CBB-4A91-B4A6-16811930E9F7");
    }
}
