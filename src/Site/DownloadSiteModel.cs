/*
 * Downloads a community district's zip from the NYC 3D model location, or from a base URL in the
 * CODECHECK_3DMODEL_URL environment variable, into a chosen folder. It then extracts the zip and
 * moves the single extracted file up into that folder. Nothing happens until Run is true. Work is
 * skipped when the expected NYC_3DModel_ file is already there. The download blocks the solve
 * until it finishes. Network, disk and archive failures all become one error message.
 */
using Grasshopper.Kernel;
using System;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Net.Http;

namespace CodeCheck.Site
{
    public class DownloadSiteModel : GH_Component
    {
        public override Guid ComponentGuid { get; } = new Guid("BE4896EE-24DB-48F7-B44F-373323229D50");

        public DownloadSiteModel() : base(
            name: "Download Site Model",
            nickname: "DSM",
            description: "Download the 3D model of given community district from the NYC 3D Model database",
            category: CodeCheckSettings.category,
            subCategory: Helper.subCategory
        )
        {
            Message = new CodeCheckInfo().Version;
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddBooleanParameter("Run", "R", "", GH_ParamAccess.item, false);
            pManager.AddTextParameter("Folder", "F", "Folder to download file into", GH_ParamAccess.item);
            pManager.AddTextParameter("Community District", "CD", "A designated area within NYC used for local planning, governance, and community services", GH_ParamAccess.item);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager) { }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            bool run = false;
            string community = null;
            string folder = null;
            if (!DA.GetData(0, ref run)) return;
            if (!DA.GetData(1, ref folder)) return;
            if (!DA.GetData(2, ref community)) return;

            if (!run)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Set Run to True.");
                return;
            }

            if (string.IsNullOrWhiteSpace(folder))
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Invalid folder path.");
                return;
            }

            // For example, folder C:\Models and district mn01 give C:\Models\NYC_3DModel_MN01.3dm.
            // Only a file with exactly that name counts as already downloaded.
            string filePath = Path.Combine(folder, $"NYC_3DModel_{community.ToUpper()}.3dm");
            if (File.Exists(filePath))
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "File already downloaded.");
                return;
            }

            // For example, mn01 gives nyc_3dmodel_mn01.zip. This is appended to the base by plain
            // concatenation, so the base must end with a slash.
            string zipFile = $"nyc_3dmodel_{community.ToLower()}.zip";
            string url = (Environment.GetEnvironmentVariable("CODECHECK_3DMODEL_URL") ?? "https://www.nyc.gov/assets/planning/download/zip/data-maps/open-data/nyc-3d-model/") + zipFile;
            string path = Path.Combine(folder, zipFile);
            // The extraction subfolder uses the community text as entered, keeping its casing.
            string extractPath = Path.Combine(folder, community);

            try
            {
                if (!Directory.Exists(path))
                {
                    using (HttpClient client = new HttpClient())
                    {
                        // GetResult waits synchronously and rethrows request failures, such as a
                        // non-success status, so they reach the catch below.
                        var fileBytes = client.GetByteArrayAsync(url).GetAwaiter().GetResult();
                        File.WriteAllBytes(path, fileBytes);
                    }
                }

                // When the subfolder already exists, extraction is skipped silently and the zip is
                // left in place.
                if (!Directory.Exists(extractPath))
                {
                    ZipFile.ExtractToDirectory(path, extractPath);
                    File.Delete(path);
                    string[] extractedFiles = Directory.GetFiles(extractPath);
                    // GetFiles counts only top-level files. Only an archive with exactly one is
                    // flattened; otherwise the subfolder stays and an error is reported.
                    if (extractedFiles.Length == 1)
                    {
                        // The file keeps its archive name. Move throws if that name already exists
                        // in the folder, which lands in the catch.
                        File.Move(extractedFiles[0], Path.Combine(folder, Path.GetFileName(extractedFiles[0])));
                        // The recursive delete also removes any subfolders the archive held.
                        Directory.Delete(extractPath, true);
                        AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, $"Successfully downloaded and unzipped file.");

                    }
                    else AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Failed to unzip file. Error: Multiple files in zipped folder.");
                }
            }
            catch (Exception e)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Failed to download and unzip file. Error: " + e.Message);
            }
        }
        public override GH_Exposure Exposure => GH_Exposure.quinary;
        protected override Bitmap Icon => Properties.Resources.DownloadSiteModel;
    }
}
