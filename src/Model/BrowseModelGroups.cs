/*
 * Reads an optional group size, asks the "Model Groups" collection for the matching groups'
 * "Group" ID lists, then looks up every listed ID in the "Models" collection, one query per ID.
 * Each found document becomes a Model wrapped in ModelGoo, and each group fills one branch of the
 * output tree. Every lookup goes through Helper.QueryMongoDB. If a query fails, an ID is
 * malformed, or an ID does not match exactly one model, the solve stops with a message and the
 * output is never set.
 */
using System;
using System.Collections.Generic;

using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Rhino;
using Rhino.Geometry;

using MongoDB.Bson;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CodeCheck.Model
{
    public class BrowseModelGroups : GH_Component
    {
        public override Guid ComponentGuid => new Guid("969F10A5-6CA0-4D78-B9EB-5D1361F649E3");
        public BrowseModelGroups() : base("Browse Model Groups", "BMG", "Browse groups of models with the same external boundary", priroNexSettings.category, Helper.subCategory)
        {
            Message = new CodeCheckInfo().Version;
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddIntegerParameter("Group Size", "S", "Number of plans with the same external boundary", GH_ParamAccess.item);
            // Leaving the input optional lets it stay unconnected, so size keeps its default of 0
            // and the unfiltered pipeline below is used.
            pManager[0].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Models", "M", "Groups of model IDs with the same external boundary", GH_ParamAccess.tree);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // Query prompt
            int size = 0;
            // The return value is ignored on purpose: when no value arrives, size stays 0.
            DA.GetData(0, ref size);

            // This aggregation pipeline is built as JSON text. It matches on Size and projects
            // only Group, dropping _id. With size 3 it reads [{"$match": {"Size": 3}},
            // {"$project": {"Group": 1, "_id": 0}}]. The doubled braces are escapes inside the
            // interpolated string.
            string query = "[" +
                           $"{{\"$match\": {{\"Size\": {size}}}}}, " +
                           "{\"$project\": {\"Group\": 1, \"_id\": 0}}" +
                           "]";

            // Only exactly 0 removes the $match stage so that every group is returned. A negative
            // size still filters and will usually match nothing.
            if (size == 0)
                query = "[" +
                        "{\"$project\": {\"Group\": 1, \"_id\": 0}}" +
                        "]";


            (bool groupQuerySuccess, object groupQueryResponse) = Helper.QueryMongoDB("Model Groups", query);
            if (!groupQuerySuccess)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, groupQueryResponse.ToString());
                return;
            }

            // The response may be a list or a single object. A single object is wrapped so that
            // the loop handles both cases the same way.
            List<object> groupQueryResponseList = groupQueryResponse as List<object> ?? new List<object> { groupQueryResponse };
            if (groupQueryResponseList.Count == 0)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "No groups matching the given prompt were found.");
                return;
            }

            DataTree<ModelGoo> modelGroups = new DataTree<ModelGoo>();
            foreach (var groupQueryResponseObject in groupQueryResponseList)
            {
                // The result is serialized and read back to get the "Group" field as a list of ID
                // strings. A document without "Group" makes the dictionary indexer throw.
                List<string> group = JsonConvert.DeserializeObject<Dictionary<string, List<string>>>(JsonConvert.SerializeObject(groupQueryResponseObject, Formatting.Indented))["Group"];

                List<ModelGoo> modelGoos = new List<ModelGoo>();
                foreach (string modelID in group)
                {
                    // The ID must parse as a BSON ObjectId before it is placed into the query
                    // text. One bad ID ends the whole solve, and groups already built are
                    // discarded.
                    if (!ObjectId.TryParse(modelID, out _))
                    {
                        AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Invalid model ID: " + modelID);
                        return;
                    }

                    // This pipeline matches a single document by _id, using the ObjectId(...)
                    // shell form so the string is compared as an ObjectId.
                    query = "[" +
                            "{\"$match\": {\"_id\": ObjectId(\"" + modelID + "\")}}" +
                            "]";

                    (bool modelQuerySuccess, object modelQueryResponse) = Helper.QueryMongoDB("Models", query);
                    if (!modelQuerySuccess)
                    {
                        AddRuntimeMessage(GH_RuntimeMessageLevel.Error, modelQueryResponse.ToString());
                        return;
                    }

                    List<object> modelQueryResponseList = modelQueryResponse as List<object> ?? new List<object> { modelQueryResponse };
                    // Each ID must resolve to exactly one model. Zero matches or several matches
                    // both abort the solve.
                    if (modelQueryResponseList.Count == 0)
                    {
                        AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "No models matching the given prompt were found.");
                        return;
                    }
                    else if (modelQueryResponseList.Count != 1)
                    {
                        AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "More than one match found.");
                        return;
                    }

                    var modelQueryResponseObject = modelQueryResponseList[0];
                    // The document is flattened the same way as in BrowseModels. The keys Name,
                    // Total Area, Width, Depth, Walls, Doors and Rooms must be present, and the
                    // last three must deserialize as JObject for the casts to succeed.
                    Dictionary<string, object> json = JsonConvert.DeserializeObject<Dictionary<string, object>>(JsonConvert.SerializeObject(modelQueryResponseObject, Formatting.Indented));
                    var model = new Model(json["Name"].ToString(),
                                          Convert.ToDouble(json["Total Area"]),
                                          Convert.ToDouble(json["Width"]),
                                          Convert.ToDouble(json["Depth"]),
                                          (JObject)json["Walls"],
                                          (JObject)json["Doors"],
                                          (JObject)json["Rooms"]);
                    modelGoos.Add(new ModelGoo(model));
                }
                // The path is the branch count taken before adding, so groups land on {0}, {1},
                // {2} and so on, in response order.
                modelGroups.AddRange(modelGoos, new GH_Path(modelGroups.BranchCount));
            }
            
            // The output is a tree (registered with tree access), keeping each group's models
            // together in its own branch.
            DA.SetDataTree(0, modelGroups);
        }

        public override GH_Exposure Exposure => GH_Exposure.secondary;
        protected override System.Drawing.Bitmap Icon => Properties.Resources.BrowseModelGroups;
    }
}
