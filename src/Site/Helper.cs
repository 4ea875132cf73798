/*
 * Holds the settings and helpers that the Site components share: the subcategory label, the
 * Geoservice base URL, the borough lookup, opening links in the browser, and a blocking Geoservice
 * request that returns a success flag with either data or an error message.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net.Http;
using System.Text.RegularExpressions;

using Newtonsoft.Json;

namespace CodeCheck.Site
{
    internal class Helper
    {
        public static readonly string subCategory = "1 : Site";
        /// <summary>
        /// The environment variable overrides the default. Callers append "Function_...?" directly,
        /// so the base must end with '/'.
        /// </summary>
        public static readonly string APIURL = Environment.GetEnvironmentVariable("CODECHECK_GEOSERVICE_URL") ?? "https://geoservice.planning.nyc.gov/geoservice/geoservice.svc/";
        public static readonly Regex regex = new Regex(@"^([\d-]+)\s([\w\s-]+),?\s*(.*?),?\s*(\w{2})\s*(\d{5})$");
        public static readonly List<string> locations = new List<string>() { "NY", "New York" };
        /// <summary>
        /// Keys are borough digits and lowercase names, and each maps to its borough code.
        /// </summary>
        public static readonly Dictionary<string, string> boroughCodes = new Dictionary<string, string>()
        {
          {"1", "1"}, {"2", "2"}, {"3", "3"}, {"4", "4"}, {"5", "5"},
          {"manhattan", "1"}, {"bronx", "2"}, {"brooklyn", "3"}, {"queens", "4"}, {"staten island", "5"}
        };

        public static (bool, string) OpenLink(string url)
        {
          try
          {
            // Shell execution lets the operating system open the URL with its default handler.
            Process.Start(new ProcessStartInfo(url) { UseShellExecute = true });
            return (true, "Successfully opened link.");
          }
          catch (Exception ex)
          {
            return (false, "Failed to open link. Error: " + ex.Message);
          }
        }

        public static bool IsBorough(string borough)
        {
          return boroughCodes.ContainsKey(borough.ToLower());
        }

        public static (bool, string) CallGeoserviceAPI(string url)
        {
          using (HttpClient client = new HttpClient())
          {
            HttpResponseMessage response;
            try
            {
              response = client.GetAsync(url).GetAwaiter().GetResult();
            }
            catch (HttpRequestException ex)
            {
              throw new Exception(" Failed to complete HTTP request. Error: " + ex.Message);
            }
            if (response.IsSuccessStatusCode)
            {
              var parsedData = JsonConvert.DeserializeObject<Dictionary<string, object>>(response.Content.ReadAsStringAsync().Result);

              // A response counts as valid only when "root" is present and null. Its "display"
              // object is returned as JSON text for the caller to parse.
              if (parsedData.TryGetValue("root", out var rootValue) && rootValue == null)
              {
                if (parsedData.TryGetValue("display", out var displayData))
                {
                  return (true, displayData.ToString());
                }
                else
                {
                  return (false, "Missing display field in response data.");
                }
              }
              else
              {
                return (false, "Missing root field in response data.");
              }
            }
            else
            {
              // Avoids repeating the status. A 401 with reason "Unauthorized" gives "Error:
              // Unauthorized.", while a 404 with reason "Not Found" gives "Error NotFound: Not
              // Found.".
              if (response.StatusCode.ToString() == response.ReasonPhrase)
              {
                return (false, String.Format("Failed to retrieve geoservice data. Error: {0}.", response.StatusCode));
              }
              else
              {
                return (false, String.Format("Failed to retrieve geoservice data. Error {0}: {1}.", response.StatusCode, response.ReasonPhrase));
              }
            }
          }
        }
    }
}
