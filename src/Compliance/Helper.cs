/*
 * Static queries and checks over the Revit document held by Helper. Each query collects levels,
 * stories, floors or rooms from that document sorted by elevation. Each Check method turns them
 * into four parallel message lists (reports, compliances, warnings, errors) returned as a tuple.
 * Every message added to compliances, warnings or errors is also added to reports, so reports is
 * the full ordered log. CheckLevels compares story count, building height and per-story ceiling
 * height against the given limits; CheckFloors sums floor area on story levels; CheckRooms only
 * lists rooms.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;

namespace CodeCheck.Compliance
{
    internal class Helper
    {
        // Get Revit UIApplication & current Revit file
        public static readonly string subCategory = "4 : Compliance";
        /// <summary>
        /// These are static field initializers, so the UI application and document are read once,
        /// when Helper's static fields are initialized, and every method below queries that same
        /// document.
        /// </summary>
        public static UIApplication uiapp = RhinoInside.Revit.Revit.ActiveUIApplication;
        public static Document doc = uiapp.ActiveUIDocument.Document;

        public static string GetSiteLocation()
        {
            // A site location whose place name is empty is treated the same as no site location.
            if (doc.SiteLocation != null && !string.IsNullOrEmpty(doc.SiteLocation.PlaceName))
                return "Site Location: " + doc.SiteLocation.PlaceName;
            else
                return "No site location available.";
        }

        public static string GetProjectAddress()
        {
            // Get all elements within the current Revit document in the project information category
            var projectInfoElements = new FilteredElementCollector(doc).OfCategory(BuiltInCategory.OST_ProjectInformation).ToElements();

            // The loop returns on its first element whichever way the address test goes, so only
            // the first project information element is consulted; the last return is reached only
            // when the collector finds none.
            foreach (Element projectInfo in projectInfoElements)
            {
                Parameter addressParam = projectInfo.get_Parameter(BuiltInParameter.PROJECT_ADDRESS);

                if (addressParam != null && addressParam.HasValue)
                {
                    return "Project Address: " + addressParam.AsString();
                }
                else
                    return "No project address available.";
            }

            return "No project information available.";
        }

        /// <summary>
        /// Includes every level, story or not; CheckLevels uses it to find the level just above the
        /// top story.
        /// </summary>
        public static List<Level> GetLevels()
        {
            // Select and order levels from Revit file
            List<Level> levels = new FilteredElementCollector(doc).OfClass(typeof(Level))
                .OfType<Level>().OrderBy(level => level.Elevation).ToList();

            return levels;
        }

        /// <summary>
        /// A story is a level whose LEVEL_IS_BUILDING_STORY flag equals 1. The result is sorted by
        /// elevation, so indices line up with GetLevels order.
        /// </summary>
        public static List<Level> GetStories()
        {
            // Get floor levels in Revit file
            List<Level> stories = new FilteredElementCollector(doc).OfClass(typeof(Level)).OfType<Level>()
                .Where(level => level.get_Parameter
                (Autodesk.Revit.DB.BuiltInParameter.LEVEL_IS_BUILDING_STORY).AsInteger() == 1).OrderBy(story => story.Elevation).ToList();

            return stories;
        }

        /// <summary>
        /// Floors are ordered by the elevation of their hosting level, looked up through
        /// doc.GetElement; since OrderBy is stable, floors on one level keep the collector's order.
        /// </summary>
        public static List<Floor> GetFloors()
        {
            // Select and order floors from Revit file
            List<Floor> floors = new FilteredElementCollector(doc).OfClass(typeof(Floor))
                .OfType<Floor>().OrderBy(floor => (doc.GetElement(floor.LevelId) as Level).Elevation).ToList();

            return floors;
        }

        /// <summary>
        /// Rooms are collected as spatial elements and narrowed to Room, and only rooms with
        /// positive area are kept, which is what the room report relies on.
        /// </summary>
        public static List<Room> GetRooms()
        {
            // Select and order finished rooms in the Revit file
            List<Room> rooms = new FilteredElementCollector(doc).OfClass(typeof(SpatialElement))
                .OfType<Room>().Where(room => room.Area > 0).OrderBy(room => room.Level.Elevation).ToList();

            return rooms;
        }

        /// <summary>
        /// The first four branches are exclusive: NP, X, an exceeded story count, or a top story
        /// that is also the highest level each end the check with one message. Only the last branch
        /// reports height and per-story ceiling heights. allowedStories and maxBldgHeight must be
        /// UL, NP, X or an integer string, since anything else reaches Convert.ToInt32, which
        /// throws on, for example, 30.5.
        /// </summary>
        public static (List<string> reports, List<string> compliances, List<string> warnings, List<string> errors) CheckLevels(string allowedStories,
            string maxBldgHeight, double minCeilingHeight)
        {
            List<string> reports = new List<string>();
            List<string> compliances = new List<string>();
            List<string> warnings = new List<string>();
            List<string> errors = new List<string>();

            // Store allLevels and stories that have been checked in lists
            List<Level> allLevels = GetLevels();
            List<Level> stories = GetStories();

            if (stories.Count > 0)
            {
                // Check if stories are not permitted
                if (allowedStories == "NP")
                {
                    string e = "Stories are not permitted in this site.";
                    reports.Add("Error " + (errors.Count + 1) + ": " + e);
                    errors.Add("Error " + (errors.Count + 1) + ": " + e);
                }
                // Check if state does not set limit on the number of stories
                else if (allowedStories == "X")
                {
                    string s = "X.";
                    reports.Add("Error " + (errors.Count + 1) + ": " + s);
                    errors.Add("Error " + (errors.Count + 1) + ": " + s);
                }
                // Check if there are more stories than what is allowable
                else if (allowedStories != "UL" && stories.Count > Convert.ToInt32(allowedStories))
                {
                    string s = "Number of stories (" + stories.Count + ") exceeds allowed number of stories (" + allowedStories + ").";
                    reports.Add("Error " + (errors.Count + 1) + ": " + s);
                    errors.Add("Error " + (errors.Count + 1) + ": " + s);
                } // Check if the highest level has been designated the topmost level of the building
                else if (stories[stories.Count - 1].Name == allLevels[allLevels.Count - 1].Name)
                {
                    // This guard keeps allLevels[index + 1] below in range: when it is passed, the
                    // top story, matched by name, is not the highest level, so at least one level
                    // sits above it.
                    string w = "Unable to determine building height. Add a non-story level for the ceiling of " + stories[stories.Count - 1].Name + ".";
                    reports.Add("Warning " + (warnings.Count + 1) + ": " + w);
                    warnings.Add("Warning " + (warnings.Count + 1) + ": " + w);
                }
                else
                {
                    // Log number of stories
                    reports.Add("Number of Stories: " + stories.Count);
                    compliances.Add("Number of Stories: " + stories.Count);

                    // Check if the first story is not at level 0
                    if (stories.Any(level => level.Elevation > 0))
                    {
                        // Get building height from the top-most finish level
                        int index = allLevels.FindIndex((Level l) => l.Name == stories[stories.Count - 1].Name);
                        // Building height is the elevation of the first level above the top story,
                        // not a difference from the lowest story. Example: stories L1, L2, L3 at
                        // 0, 10, 20 and a Roof level at 32 give index 2 and h = 32; with
                        // maxBldgHeight "30" the check below fails since 32 > 30.
                        double h = allLevels[index + 1].Elevation;

                        // Check if buildings are not permitted
                        if (maxBldgHeight == "NP")
                        {
                            string e = "Buildings are not permitted in this site.";
                            reports.Add("Error " + (errors.Count + 1) + ": " + e);
                            errors.Add("Error " + (errors.Count + 1) + ": " + e);
                        }
                        // Check if state does not set limit on the building height
                        else if (maxBldgHeight == "X")
                        {
                            string e = "X.";
                            reports.Add("Error " + (errors.Count + 1) + ": " + e);
                            errors.Add("Error " + (errors.Count + 1) + ": " + e);
                        }
                        // Check if the highest level building height exceeds the allowabale building limit

                        else if (maxBldgHeight != "UL" && h > Convert.ToInt32(maxBldgHeight))
                        {
                            string e = "Building height (" + h + ") exceeds allowed height (" + maxBldgHeight + " ft).";
                            reports.Add("Error " + (errors.Count + 1) + ": " + e);
                            errors.Add("Error " + (errors.Count + 1) + ": " + e);
                        }
                        else
                        {
                            reports.Add("Building Height: " + h + " ft");
                            compliances.Add("Building Height: " + h + " ft");
                        }
                    }
                    else
                    {
                        // Reached when no story sits above elevation 0, for example a single story
                        // at 0; the height limit is then not checked at all.
                        string w = "Building Height: 0 ft";
                        reports.Add("Warning " + (warnings.Count + 1) + ": " + w);
                        warnings.Add("Warning " + (warnings.Count + 1) + ": " + w);
                    }

                    // Go through all stories
                    for (int i = 0; i < stories.Count; i++)
                    {
                        // Select level
                        Level level = stories[i];

                        double levelHeight;

                        // The top story has no story above it, so its height is measured to the
                        // next level in allLevels instead; other stories are measured to the next
                        // story, skipping non-story levels between them. In the example above, L3
                        // gets 32 - 20 = 12 ft while L1 and L2 get 10 ft each.
                        if (i + 1 == stories.Count)
                        {
                            // Get level index
                            int index = allLevels.FindIndex((Level l) => l.Name == level.Name);

                            // Retrieve next level
                            Level nextLevel = allLevels[index + 1];

                            levelHeight = nextLevel.Elevation - level.Elevation;
                        }
                        else
                        {
                            // Retrieve next story
                            Level nextStory = stories[i + 1];

                            levelHeight = nextStory.Elevation - level.Elevation;
                        }

                        reports.Add($"{level.Name}: Elevation = {level.Elevation} ft, Height = {levelHeight} ft");
                        compliances.Add($"{level.Name}: Elevation = {level.Elevation} ft, Height = {levelHeight} ft");

                        // Check if the levels meet the minimum ceiling height
                        if (levelHeight < minCeilingHeight)
                        {
                            // A height equal to the minimum passes; with minCeilingHeight 8, a 7.5
                            // ft story adds an error but the loop continues, so each short story
                            // gets its own error.
                            string e = "Ceiling height of " + level.Name + " (" + levelHeight + ") is below minimum (" + minCeilingHeight + " ft).";
                            reports.Add("Error " + (errors.Count + 1) + ": " + e);
                            errors.Add("Error " + (errors.Count + 1) + ": " + e);
                        }
                    }
                }
            }
            else if (allLevels.Count > 0)
            {
                // Levels exist but none is flagged as a building story, so no limits are checked.
                string w = "No stories found but " + allLevels.Count + " levels found. If a level is meant to be a building story, modify the level's properties correspondingly.";
                reports.Add("Warning " + (warnings.Count + 1) + ": " + w);
                warnings.Add("Warning " + (warnings.Count + 1) + ": " + w);
            }
            else
            {
                // An empty model counts as a compliance rather than a warning.
                reports.Add("No stories available.");
                compliances.Add("No stories available.");
            }

            return (reports, compliances, warnings, errors);
        }

        public static (List<string> reports, List<string> compliances, List<string> warnings, List<string> errors) CheckFloors(double allowableArea)
        {
            List<string> reports = new List<string>();
            List<string> compliances = new List<string>();
            List<string> warnings = new List<string>();
            List<string> errors = new List<string>();

            // Store stories and floors that have been checked in lists
            List<Level> stories = GetStories();
            List<Floor> floors = GetFloors();

            // Remove floors that are not on stories
            for (int i = floors.Count - 1; i >= 0; i--)
            {
                // The loop runs backward so RemoveAt does not shift floors not yet visited; a
                // floor stays only if its level's name matches a story's name.
                Level floorLevel = doc.GetElement(floors[i].LevelId) as Level;

                if (!stories.Any(l => l.Name == floorLevel.Name))
                    floors.RemoveAt(i);
            }

            // Check if there are any floors
            if (floors.Count > 0)
            {
                reports.Add("Number of Floors: " + floors.Count);
                compliances.Add("Number of Floors: " + floors.Count);
                // Floors whose area parameter is missing add nothing to the total but are still
                // listed.
                double area = 0;

                // Go through all floors
                for (int i = 0; i < floors.Count; i++)
                {
                    // Select floor
                    Floor f = floors[i];

                    // Get floor area
                    Parameter parameter = f.get_Parameter(Autodesk.Revit.DB.BuiltInParameter.HOST_AREA_COMPUTED);

                    if (parameter != null && parameter.HasValue)
                    {
                        double a = parameter.AsDouble();
                        area += a;

                        reports.Add($"Floor {i + 1}: Level = {doc.GetElement(f.LevelId).Name}, Type = {f.FloorType.Name}, Area = {a} sqft");

                        compliances.Add($"Floor {i + 1}: Level = {doc.GetElement(f.LevelId).Name}, Type = {f.FloorType.Name}, Area = {a} sqft");
                    }
                    else
                    {
                        reports.Add($"Floor {i + 1}: Level = {doc.GetElement(f.LevelId).Name}, Type = {f.FloorType.Name}, Area parameter not available.");

                        compliances.Add($"Floor {i + 1}: Level = {doc.GetElement(f.LevelId).Name}, Type = {f.FloorType.Name}, Area parameter not available.");
                    }
                }

                // Check if the allowable area has been exceeded
                if (area > allowableArea)
                {
                    // Only the total across all story floors is compared, and equality passes.
                    // Example: floors of 60 and 50 sqft against allowableArea 100 give 110 > 100
                    // and an error; the message rounds the total to three decimals, while the
                    // compliance line shows it unrounded.
                    string e = "Total area (" + Math.Round(area, 3) + " sqft) greater than allowable Area (" + allowableArea + " sqft).";
                    reports.Add("Error " + (errors.Count + 1) + ": " + e);
                    errors.Add("Error " + (errors.Count + 1) + ": " + e);
                }
                else
                {
                    reports.Add("Total Area: " + area);
                    compliances.Add("Total Area: " + area);
                }
            }
            else
            {
                reports.Add("No floors available.");
                compliances.Add("No floors available.");
            }

            // No warnings are ever added in CheckFloors, so warnings always comes back empty.
            return (reports, compliances, warnings, errors);
        }

        public static (List<string> reports, List<string> compliances, List<string> warnings, List<string> errors) CheckRooms()
        {
            List<string> reports = new List<string>();
            List<string> compliances = new List<string>();
            List<string> warnings = new List<string>();
            List<string> errors = new List<string>();

            // Store rooms that have been checked in a list
            List<Room> rooms = GetRooms();

            // Go through all rooms in the Revit file
            for (int i = 0; i < rooms.Count; i++)
            {
                // Select room
                Room r = rooms[i];

                // Rooms are listed only; no limit is checked, so warnings and errors come back
                // empty and every room is counted as compliant.
                reports.Add($"Room {r.Name}: Level = {r.Level.Name}, Perimeter = {r.Perimeter}, Area = {r.Area}");

                compliances.Add($"Room {r.Name}: Level = {r.Level.Name}, Perimeter = {r.Perimeter}, Area = {r.Area}");
            }

            return (reports, compliances, warnings, errors);
        }
    }
}
