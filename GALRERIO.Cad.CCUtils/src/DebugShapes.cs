/*
 * Collects shapes, points, axes and text labels into a named tree of groups for debug display,
 * each shape carrying a name, colour, optional transparency and size. DebugShapes holds NamedShape
 * and DebugLabel entries plus nested DebugShapes groups. Helper methods build the geometry to show
 * and add it with a given or random colour, such as arrows along a point sequence, axis markers
 * and plane faces. The static builders return bare shapes and need no group.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using BELTETRA.OCDotNet;

namespace GALRERIO.Cad.CCUtils
{
    public class NamedShape
    {
        public OCTopoDS_Shape Shape;
        public string Name = "No Name";
        public Color Color = Color.Empty;
        /// <summary>
        /// Stays NaN unless the four-argument AddShape sets it, directly or through the
        /// five-argument AddPoint.
        /// </summary>
        public double Transperancy = double.NaN;
        /// <summary>
        /// Left at zero except where the AddPoint and AddPoints helpers assign it.
        /// </summary>
        public double Size;

        public NamedShape()
        {
        }
    }

    public class DebugLabel
    {
        public Color Color = Color.Black;
        public OCgp_Pnt AnchorPoint;
        public double Size;
        public string Text;

        public DebugLabel()
        {
        }
    }

    public class DebugShapes
    {
        public string Name = "No Name";
        public Color NodeColor = Color.Black;


        public List<NamedShape> NamedShapes = new List<NamedShape>();
        public List<DebugShapes> SubShapes = new List<DebugShapes>();
        /// <summary>
        /// One generator shared by all instances, seeded once from the clock ticks cast to int.
        /// </summary>
        static Random r = new Random((int) DateTime.Now.Ticks);

        List<DebugLabel> debugLabels = new List<DebugLabel>();

        public DebugShapes()
        {
            // Replaces the field default, so the parameterless constructor names the group Debug.
            Name = "Debug";
        }

        public DebugShapes(string name)
        {
            Name = name;
        }

        public static DebugShapes New(string name)
        {
            return new DebugShapes(name);
        }

        public int LabelCount => debugLabels.Count;

        public IEnumerable<DebugLabel> DebugLabels => debugLabels;

        /// <summary>
        /// The label stays black unless a colour is passed.
        /// </summary>
        public DebugLabel Addlabel(OCgp_Pnt anchorPoint, string text, double size, Color? color = null)
        {
            var l = new DebugLabel {AnchorPoint = anchorPoint, Text = text, Size = size};
            if (color != null)
                l.Color = color.Value;
            debugLabels.Add(l);
            return l;
        }

        /// <summary>
        /// Each call draws a fresh random colour, so the same shapes get different colours from run
        /// to run.
        /// </summary>
        public NamedShape AddShape(string name, OCTopoDS_Shape shape = null)
        {
            return AddShape(name, shape, GetRandomColor());
        }

        public NamedShape AddShape(string name, OCTopoDS_Shape shape, Color c)
        {
            var s = new NamedShape {Shape = shape, Name = name, Color = c};
            NamedShapes.Add(s);
            return s;
        }

        public static Color GetRandomColor()
        {
            // The upper bound of Next is exclusive, so each channel lies in 0 to 224, and the
            // colour is fully opaque.
            return Color.FromArgb(r.Next(0, 225), r.Next(0, 225), r.Next(0, 225));
        }

        /// <summary>
        /// Always adds a sub-group, left empty when shape is null, and names its children Face0,
        /// Face1 and so on in iteration order.
        /// </summary>
        public void AddFacesRandomColor(string name, OCTopoDS_Shape shape)
        {
            var ds = AddSubShape(name);

            if (shape != null)
            {
                int i = 0;
                foreach (var face in shape.Faces(OCTopAbs_ShapeEnum.TopAbs_SHAPE))
                {
                    ds.AddShape("Face" + (i++), face, GetRandomColor());
                }
            }
        }

        /// <summary>
        /// Same pattern for edges, with children named Edge0, Edge1 and so on.
        /// </summary>
        public void AddEdgesRandomColor(string name, OCTopoDS_Shape shape)
        {
            var ds = AddSubShape(name);

            if (shape != null)
            {
                int i = 0;
                foreach (var face in shape.Edges())
                {
                    ds.AddShape("Edge" + (i++), face, GetRandomColor());
                }
            }
        }

        public NamedShape AddShape(string name, OCTopoDS_Shape shape, Color c, double trans)
        {
            var ss = AddShape(name, shape, c);
            ss.Transperancy = trans;
            return ss;
        }

        public DebugShapes AddSubShape(string name)
        {
            return AddSubShape(new DebugShapes(name));
        }

        public DebugShapes AddSubShape(DebugShapes ds)
        {
            SubShapes.Add(ds);
            return ds;
        }

        public void AddWires(string name, IEnumerable<OCTopoDS_Wire> wires)
        {
            AddShape(name, OCCBuilder.CreateCompoundShape(wires));
        }

        public void AddWire(string name, OCTopoDS_Wire wire)
        {
            AddShape(name, wire);
        }

        public void AddWires(string name, IEnumerable<OCTopoDS_Wire> wires, Color c)
        {
            AddShape(name, OCCBuilder.CreateCompoundShape(wires), c);
        }

        public void AddEdges(string name, IEnumerable<OCTopoDS_Edge> edges, Color c)
        {
            AddShape(name, OCCBuilder.CreateCompoundShape(edges), c);
        }

        public void AddEdge(string name, OCTopoDS_Edge edge, Color c)
        {
            AddShape(name, edge, c);
        }

        public void AddShapes(string name, IEnumerable<OCTopoDS_Shape> shapes)
        {
            AddShape(name, shapes.CreateCompoundShape());
        }

        public void AddAxis(string name, OCgp_Ax1 ax, double size)
        {
            AddAxis(name, ax, size, Color.Red);
        }

        public void AddAxis(string name, OCgp_Ax1 ax, double size, Color color)
        {
            var e = CreateArrow(ax.Location(), ax.Direction(), size);
            AddShape(name, e, color);
        }

        /// <summary>
        /// Builds an arrow of the given length along Z at the origin, then moves it so its base
        /// sits on pos and it points along dir.
        /// </summary>
        static OCTopoDS_Shape CreateArrow(OCgp_Pnt pos, OCgp_Dir dir, double lenght)
        {
            var a = MakeArrow(lenght);
            var t = new OCgp_Trsf();
            t.SetDisplacement(new OCgp_Ax3(OCgp.Origin(), OCgp.DZ()), new OCgp_Ax3(pos, dir));
            return a.TransformShape(t);
        }

        public static OCTopoDS_Compound MakeArrows(IEnumerable<OCgp_Pnt2d> points)
        {
            return MakeArrows(points.To3D());
        }

        /// <summary>
        /// Draws one arrow per step between consecutive distinct points, starting at the earlier
        /// point, with length equal to their distance. A repeated point adds nothing but still
        /// becomes the next start, so A, B, B, C gives arrows A to B and B to C.
        /// </summary>
        public static OCTopoDS_Compound MakeArrows(IEnumerable<OCgp_Pnt> points)
        {
            if (points == null) return null;
            OCgp_Pnt lastPoint = null;

            var c = OCCBuilder.MakeCompound();
            foreach (var p in points)
            {
                if (lastPoint != null && !OCUtils.EqualPoint(p, lastPoint))
                {
                    var dist = p.Distance(lastPoint);
                    var s = MakeSimpleAxis(new OCgp_Ax1(lastPoint, OCUtils.GetDir(lastPoint, p)), dist);
                    OCCBuilder.Add(c, s);
                }

                lastPoint = p;
            }

            return c;
        }

        /// <summary>
        /// Same walk as MakeArrows, but with plain straight edges instead of arrows.
        /// </summary>
        public static OCTopoDS_Compound MakeEdges(IEnumerable<OCgp_Pnt> points)
        {
            if (points == null) return null;
            OCgp_Pnt lastPoint = null;

            var c = OCCBuilder.MakeCompound();
            foreach (var p in points)
            {
                if (lastPoint != null && !OCUtils.EqualPoint(p, lastPoint))
                {
                    OCCBuilder.Add(c, lastPoint.MakeEdgeTo(p));
                }

                lastPoint = p;
            }

            return c;
        }

        public static OCTopoDS_Compound MakeArrows(OCTopoDS_Wire wire)
        {
            if (wire == null) return null;
            return MakeArrows(wire.PointsOfWire());
        }

        /// <summary>
        /// Returns null when the points coincide, because there is no length to draw.
        /// </summary>
        public static OCTopoDS_Shape MakeSimpleAxis(OCgp_Pnt p1, OCgp_Pnt p2)
        {
            var ax = new OCgp_Ax1(p1, p1.Direction(p2));
            var dist = p1.Distance(p2);
            if (dist.IsZero()) return null;
            return MakeSimpleAxis(ax, dist);
        }

        public static OCTopoDS_Shape MakeSimpleAxis(OCgp_Ax1 ax, double size)
        {
            // Draws a shaft from the origin to (size, 0, 0) and two barbs from its tip back to
            // (0.7 size, ±0.1 size, 0), then maps the X axis onto ax. For size 10 the barbs end at
            // (7, 1, 0) and (7, -1, 0).
            var p1 = new OCgp_Pnt();
            var p2 = new OCgp_Pnt(size, 0, 0);
            var p3 = new OCgp_Pnt(size * 0.7, size * 0.1, 0);
            var p4 = new OCgp_Pnt(size * 0.7, -size * 0.1, 0);
            var line = new OCBRepBuilderAPI_MakeEdge(p1, p2).Edge();
            var l1 = new OCBRepBuilderAPI_MakeEdge(p2, p3).Edge();
            var l2 = new OCBRepBuilderAPI_MakeEdge(p2, p4).Edge();
            var c = OCCBuilder.MakeCompound();

            var t = new OCgp_Trsf();
            t.SetDisplacement(new OCgp_Ax3(OCgp.Origin(), OCgp.DX()), new OCgp_Ax3(ax.Location(), ax.Direction()));
            OCCBuilder.Add(c, line);
            OCCBuilder.Add(c, l1);
            OCCBuilder.Add(c, l2);
            return c.Transformed(t, false).AsCompound();
        }

        /// <summary>
        /// Make an annular arrow with size 2 shaft, size 5 arrow tip, with origin on
        /// the attachment point and lenght following the z-axis. 
        /// </summary>
        public static OCTopoDS_Shape MakeArrow(double lenght)
        {
            var size = 5.0;
            var tipSize = 1.0; // Size of tip radii.
            var shaftSize = 2.0; // size of shaft radii.
            var tipLenght = 27.0;
            var shaftLenght = 117.0;

            // Scales the 117 + 27 = 144 reference length to the one requested. For lenght 72 the
            // scale is 0.5, giving a shaft 58.5 long with radius 1 and a cone 13.5 long narrowing
            // from radius 2.5 to 0.5.
            var scale = lenght / (shaftLenght + tipLenght);
            var xr = size * scale;
            tipSize *= scale;
            shaftSize *= scale;
            tipLenght *= scale;
            shaftLenght *= scale;


            // move cone to shaft end
            var xf = new OCgp_Trsf();
            // The cone is built from z = 0 and then lifted to the end of the shaft, so the arrow
            // spans 0 to lenght.
            xf.SetTranslation(new OCgp_Vec(0, 0, shaftLenght));


            // Base radius xr at z = 0 tapering to tipSize at the top, so the tip is blunt rather
            // than pointed.
            var cone = new OCBRepPrimAPI_MakeCone(xr, tipSize, tipLenght).Shape();
            cone = cone.TransformShape(xf);
            var cylinder = new OCBRepPrimAPI_MakeCylinder(shaftSize, shaftLenght).Shape();

            var c = new OCTopoDS_Compound();
            var b = new OCBRep_Builder();

            b.MakeCompound(c);
            b.Add(c, cylinder);
            b.Add(c, cone);

            return c;
        }

        /// <summary>
        /// Places three arrows on the frame's X, Y and Z directions, coloured red, green and blue,
        /// inside a sub-group named after the frame.
        /// </summary>
        public void AddAxis3(string name, OCgp_Ax3 ax3, double size)
        {
            var z = CreateArrow(ax3.Location(), ax3.Direction(), size);
            var x = CreateArrow(ax3.Location(), ax3.XDirection(), size);
            var y = CreateArrow(ax3.Location(), ax3.YDirection(), size);

            var ds = AddSubShape(name);
            ds.AddShape(name + ".X", x, Color.Red);
            ds.AddShape(name + ".Y", y, Color.Green);
            ds.AddShape(name + ".Z", z, Color.Blue);
        }

        public void AddPoint(string name, OCgp_XYZ p, double size, Color color)
        {
            // Wraps the point in a vertex shape and stores size on the new entry, as the other
            // AddPoint overloads also do.
            var v = new OCBRepBuilderAPI_MakeVertex(new OCgp_Pnt(p)).Vertex();

            AddShape(name, v, color).Size = size;
        }

        public void AddPoints(string name, IEnumerable<OCgp_Pnt> points, double size, Color color)
        {
            // All points go into one compound, so they share a single entry, colour and size.
            var comp = points.ToVertices().ToCompound();
            AddShape(name, comp, color).Size = size;
        }

        public void AddPoints(string name, IEnumerable<OCgp_Pnt2d> points, double size, Color color)
        {
            AddPoints(name, points.To3D(), size, color);
        }

        public void AddPoint(string name, OCgp_Pnt p, double size, Color color, double trans)
        {
            var v = new OCBRepBuilderAPI_MakeVertex(p).Vertex();

            AddShape(name, v, color, trans).Size = size;
        }

        public void AddPoint(string name, OCgp_Pnt p, double size, Color color)
        {
            var v = new OCBRepBuilderAPI_MakeVertex(p).Vertex();

            AddShape(name, v, color).Size = size;
        }

        public static OCTopoDS_Face MakeFaceFromPlane(OCgp_Pln plane, double size)
        {
            // The face spans minus size to size in both plane parameters, a square of side 2 size
            // centred on the plane's origin.
            return new OCBRepBuilderAPI_MakeFace(plane, -size, size, -size, size).Face();
        }
    }
}
