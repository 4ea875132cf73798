/*
 * Holds one plan: its name, area, width, depth and its wall, door and room lists. It can be built
 * from ready lists, or from three JSON objects whose property names become the element names.
 */
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

namespace CodeCheck.Model
{
    public class Model
    {
        public string Name { get; set; }
        public double Area { get; set; }
        public double Width { get; set; }
        public double Depth { get; set; }
        public List<Wall> Walls { get; set; }
        public List<Door> Doors { get; set; }
        public List<Room> Rooms { get; set; }

        public Model(string name, double area, double width, double depth, List<Wall> walls, List<Door> doors, List<Room> rooms)
        {
            Name = name;
            Area = area;
            Width = width;
            Depth = depth;
            Walls = walls;
            Doors = doors;
            Rooms = rooms;
        }

        public Model(string name, double area, double width, double depth, JObject wallData, JObject doorData, JObject roomData)
        {
            // A JObject with no properties gives an empty list, not null.
            var walls = new List<Wall>();
            var doors = new List<Door>();
            var rooms = new List<Room>();

            // Walls are built first because every door is built with the finished wall list.
            foreach(var entry in wallData)
            {
                // Each entry value must be a JSON object, or the cast throws and the constructor
                // fails.
                var wall = Helper.GetWall(entry.Key, (JObject)entry.Value);
                walls.Add(wall);
            }

            foreach (var entry in doorData)
            {
                var door = Helper.GetDoor(entry.Key, (JObject)entry.Value, walls);
                doors.Add(door);
            }

            foreach (var entry in roomData)
            {
                var room = Helper.GetRoom(entry.Key, (JObject)entry.Value);
                rooms.Add(room);
            }

            Name = name;
            Area = area;
            Width = width;
            Depth = depth;
            Walls = walls;
            Doors = doors;
            Rooms = rooms;
        }
    }
}
