/*
 * Looks up a maximum floor area ratio in the ZoningDistricts CSV resource, the same file the
 * zoning district picker reads. Each data row becomes a header-to-value map, which is reported as
 * indented JSON. When a district is given, every row for it is reported. Its FAR comes from the
 * third column, or from the fourth when Qualifying is on and the row's fifth column equals Option.
 * When no district is given, rows are only listed, filtered by Option, and FAR stays 0.
 */
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text;

namespace CodeCheck.ZoningCode
{
    public class GetMaxFAR : GH_Component
    {
        public override Guid ComponentGuid { get; } = new Guid("107F17C2-8896-4866-9E77-D0259C0215B4");

        public GetMaxFAR() : base(
            name: "Get Max FAR",
            nickname: "FAR",
            description: "Retrieve the maximum permitted floor area ratio based on the Zoning Resolution",
            category: CodeCheckSettings.category,
            subCategory: Helper.subCategory
        )
        {
            Message = new CodeCheckInfo().Version;
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddTextParameter("Zoning District", "ZD", "A regulatory designation governing building size, usage, and restrictions within specific areas", GH_ParamAccess.item);
            pManager.AddTextParameter("Option", "O", "Notes option", GH_ParamAccess.item, "");
            pManager.AddBooleanParameter("Qualifying", "Q", "", GH_ParamAccess.item, false);

            pManager[0].Optional = true;
            pManager[1].Optional = true;
            pManager[2].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddTextParameter("Report", "R", "", GH_ParamAccess.list);
            pManager.AddNumberParameter("Floor Area Ratio", "FAR", "A zoning metric that represents the total building floor area divided by the total lot area", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            bool qualifying = false;
            string zoningDistrict = null;
            string notesOption = null;
            // Return values are ignored because all inputs are optional. An unconnected district
            // stays null, which the empty check below treats as no filter.
            DA.GetData(0, ref zoningDistrict);
            DA.GetData(1, ref notesOption);
            DA.GetData(2, ref qualifying);

            double maxFAR = 0;
            List<string> report = new List<string>();
            string csv = Encoding.UTF8.GetString(Properties.Resources.ZoningDistricts);
            using (StringReader reader = new StringReader(csv))
            {
                // The JSON uses header names, but the lookups below use fixed positions: 0 for
                // district, 2 and 3 for FAR values, and 4 for option.
                string[] headers = reader.ReadLine().Split(',');
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    string[] row = line.Split(',');

                    var values = new Dictionary<string, string>();
                    // The loop stops at the shorter of header and row, so a short row leaves out
                    // its later headers instead of failing.
                    for (int i = 0; i < headers.Length && i < row.Length; i++)
                    {
                        values[headers[i]] = row[i];
                    }

                    // The comparison is exact and case-sensitive. Each matching row overwrites
                    // maxFAR, so the last row for the district in file order decides the output.
                    if (zoningDistrict == row[0])
                    {
                        report.Add(JsonConvert.SerializeObject(values, Formatting.Indented));
                        // For example, with Qualifying on and Option A, a row whose fifth column
                        // is A gives its fourth-column value. A later row for the same district
                        // with option B resets the result to that row's third-column value.
                        if (qualifying && notesOption == row[4])
                        {
                            maxFAR = Convert.ToDouble(row[3], CultureInfo.InvariantCulture);
                        }
                        else
                        {
                            maxFAR = Convert.ToDouble(row[2], CultureInfo.InvariantCulture);
                        }
                    }
                    else if (string.IsNullOrEmpty(zoningDistrict) || zoningDistrict == row[0])
                    {
                        if (string.IsNullOrEmpty(notesOption) || notesOption == row[4])
                        {
                            report.Add(JsonConvert.SerializeObject(values, Formatting.Indented));
                        }
                    }
                }
            }

            // An empty report means nothing matched. The FAR output is then 0.
            if (report.Count == 0)
            {
                report.Add("Failed to retrieve data.");
            }

            DA.SetDataList(0, report);
            DA.SetData(1, maxFAR);
        }
        public override GH_Exposure Exposure => GH_Exposure.secondary;
        protected override Bitmap Icon => Properties.Resources.GetMaxFAR;
    }
}
