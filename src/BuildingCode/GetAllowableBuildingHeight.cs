/*
 * Looks up an allowable building height in an embedded comma-separated table and lists the related
 * rows as indented JSON. SolveInstance treats the first line as headers and the first four columns
 * as keys: occupancy, construction type, subtype and sprinkler type. It reads the height from
 * column 4 of a row that equals all four inputs. Rows matching every non-empty input go to the
 * report, so leaving inputs blank narrows nothing for those columns. OccupancyUsePicker and
 * SprinklerTypePicker build their drop-down entries from this same table.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Windows.Forms;
using System.Linq;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Special;
using System.Security.Permissions;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using Newtonsoft.Json;
using System.Text;


namespace CodeCheck.BuildingCode
{
    public class GetAllowableBuildingHeight : GH_Component
    {
        /// <summary>
        /// The exceptions are description text only; SolveInstance does not apply them.
        /// </summary>
        public GetAllowableBuildingHeight() : base("Get Allowable Building Height", "GABH", "Retrieve allowable building height based on Section BC 504.3 of the 2022 New York City Building Code\n\nExceptions: Rooftop structures, solar panels, and architectural elements like spires or domes are excluded from building height unless rooftop structures exceed 33 1/3% of roof area. Solar panels and non-occupiable features can exceed this limit without being counted as height or an extra story.",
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
            // Every key is optional, so the component can list the table filtered by any subset of
            // inputs.
            pManager[0].Optional = true;
            pManager[1].Optional = true;
            pManager[2].Optional = true;
            pManager[3].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddTextParameter("Report", "R", "", GH_ParamAccess.list);
            // The height is passed on as table text, so codes such as UL or NP come through
            // unchanged.
            pManager.AddTextParameter("Allowable Building Height", "ABH", "Allowable building height in feet\n\nUL = Unlimited\nNP = Not permitted", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            string occupancyUse = null;
            string constructionType = null;
            string constructionSubtype = null;
            string sprinklerType = null;
            // GetData results are not checked; a missing key stays null.
            DA.GetData(0, ref occupancyUse);
            DA.GetData(1, ref constructionType);
            DA.GetData(2, ref constructionSubtype);
            DA.GetData(3, ref sprinklerType);
            // Stays null unless an exact four-key match is found.
            string lookup = null;
            List<string> report = new List<string>();
            using (StringReader reader = new StringReader(Encoding.UTF8.GetString(Properties.Resources.AllowableBuildingHeight)))
            {
                string line;
                // The header row supplies the names used as JSON keys.
                string[] headers = reader.ReadLine().Split(',');
                while ((line = reader.ReadLine()) != null)
                {
                    // Plain comma splitting: column positions depend on no field containing a
                    // comma.
                    string[] row = line.Split(',');
                    Dictionary<string, string> entry = new Dictionary<string, string>();
                    // The loop stops at the shorter of header and row, so the entry never reads
                    // past either array.
                    for (int i = 0; i < headers.Length && i < row.Length; i++)
                    {
                        entry[headers[i]] = row[i];
                    }
                    // Exact match needs all four inputs non-null and equal to the row's fields. A
                    // later exact match overwrites an earlier height.
                    if (occupancyUse == row[0] && constructionType == row[1] && constructionSubtype == row[2] && sprinklerType == row[3])
                    {
                        report.Add(JsonConvert.SerializeObject(entry, Formatting.Indented));
                        lookup = row[4];
                    }
                    else if ((string.IsNullOrEmpty(occupancyUse) || occupancyUse == row[0]) && (string.IsNullOrEmpty(constructionType) || constructionType == row[1]) && (string.IsNullOrEmpty(constructionSubtype) || constructionSubtype == row[2]) && (string.IsNullOrEmpty(sprinklerType) || sprinklerType == row[3]))
                    {
                        // Partial match: a null or empty input is skipped in the comparison.
                        // Example: only a sprinkler type given reports every row with that
                        // sprinkler type.
                        report.Add(JsonConvert.SerializeObject(entry, Formatting.Indented));
                    }
                }
            }
            // The fallback message makes an unmatched query visible in the report output.
            if (report.Count == 0)
            {
                report.Add("Failed to retrieve data.");
            }
            DA.SetDataList(0, report);
            DA.SetData(1, lookup);
        }

        /// <summary>
        /// Grasshopper matches saved definitions to this component by this fixed identifier, so
        /// changing it detaches existing instances.
        /// </summary>
        public override Guid ComponentGuid { get; } = new Guid("9C4F5ECB-216E-4EB1-B37B-7655871A5F3F");

        public override GH_Exposure Exposure
        {
            get { return GH_Exposure.secondary; }
        }

        protected override Bitmap Icon
        {
            get
            {
                return Properties.Resources.GetAllowableBuildingHeight;
            }
        }
    }
}
