/*
 * Shared helpers for the Model components: opening a link in the browser, sending a prompt to the
 * OpenAI chat endpoint, running an aggregation pipeline on a MongoDB collection, and turning
 * coordinate lists into points and polylines. Both network calls take their endpoint from an
 * environment variable when it is set and use a built-in default otherwise.
 */
using MongoDB.Bson;
using MongoDB.Bson.Serialization;
using MongoDB.Driver;
using Rhino.Geometry;
using Grasshopper.Kernel.Types;
using System;
using System.Diagnostics;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace CodeCheck.Model
{
    internal partial class Helper
    {
        public static readonly string subCategory = "0 : Model";
        public static readonly string APIKeyURL = "https://platform.openai.com/account/api-keys";

        /// <summary>
        /// Shell execute lets the operating system open the URL in the default browser. Errors come
        /// back as a false flag with a message and are never thrown.
        /// </summary>
        public static (bool, string) OpenLink(string url)
        {
            try
            {
                Process.Start(new ProcessStartInfo { FileName = url, UseShellExecute = true });
                return (true, "Successfully opened link.");
            }
            catch (Exception e)
            {
                return (false, $"Failed to open link. Error: {e.Message}");
            }
        }

        /// <summary>
        /// Sends one system message and one user message to the chat completions endpoint and
        /// blocks until the reply arrives. It returns the raw response body whatever the status
        /// code, so the caller must parse the JSON.
        /// </summary>
        public static string CallOpenAI(string key, string prompt)
        {
            using (var client = new HttpClient())
            {
                client.DefaultRequestHeaders.Add("Authorization", $"Bearer {key}");
                var content = new StringContent(JsonConvert.SerializeObject(new
                {
                    model = "gpt-4o",
                    messages = new[]
                    {
                        new { role = "system", content = "Convert the prompt to a valid MongoDB pipeline specification object. Return as a JSON string." },
                        new { role = "user", content = $"Convert the following prompt to a valid MongoDB pipeline specification object: {prompt}" }
                    }
                }), Encoding.UTF8, "application/json");

                var response = client.PostAsync(Environment.GetEnvironmentVariable("CODECHECK_OPENAI_URL") ?? "https://api.openai.com/v1/chat/completions", content).Result;
                return response.Content.ReadAsStringAsync().Result;
            }
        }

        /// <summary>
        /// The query text must parse as a BSON array of stages, e.g. "[{ $match: {...} }]", and it
        /// runs on the named collection of the RPLAN database. The returned object is the result
        /// list on success or the error text on failure.
        /// </summary>
        public static (bool, object) QueryMongoDB(string collectionName, string query)
        {
            string username = "guest";
            string password = "<password>";
            var uri = Environment.GetEnvironmentVariable("CODECHECK_MONGODB_URI") ?? "mongodb+srv://" + username + ":" + password + "@codecheck.db.example/";
            // A malformed connection string throws here, before the try, so it reaches the caller.
            MongoClientSettings settings = MongoClientSettings.FromConnectionString(uri);
            settings.ServerApi = new ServerApi(ServerApiVersion.V1);
            var client = new MongoClient(settings);

            try
            {
                var collection = client.GetDatabase("RPLAN").GetCollection<object>(collectionName);
                var pipeline = BsonSerializer.Deserialize<BsonArray>(query).Select(x => x.ToBsonDocument()).ToArray();
                List<object> documents = collection.Aggregate<object>(pipeline).ToList();
                return (true, documents);
            }
            catch (Exception e)
            {
                return (false, $"Failed to query the database. Error: {e.Message}");
            }
        }

        /// <summary>
        /// Returns the first wall whose Name matches exactly, or null when none does.
        /// </summary>
        public static Wall FindWall(List<Wall> walls, string wallName)
        {
            foreach (Wall wall in walls)
            {
                if (wall.Name == wallName)
                {
                    return wall;
                }
            }
            return null;
        }

        /// <summary>
        /// Only the first two entries are read, as X and Y, and Z is fixed at 0.
        /// </summary>
        public static GH_Point GetPoint(List<double> coor)
        {
            return new GH_Point { Value = new Point3d(coor[0], coor[1], 0) };
        }

        /// <summary>
        /// Each pair becomes a vertex on the Z=0 plane, e.g. [[0,0],[4,0],[4,3]] gives an open
        /// two-segment polyline. A closed outline needs its first point repeated at the end.
        /// </summary>
        public static GH_Curve GetCurve(List<List<double>> coors)
        {
            var points3d = new List<Point3d>();
            foreach (List<double> coor in coors)
            {
                points3d.Add(new Point3d(coor[0], coor[1], 0));
            }
            return new GH_Curve { Value = new PolylineCurve(points3d) };
        }
    }
}
