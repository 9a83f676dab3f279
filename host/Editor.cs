// The Unity editor's part: the main scene's object carrying the waypoint tracker's data fields and
// the two waypoint CSV tools, the backyard's turning decoration, and the inspector as two typed
// commands, `set OBJECT COMPONENT FIELD VALUE` and `fields OBJECT COMPONENT`.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Host
{
    public static class Editor
    {
        /// <summary>
        /// The tools object: both tools point at the tracker beside them, their inspector flags off.
        /// </summary>
        public static void BuildTools()
        {
            GameObject tools = new GameObject("WaypointTools");
            OMT_CS omt = tools.AddComponent<OMT_CS>();
            tools.AddComponent<OMTSaveWaypointData_CSV_CS>().omtComponent = omt;
            tools.AddComponent<OMTLoadWaypointData_CSV_CS>().omtComponent = omt;
        }

        /// <summary>
        /// In the backyard scene, a balloon beside the board that turns about its up axis and rises.
        /// </summary>
        public static void Decorate(string scene)
        {
            if (scene != "backyard_41_scene")
            {
                return;
            }
            GameObject balloon = new GameObject("Balloon");
            balloon.transform.position = new Vector3(8, 4, -12);
            balloon.AddComponent<rotate>().rotateAmount = Vector3.up;
        }

        /// <summary>
        /// Sets a public field as the inspector would: numbers, bools, strings (the rest of the
        /// line) and enums (name or number). A list of waypoint groups takes one more group:
        /// `ID ACTIVE X,Y,Z X,Y,Z ...`.
        /// </summary>
        public static void Set(string[] words, TextWriter output)
        {
            Component component = Find(words[1], words[2], output);
            if (component == null)
            {
                return;
            }
            FieldInfo field = component.GetType().GetField(words[3]);
            if (field == null || words.Length < 5)
            {
                output.WriteLine("[host] set needs a public field of " + words[2] + " and a value");
                return;
            }
            string[] values = words.Skip(4).ToArray();
            try
            {
                if (field.GetValue(component) is List<OMT_CS.WayPointsClass> groups)
                {
                    groups.Add(Group(values));
                }
                else
                {
                    string value = string.Join(" ", values);
                    field.SetValue(component, field.FieldType.IsEnum ? Enum.Parse(field.FieldType, value, true)
                        : Convert.ChangeType(value, field.FieldType, CultureInfo.InvariantCulture));
                }
            }
            catch (Exception e) when (e is FormatException || e is ArgumentException || e is InvalidCastException || e is OverflowException)
            {
                output.WriteLine("[host] " + field.Name + " takes a " + field.FieldType.Name + ", not " + string.Join(" ", values));
            }
        }

        /// <summary>
        /// Prints the component's public fields, one a line.
        /// </summary>
        public static void Fields(string[] words, TextWriter output)
        {
            Component component = Find(words[1], words[2], output);
            if (component == null)
            {
                return;
            }
            output.WriteLine(words[2] + " on " + words[1] + ":");
            foreach (FieldInfo field in component.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                object value = field.GetValue(component);
                if (value is List<OMT_CS.WayPointsClass> groups)
                {
                    value = groups.Count + " groups" + string.Concat(groups.Select(g => "; " + g.id + (g.activeWaypointGroup ? " active " : " inactive ")
                        + g.waypointTotal + ": " + string.Join(" ", g.waypointPosition)));
                }
                else if (value == null || value is UnityEngine.Object o && !o)
                {
                    value = "null";
                }
                output.WriteLine("  " + field.Name + ": " + Convert.ToString(value, CultureInfo.InvariantCulture));
            }
        }

        static Component Find(string objectName, string componentName, TextWriter output)
        {
            GameObject target = GameObject.Find(objectName);
            Component component = target == null ? null : target.GetComponent(componentName);
            if (component == null)
            {
                output.WriteLine("[host] no " + componentName + " on an object named " + objectName);
            }
            return component;
        }

        /// <summary>
        /// A waypoint group as the tracker records one: each point with no turn, unit scale and the
        /// time it was added.
        /// </summary>
        static OMT_CS.WayPointsClass Group(string[] values)
        {
            var group = new OMT_CS.WayPointsClass { id = values[0], activeWaypointGroup = bool.Parse(values[1]) };
            foreach (string point in values.Skip(2))
            {
                float[] xyz = point.Split(',').Select(n => float.Parse(n, CultureInfo.InvariantCulture)).ToArray();
                group.waypointPosition.Add(new Vector3(xyz[0], xyz[1], xyz[2]));
                group.waypointRotation.Add(Quaternion.identity);
                group.waypointScale.Add(Vector3.one);
                group.waypointTimeStamp.Add(Time.time);
            }
            group.waypointTotal = group.waypointPosition.Count;
            return group;
        }
    }
}
