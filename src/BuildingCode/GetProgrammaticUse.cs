/*
 * Lists rows of an embedded occupancy classification table as indented JSON, filtered by occupancy
 * use. SolveInstance decodes the resource, reads the header line, and maps each following row's
 * fields to header names. Rows whose first column equals the input are reported, and with no input
 * every row is reported. When nothing is reported, a single failure message is output instead.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Windows.Forms;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Special;
using System.Security.Permissions;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using Newtonsoft.Json;
using System.Text;

namespace CodeCheck.BuildingCode
{
    public class GetProgrammaticUse : GH_Component
    {
        public GetProgrammaticUse() : base("Get Programmatic Use", "GPU", "Retrieve examples of programmatic usages for the given occupancy classification based on Chapter 3 of the 2022 New York City Building Code",
          CodeCheckSettings.category, Helper.subCategory)
        {
            this.Message = new CodeCheckInfo().Version;
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddTextParameter("Occupancy Use", "OU", "", GH_ParamAccess.item);
            // Optional so that an unconnected input lists the whole table.
            pManager[0].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddTextParameter("Report", "R", "", GH_ParamAccess.list);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            string occupancyUse = null;
            // The return value is ignored; an absent input leaves occupancyUse null, which means
            // "list everything".
            DA.GetData(0, ref occupancyUse);
            List<string> report = new List<string>();
            using (StringReader reader = new StringReader(Encoding.UTF8.GetString(Properties.Resources.OccupancyClassification)))
            {
                string line;
                // Header names become the JSON property names of each entry.
                string[] headers = reader.ReadLine().Split(',');
                while ((line = reader.ReadLine()) != null)
                {
                    string[] row = line.Split(',');
                    Dictionary<string, string> entry = new Dictionary<string, string>();
                    // Only as many pairs as both the header and the row provide are stored.
                    for (int i = 0; i < headers.Length && i < row.Length; i++)
                    {
                        entry[headers[i]] = row[i];
                    }
                    // Exact, case-sensitive comparison against the first column only.
                    if (occupancyUse == row[0])
                    {
                        report.Add(JsonConvert.SerializeObject(entry, Formatting.Indented));
                    }
                    else if (string.IsNullOrEmpty(occupancyUse))
                    {
                        // Reached for null or empty input, so every row is reported.
                        report.Add(JsonConvert.SerializeObject(entry, Formatting.Indented));
                    }
                }
            }
            // A non-empty input that matches no first column leaves the report empty until this
            // fallback.
            if (report.Count == 0)
            {
                report.Add("Failed to retrieve data.");
            }
            DA.SetDataList(0, report);
        }

        public override Guid ComponentGuid { get; } = new Guid("960061A8-49A9-4411-9BAE-B76B14C7E2FE");

        public override GH_Exposure Exposure
        {
            get { return GH_Exposure.secondary; }
        }

        protected override Bitmap Icon
        {
            get
            {
                return Properties.Resources.GetProgrammaticUse;
            }
        }
    }
}
