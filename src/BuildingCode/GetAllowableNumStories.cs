/*
 * Looks up an allowable number of stories in an embedded comma-separated table and reports
 * matching rows as indented JSON. SolveInstance reads headers from the first line and compares
 * each row's first four columns with the occupancy, construction type, subtype and sprinkler
 * inputs. A row equal on all four supplies the story value from column 4. Rows that match only the
 * non-empty inputs are listed in the report without setting a value, and an empty report is
 * replaced by a failure message.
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
    public class GetAllowableNumStories : GH_Component
    {
        public GetAllowableNumStories() : base("Get Allowable Number of Stories", "GAS", "Retrieve allowable number of stories based on Section BC 504.4 of the 2022 New York City Building Code",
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
            // Making all inputs optional lets a partial selection list candidate rows instead of
            // halting the solve.
            pManager[0].Optional = true;
            pManager[1].Optional = true;
            pManager[2].Optional = true;
            pManager[3].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddTextParameter("Report", "R", "", GH_ParamAccess.list);
            // Values come straight from the table's fifth column, so codes like UL, NP or X are
            // output as text.
            pManager.AddTextParameter("Allowable Number of Stories", "AS", "Allowable number of stories\n\nUL = Unlimited\nNP = Not permitted\nX = Nonsprinklered 1- & 2-family building stories are regulated by Section 903.2", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            string occupancyUse = null;
            string constructionType = null;
            string constructionSubtype = null;
            string sprinklerType = null;
            // An unconnected input leaves its variable null, which the partial match treats as
            // "any".
            DA.GetData(0, ref occupancyUse);
            DA.GetData(1, ref constructionType);
            DA.GetData(2, ref constructionSubtype);
            DA.GetData(3, ref sprinklerType);
            // Null until a row equals every key.
            string lookup = null;
            List<string> report = new List<string>();
            using (StringReader reader = new StringReader(Encoding.UTF8.GetString(Properties.Resources.AllowableNumStories)))
            {
                string line;
                // The first line is consumed as headers before the row loop starts.
                string[] headers = reader.ReadLine().Split(',');
                while ((line = reader.ReadLine()) != null)
                {
                    // Columns are taken by position after a plain comma split.
                    string[] row = line.Split(',');
                    Dictionary<string, string> entry = new Dictionary<string, string>();
                    // Header/row pairs are limited to the shorter array.
                    for (int i = 0; i < headers.Length && i < row.Length; i++)
                    {
                        entry[headers[i]] = row[i];
                    }
                    // Equality with null is false, so a story value is only found when all four
                    // keys are supplied. If several rows match, the last one wins.
                    if (occupancyUse == row[0] && constructionType == row[1] && constructionSubtype == row[2] && sprinklerType == row[3])
                    {
                        report.Add(JsonConvert.SerializeObject(entry, Formatting.Indented));
                        lookup = row[4];
                    }
                    else if ((string.IsNullOrEmpty(occupancyUse) || occupancyUse == row[0]) && (string.IsNullOrEmpty(constructionType) || constructionType == row[1]) && (string.IsNullOrEmpty(constructionSubtype) || constructionSubtype == row[2]) && (string.IsNullOrEmpty(sprinklerType) || sprinklerType == row[3]))
                    {
                        // Each empty key acts as a wildcard. Example: construction type alone
                        // lists every row of that type across all occupancies.
                        report.Add(JsonConvert.SerializeObject(entry, Formatting.Indented));
                    }
                }
            }
            // When no row matched at all, a single failure line replaces the empty report.
            if (report.Count == 0)
            {
                report.Add("Failed to retrieve data.");
            }
            DA.SetDataList(0, report);
            // The story output is set on every solve, null included.
            DA.SetData(1, lookup);
        }

        public override Guid ComponentGuid { get; } = new Guid("288FCCF9-2054-4F26-895E-A7A8A1C74BD9");

        public override GH_Exposure Exposure
        {
            get { return GH_Exposure.secondary; }
        }

        protected override Bitmap Icon
        {
            get
            {
                return Properties.Resources.GetAllowableNumStories;
            }
        }
    }
}
