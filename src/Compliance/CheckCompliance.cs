/*
 * Grasshopper component that reads four code limits, confirms the Revit API can load, then runs
 * Helper's level, floor and room checks against the active Revit model and emits their messages on
 * four list outputs. The level check's lists act as accumulators: floor results and then room
 * results are appended to them, so each output lists level entries first, then floor entries, then
 * room entries. Placeholders for empty lists are added only after merging, so they appear only
 * when no check produced an entry of that kind.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

using Grasshopper.Kernel;

using Autodesk.Revit.DB;

namespace CodeCheck.Compliance
{
    public class CheckCompliance : GH_Component
    {
        public override Guid ComponentGuid { get; } = new Guid("E8724970-A166-4D36-B95E-D3D7913FFB36");

        public CheckCompliance() : base(
            "Check Compliance",
            "CC",
            "Check model in current active Revit file for code compliance",
            CodeCheckSettings.category,
            Helper.subCategory)
        {
            // The message bar under the component shows the version string from CodeCheckInfo.
            Message = new CodeCheckInfo().Version;
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // Height and story limits are text rather than numbers because, besides digits, they
            // accept the codes UL, NP and X, which Helper.CheckLevels tests for by exact string
            // match.
            pManager.AddTextParameter
                ("Allowable Building Height", "ABH", "Allowable building height in feet\n\nUL = Unlimited\nNP = Not permitted", GH_ParamAccess.item, "10");
            pManager.AddTextParameter
                ("Allowable Number of Stories", "AS", "Allowable number of stories\n\nUL = Unlimited\nNP = Not permitted\nX = Nonsprinklered 1- & 2-family building stories are regulated by Section 903.2", GH_ParamAccess.item, "1");
            pManager.AddNumberParameter
                ("Minimum Ceiling Height", "MCH", "Minimum Ceiling Height based on Section 1208.2", GH_ParamAccess.item, 8);
            pManager.AddNumberParameter
                ("Allowable Area", "AA", "Allowable Area in square feet", GH_ParamAccess.item, 100);

            // Set GH parameter as optional
            pManager[0].Optional = true;
            pManager[1].Optional = true;
            pManager[2].Optional = true;
            pManager[3].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddTextParameter("Report", "R", "Compliance report data", GH_ParamAccess.list);
            pManager.AddTextParameter("Compliances", "C", "Compliant items", GH_ParamAccess.list);
            pManager.AddTextParameter("Warnings", "W", "Warning messages", GH_ParamAccess.list);
            pManager.AddTextParameter("Errors", "E", "Error messages", GH_ParamAccess.list);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // These starting values match the registered defaults and are kept if GetData gets
            // nothing.
            double minCeilingHeight = 8;
            double allowableArea = 100;

            string maxBldgHeight = null;
            string allowedStories = null;

            DA.GetData(0, ref maxBldgHeight);
            DA.GetData(1, ref allowedStories);
            DA.GetData(2, ref minCeilingHeight);
            DA.GetData(3, ref allowableArea);

            try
            {
                // Loading RevitAPIUI serves as a probe: outside a Revit host the load throws, and
                // returning here keeps Helper, whose static fields query the Revit application,
                // from being touched.
                Assembly.Load("RevitAPIUI");
            }
            catch
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "This component requires Revit to operate. Open a file in Revit 2024 or earlier.");
                return;
            }

            // Check levels
            var (reports, compliances, warnings, errors) =
            Helper.CheckLevels(allowedStories, maxBldgHeight, minCeilingHeight);

            // Check floors
            var (floorReports, floorCompliances, floorWarnings, floorErrors) =
            Helper.CheckFloors(allowableArea);

            // Combine results
            reports.AddRange(floorReports);
            // Each check numbers its own errors and warnings from 1, so after merging the same
            // label, such as Error 1, can appear once per check.
            compliances.AddRange(floorCompliances);
            warnings.AddRange(floorWarnings);
            errors.AddRange(floorErrors);

            // Check finished rooms
            var (roomReports, roomCompliances, roomWarnings, roomErrors) =
            Helper.CheckRooms();

            // Combine results
            reports.AddRange(roomReports);
            compliances.AddRange(roomCompliances);
            warnings.AddRange(roomWarnings);
            errors.AddRange(roomErrors);

            // Output results
            if (!compliances.Any()) compliances.Add("No compliances available.");

            if (!warnings.Any()) warnings.Add("No warnings available.");

            if (!errors.Any()) errors.Add("No errors available.");

            // Output indices follow the order the outputs were registered in.
            DA.SetDataList(0, reports);
            DA.SetDataList(1, compliances);
            DA.SetDataList(2, warnings);
            DA.SetDataList(3, errors);
        }

        public override GH_Exposure Exposure => GH_Exposure.primary;

        protected override System.Drawing.Bitmap Icon
        {
            get { return Properties.Resources.CheckCompliance; }
        }
    }
}
