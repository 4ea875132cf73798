using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace CodeCheck.Model
{
    internal partial class Helper
    {
        /// <summary>
        /// Asks OpenAI for the pipeline of the prompt. Returns (true, the pipeline text without its ```
        /// fence) or (false, the error the service sent, or the exception's message).
        /// </summary>
        public static (bool, string) GetQuery(string key, string prompt)
        {
            try
            {
                JObject response = JObject.Parse(CallOpenAI(key, prompt));
                if (response["error"] != null)
                {
                    return (false, response["error"]["message"].ToString());
                }
                string content = response["choices"][0]["message"]["content"].ToString().Trim();
                if (content.StartsWith("```"))
                {
                    // Drops the opening fence with its language tag and the closing fence.
                    content = content.Substring(content.IndexOf('\n') + 1);
                    content = content.Substring(0, content.LastIndexOf("```")).Trim();
                }
                return (true, content);
            }
            catch (Exception e)
            {
                return (false, e.Message);
            }
        }

        public static Wall GetWall(string name, JObject data)
        {
            return new Wall(name, data["Program"].ToString(), data["Orientation"].ToString(), data["Coordinates"].ToObject<List<List<double>>>());
        }

        /// <summary>
        /// The door's Wall names its wall, which must be among the walls already built.
        /// </summary>
        public static Door GetDoor(string name, JObject data, List<Wall> walls)
        {
            return new Door(name, data["Program"].ToString(), data["Orientation"].ToString(), data["Coordinates"].ToObject<List<List<double>>>(), FindWall(walls, data["Wall"].ToString()));
        }

        public static Room GetRoom(string name, JObject data)
        {
            return new Room(name, data["Program"].ToString(), Convert.ToDouble(data["Area"]), data["Coordinates"].ToObject<List<List<double>>>());
        }
    }
}
