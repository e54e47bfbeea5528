/*
 * Supports saving and loading model items to an archive. ItemSerializeContext carries the shape
 * set and an optional bend tool set that the load and store methods receive. MemberSerialize
 * stores a node in a named subfolder and loads it back, and a missing subfolder reads as null.
 * PathSerialize flattens a CAM path's points into a dictionary with keys like "name.i.Field", plus
 * a separate "PathData" dictionary for length, flags and the centre point. It reads them back and
 * fills in defaults for keys that may be absent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GALRERIO.Cad.CCUtils;
using Solsarel.Tech.Plasma;
using SOLSAREL.AppFrameWork;
using System.Drawing;
using WindMill.Archive;
using WindMill.StructStorage;

namespace SOLSAREL.Models
{
    public class ItemSerializeContext : ISerializeContext
    {
        ShapeSet shapes;
        BendToolSet tools;

        /// <summary>
        /// The default context starts with an empty ShapeSet and no bend tools.
        /// </summary>
        public ItemSerializeContext()
        {
            shapes = new ShapeSet();
            tools = null;
        }

        public ItemSerializeContext(ShapeSet shapes, BendToolSet tools = null)
        {
            this.shapes = shapes;
            this.tools = tools;
        }

        public ShapeSet ShapeSet
        {
            get { return shapes; }
        }

        /// <summary>
        /// Returns null when no tool set was given, instead of looking anything up.
        /// </summary>
        public BendTool GetBendTool(string id)
        {
            if (tools == null)
                return null;
            return tools.Get(id);
        }

        public bool HasTools()
        {
            return tools != null;
        }

        /// <summary>
        /// Returns an empty list when there is no tool set, so callers can loop over it without
        /// checking for null.
        /// </summary>
        public IEnumerable<BendTool> GetTools()
        {
            if (tools != null)
                return tools.Tools;
            return new List<BendTool>();
        }
    }

    public static class MemberSerialize
    {
        /// <summary>
        /// Stores a JD2Node to a subfolder of a Folder.
        /// </summary>
        public static void StoreToSubfolder<T> (this WindMill.Archive.IFolder folder, T node, 
            ISerializeContext context, string name) where T : JD2Node, new()
        {
            // A null node writes no subfolder. LoadFromSubfolder then returns null for that name,
            // so null survives a save and load.
            if (node != null)
            {
                WindMill.Archive.IFolder subFolder = folder.SubFolderCreate(name);
                node.StoreToArchive(subFolder, context);
            }
        }

        /// <summary>
        /// Loads a JD2Node from a archive subfolder.
        /// </summary>
        public static T LoadFromSubfolder<T>(this WindMill.Archive.IFolder folder, 
            ISerializeContext context, string name) where T : JD2Node, new()
        {
            // T needs a parameterless constructor. A fresh instance is made and then filled from
            // the subfolder.
            if (folder.FolderExist(name))
            {
                WindMill.Archive.IFolder subFolder = folder.SubFolder(name);
                T value = new T();
                value.LoadFromArchive(subFolder, context);
                return value;
            }
            return null;
        }
    }

    public static class PathSerialize
    {
        public static void StorePathPart(this DataDictionary dd, string name, CamPath path)
        {
            var dict = new DataDictionary();
            // The point count goes first, because LoadPath reads it to know how many keyed entries
            // to read back.
            dict.AddValue("Count", path.Points.Count);
            for (int i = 0; i < path.Points.Count; i++)
            {
                // Each point's keys carry its index. For name "Cut", point 2 is stored under
                // "Cut.2.Point", "Cut.2.Dir" and so on.
                string key = name + "." + i.ToString() + ".";
                var pp = path.Points[i];
                OCSerialize.AddPoint(dict, key + "Point", pp.Point);
                OCSerialize.AddPoint2D(dict, key + "Point2D", pp.Point2D);
                OCSerialize.AddDir(dict, key + "Dir", pp.Normal);
                // The motion type is stored by its enum name, and LoadPath parses it back with
                // GetEnum.
                dict.AddValue(key + "MotionType", pp.MotionType.ToString());
                dict.AddValue(key + "Curvature", pp.Curvature);
            }

            DataDictionary pathDict = new DataDictionary();
            pathDict.AddValue("Length", path.Length);
            pathDict.AddValue("IsCircle", path.IsCircle);
            pathDict.AddValue("IsPlaner", path.IsPlaner);

            // The centre point keys are written only when the path has a centre point. LoadPath
            // checks for "CenterPoint" before reading them.
            if (path.CenterPoint != null)
            {
                OCSerialize.AddPoint(pathDict, "CenterPoint", path.CenterPoint.Point);
                OCSerialize.AddPoint2D(pathDict, "CenterPoint2D", path.CenterPoint.Point2D);
                OCSerialize.AddDir(pathDict, "CenterDir", path.CenterPoint.Normal);
                pathDict.AddValue("CenterMotionType", path.CenterPoint.MotionType.ToString());
                pathDict.AddValue("CenterCurvature", path.CenterPoint.Curvature);
            }

            dd.AddValue("PathData", pathDict);
            dd.AddValue(name, dict);
        }

        public static CamPath LoadPath(this DataDictionary dd, string name)
        {
            var dict = dd.GetValue<DataDictionary>(name);
            var ppoints = new List<PathPoint>();
            int n = dict.GetInt32("Count");
            for (int i = 0; i < n; i++)
            {
                string key = name + "." + i.ToString() + ".";
                var point = OCSerialize.GetPoint(dict, key + "Point");
                var p2D = OCSerialize.GetPoint2D(dict, key + "Point2D");
                var dir = OCSerialize.GetDir(dict, key + "Dir");
                var motionType = dict.GetEnum<MotionType>(key + "MotionType");
                // Curvature may be absent, and then it defaults to 0.
                double curvature = 0d;
                if (dict.Contains(key + "Curvature"))
                {
                    curvature = dict.GetDouble(key + "Curvature");
                }
                var ppoint = new PathPoint(point, dir, p2D, motionType, curvature);
                ppoints.Add(ppoint);
            }
            var path = new CamPath(ppoints);
            // Without "PathData" the path keeps whatever length and flags the CamPath constructor
            // gives it.
            if (dd.Contains("PathData"))
            {
                var pathDict = dd.GetValue<DataDictionary>("PathData");
                path.Length = pathDict.GetDouble("Length");
                path.IsCircle = pathDict.GetBoolean("IsCircle");
                if (pathDict.Contains("CenterPoint"))
                {
                    var point = OCSerialize.GetPoint(pathDict, "CenterPoint");
                    var p2D = OCSerialize.GetPoint2D(pathDict, "CenterPoint2D");
                    var dir = OCSerialize.GetDir(pathDict, "CenterDir");
                    var motionType = pathDict.GetEnum<MotionType>("CenterMotionType");
                    double curvature = 0d;
                    if (pathDict.Contains("CenterCurvature"))
                    {
                        curvature = pathDict.GetDouble("CenterCurvature");
                    }
                    path.CenterPoint = new PathPoint(point, dir, p2D, motionType, curvature);
                }
                // IsPlaner is read only when it exists and otherwise keeps the constructor's
                // value.
                if(pathDict.Contains("IsPlaner"))
                {
                    path.IsPlaner = pathDict.GetBoolean("IsPlaner");
                }
            }
           
            return path;
        }
    }
}
