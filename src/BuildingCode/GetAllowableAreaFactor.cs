/*
 * Looks up an allowable area factor in an embedded comma-separated table and reports the matching
 * rows. SolveInstance decodes the resource as UTF-8 and takes the first line as column headers. It
 * keys each later row by occupancy, construction type, subtype and sprinkler type in columns 0 to
 * 3. A row that equals all four inputs supplies the factor from column 4. Rows that match every
 * non-empty input are added to the report as indented JSON, so blank inputs list candidate rows.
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
    public class GetAllowableAreaFactor : GH_Component
    {
        public GetAllowableAreaFactor() : base("Get Allowable Area Factor", "GAAF", "Retrieve allowable area factor based on Section BC 506.2 of the 2022 New York City Building Code",
          CodeCheckSettings.category, Helper.subCategory)
        {
            this.Message = new CodeCheckInfo().Version;
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddTextParameter("Occupancy Use", "OU", "", GH_ParamAccess.item);
            pManager.AddTextParameter("Construction Type", "C1", "", GH_ParamAccess.item);
            pManager.AddTextParameter("Construction Subtype", "C2", "", GH_ParamAccess.item);
            pManager.AddTextParameter("Sprinkler Type", "S", "", GH_ParamAccess.item);
            // All four keys are optional so that a partial selection still yields a report of
            // candidate rows.
            pManager[0].Optional = true;
            pManager[1].Optional = true;
            pManager[2].Optional = true;
            pManager[3].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddTextParameter("Report", "R", "", GH_ParamAccess.list);
            pManager.AddTextParameter("Allowable Area Factor", "AAF", "Allowable Area Factor in square feet\n\nUL = Unlimited\nNP = Not permitted", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            string occupancyUse = null;
            string constructionType = null;
            string constructionSubtype = null;
            string sprinklerType = null;
            // Return values are ignored on purpose: an unconnected key stays null and then acts as
            // a wildcard in the partial match.
            DA.GetData(0, ref occupancyUse);
            DA.GetData(1, ref constructionType);
            DA.GetData(2, ref constructionSubtype);
            DA.GetData(3, ref sprinklerType);
            // lookup stays null unless some row equals all four keys.
            string lookup = null;
            List<string> report = new List<string>();
            using (StringReader reader = new StringReader(Encoding.UTF8.GetString(Properties.Resources.AllowableAreaFactor)))
            {
                string line;
                // The header names become the JSON property names for every following row.
                string[] headers = reader.ReadLine().Split(',');
                while ((line = reader.ReadLine()) != null)
                {
                    // Fields are split at every comma with no quoting, so each row must keep its
                    // four keys first and the factor fifth.
                    string[] row = line.Split(',');
                    Dictionary<string, string> entry = new Dictionary<string, string>();
                    // Only as many pairs are stored as both the header and the row provide, so a
                    // short row yields a smaller entry here.
                    for (int i = 0; i < headers.Length && i < row.Length; i++)
                    {
                        entry[headers[i]] = row[i];
                    }
                    // A null input never equals a table field, so all four inputs must be given
                    // for a factor to be set. If several rows match, the last one's column 4 is
                    // kept.
                    if (occupancyUse == row[0] && constructionType == row[1] && constructionSubtype == row[2] && sprinklerType == row[3])
                    {
                        report.Add(JsonConvert.SerializeObject(entry, Formatting.Indented));
                        lookup = row[4];
                    }
                    else if ((string.IsNullOrEmpty(occupancyUse) || occupancyUse == row[0]) && (string.IsNullOrEmpty(constructionType) || constructionType == row[1]) && (string.IsNullOrEmpty(constructionSubtype) || constructionSubtype == row[2]) && (string.IsNullOrEmpty(sprinklerType) || sprinklerType == row[3]))
                    {
                        // Reached when the exact match fails: each null or empty input accepts any
                        // value in its column. Example: only an occupancy given lists every row
                        // for that occupancy, and the factor stays unset.
                        report.Add(JsonConvert.SerializeObject(entry, Formatting.Indented));
                    }
                }
            }
            // When no row matched either way, the report carries one failure message instead of
            // being empty.
            if (report.Count == 0)
            {
                report.Add("Failed to retrieve data.");
            }
            DA.SetDataList(0, report);
            // Written even when null, so the factor output always reflects the current lookup.
            DA.SetData(1, lookup);
        }

        public override Guid ComponentGuid { get; } = new Guid("B9E8BD87-0CEB-4489-9505-8AA18963D838");

        public override GH_Exposure Exposure
        {
            get { return GH_Exposure.secondary; }
        }

        protected override Bitmap Icon
        {
            get
            {
                return Properties.Resources.GetAllowableAreaFactor;
            }
        }
    }
}
