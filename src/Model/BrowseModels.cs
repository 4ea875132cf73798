/*
 * Turns a free-text prompt into a database query and outputs the matching models. It first fetches
 * the OpenAI key from CodeCheckSettings, then passes the key and prompt to Helper.GetQuery to
 * generate the query, runs that query on the "Models" collection and converts each returned
 * document into a ModelGoo. Each step needs the previous one's result, and any failure ends the
 * solve with a message and no output.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Rhino.Geometry;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CodeCheck.Model
{
    public class BrowseModels : GH_Component
    {
        public override Guid ComponentGuid => new Guid("932C35A9-E777-455D-B9F0-B67A44340DF9");
        public BrowseModels() : base("Browse Models", "BM", "Browse models using OpenAI prompts", priroNexSettings.category, Helper.subCategory)
        {
            Message = new CodeCheckInfo().Version;
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddTextParameter("Prompt", "P", "", GH_ParamAccess.item);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Models", "M", "Models that match the given prompt", GH_ParamAccess.list);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            string prompt = null;
            // Prompt is a required input, so nothing runs until it is supplied.
            if (!DA.GetData(0, ref prompt))
                return;

            string apiKey = null;
            // Both an exception from key retrieval and an empty key are reported as errors, and
            // either one stops the solve before any request is made.
            try
            {
                apiKey = CodeCheckSettings.GetOpenAIKey();
                if (string.IsNullOrEmpty(apiKey))
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "OpenAI API key not found. Add a key or request to get a key.");
                    return;
                }
            }
            catch (Exception e)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Failed to retrieve key. Error: " + e.Message);
                return;
            }

            (bool promptSuccess, string query) = Helper.GetQuery(apiKey, prompt);
            // On failure, the second tuple element holds the error text instead of a query, which
            // is why it is shown as the message.
            if (!promptSuccess)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, query);
                return;
            }

            (bool querySuccess, object queryResponse) = Helper.QueryMongoDB("Models", query);
            if (!querySuccess)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, queryResponse.ToString());
                return;
            }

            // A single-object response is wrapped in a list so that the loop below also covers it.
            List<object> queryResponseList = queryResponse as List<object> ?? new List<object> { queryResponse };
            if (queryResponseList.Count == 0)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "No models matching the given prompt were found.");
                return;
            }

            List<ModelGoo> modelGoos = new List<ModelGoo>();
            foreach (var queryResponseObject in queryResponseList)
            {
                // The document is round-tripped through JSON into a dictionary keyed by field
                // name. The Model constructor then needs the Name, Total Area, Width, Depth,
                // Walls, Doors and Rooms keys, and a missing key throws.
                Dictionary<string, object> json = JsonConvert.DeserializeObject<Dictionary<string, object>>(JsonConvert.SerializeObject(queryResponseObject, Formatting.Indented));
                var model = new Model(json["Name"].ToString(),
                                      Convert.ToDouble(json["Total Area"]),
                                      Convert.ToDouble(json["Width"]),
                                      Convert.ToDouble(json["Depth"]),
                                      (JObject)json["Walls"],
                                      (JObject)json["Doors"],
                                      (JObject)json["Rooms"]);
                modelGoos.Add(new ModelGoo(model));
            }
            // Models are output as a flat list, one item per returned document, in response order.
            DA.SetDataList(0, modelGoos);
        }

        public override GH_Exposure Exposure => GH_Exposure.secondary;
        protected override Bitmap Icon => Properties.Resources.BrowseModels;
    }
}
