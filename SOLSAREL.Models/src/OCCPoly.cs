/*
 * Converts between wire or face shapes and SharpNest polygons for nesting, and builds simple
 * closed wires in the Z = 0 plane. MakePolygonFromFace picks the wires: the face's wires sorted by
 * mass, or a bounding-box rectangle for any other shape. MakePolygonFromWires turns the first wire
 * into the outer polygon and adds the rest as reversed child holes. PolygonFromWire samples each
 * wire into points and records the bounds.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using Solsarel.Core;
using SOLSAREL.AppFrameWork;
using System;
using System.Collections.Generic;
using System.Linq;
using GALRERIO.Cad.CoreLib;
using SharpNest;

namespace SOLSAREL.Models
{
    class OCCPoly
    {
        /// <summary>
        /// The first wire becomes the outer boundary and each later wire is added reversed, so
        /// holes run opposite to it; an empty list throws from First.
        /// </summary>
        public static OCTopoDS_Face WiresToFace(List<OCTopoDS_Wire> wires)
        {
            var mk = new OCBRepBuilderAPI_MakeFace(wires.First());
            foreach(var wire in wires.Skip(1))
            {
                mk.Add(wire.Reversed().AsWire());
            }
            return mk.Face();
        }
        public static OCgp_Pnt ToPoint(XY p) => new OCgp_Pnt(p.x, p.y, 0);
        
        /// <summary>
        /// Treats the whole wire as one composite curve and samples it so that no chord strays more
        /// than deflection from it; Z is dropped. Sample indices are 1-based, so the loop runs from
        /// 1 to n inclusive.
        /// </summary>
        public static SharpNest.Polygon PolygonFromWire(OCTopoDS_Wire wire, double deflection = 1 / 1000.0)
        {
            var curve = new OCBRepAdaptor_CompCurve(wire);
            var poly = new Polygon();
            var deflector = new OCGCPnts_UniformDeflection(curve, deflection);

            var n = deflector.NbPoints();
            
            for(int i = 1; i <= n; i++)
            {
                var i_p = deflector.Value(i);
                poly.push(i_p.X(), i_p.Y());
            }
            // Copies the bounding box onto the polygon so its x, y, width and height describe the
            // sampled points.
            var bnd = GeometryUtil.getPolygonBounds(poly);
            poly.x = bnd.x;
            poly.y = bnd.y;
            poly.width = bnd.width;
            poly.height = bnd.height;
            return poly;
        }
        /// <summary>
        /// Approximates the circle with 20 straight edges, not one circular edge. Point i sits at
        /// angle 2πi/20, so i = 0 is (midX + radius, midY) and each step turns 18 degrees; the last
        /// step adds the closing edge back to the first point.
        /// </summary>
        public static OCTopoDS_Wire CircleWire2D(double midX, double midY, double radius)
        {
            var pList = new List<OCgp_Pnt>();
            var builder = new OCBRepBuilderAPI_MakeWire();
            var N = 20;
            for (int i = 0; i < N; i++)
            {
                var angle = 2 * Math.PI * i / N;
                var x = midX + radius * Math.Cos(angle);
                var y = midY + radius * Math.Sin(angle);
                var p = new OCgp_Pnt(x, y, 0);
                pList.Add(p);
                if (i > 0)
                {
                    var edge = pList[i - 1].MakeEdgeTo(p);
                    builder.Add(edge);
                }
                if (i == N - 1)
                {
                    var lastEdge = p.MakeEdgeTo(pList[0]);
                    builder.Add(lastEdge);
                }
            }
            return builder.Wire();
        }

        /// <summary>
        /// Rectangle with one corner at the origin, traversed (0,0), (0,sizeY), (sizeX,sizeY),
        /// (sizeX,0), which is clockwise seen from +Z. It is returned in a list to fit the
        /// list-taking methods here.
        /// </summary>
        public static List<OCTopoDS_Wire> MakeRectWire(double sizeX, double sizeY)
        {
            var p1 = new OCgp_Pnt(0, 0, 0);
            var p2 = new OCgp_Pnt(0, sizeY, 0);
            var p3 = new OCgp_Pnt(sizeX, sizeY, 0);
            var p4 = new OCgp_Pnt(sizeX, 0, 0);

            var builder = new OCBRepBuilderAPI_MakeWire();
            var lines = new List<OCTopoDS_Edge>()
                { p1.MakeEdgeTo(p2), p2.MakeEdgeTo(p3), p3.MakeEdgeTo(p4), p4.MakeEdgeTo(p1) };
            foreach (var line in lines)
            {
                builder.Add(line);
            }
            return new List<OCTopoDS_Wire> { builder.Wire() };
        }
        /// <summary>
        /// Same corner order as MakeRectWire, but offset by the rectangle's x and y.
        /// </summary>
        public static OCTopoDS_Wire WireFromRect(Rectangle binBounds)
        {
            var p1 = new OCgp_Pnt(binBounds.x, binBounds.y, 0);
            var p2 = new OCgp_Pnt(binBounds.x, 
                binBounds.y + binBounds.height, 0);
            var p3 = new OCgp_Pnt(binBounds.x + binBounds.width, 
                binBounds.y + binBounds.height, 0);
            var p4 = new OCgp_Pnt(binBounds.x + binBounds.width, 
                binBounds.y, 0);
            var builder = new OCBRepBuilderAPI_MakeWire();
            var lines = new List<OCTopoDS_Edge>() 
                { p1.MakeEdgeTo(p2), p2.MakeEdgeTo(p3), p3.MakeEdgeTo(p4), p4.MakeEdgeTo(p1) };
            foreach (var line in lines)
            {
                builder.Add(line);
            }
            return builder.Wire();
        }
        /// <summary>
        /// True only for exactly one wire holding exactly one edge whose curve is a T; any other
        /// count of wires or edges gives false.
        /// </summary>
        public static bool IsSingleEdgeOfCurveType<T>(List<OCTopoDS_Wire> wires) where T : OCGeom_Curve
        {
            if (wires.Count == 1)
            {
                var edges = wires[0].EdgesOfWire().ToList();
                if (edges.Count == 1)
                {
                    var crv = edges[0].Curve();
                    if (crv is T)
                        return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Expects at least one wire, and the first wire becomes the outer polygon. With useHoles
        /// false, the remaining wires are ignored.
        /// </summary>
        public static Polygon MakePolygonFromWires(List<OCTopoDS_Wire> wires, bool useHoles)
        {
            Polygon poly = null;
            // Uses a deflection of 1.0, far coarser than the PolygonFromWire default of 0.001.
            var deflection = 1.0;
            foreach (var wire in wires)
            {
                if (poly == null)
                {
                    poly = OCCPoly.PolygonFromWire(wire.Oriented(OCTopAbs_Orientation.TopAbs_FORWARD).AsWire(), deflection);
                }
                else
                {
                    if (useHoles == false)
                        break;
                    // Each wire is set to FORWARD before sampling, and each hole is then reversed
                    // so its winding is opposite to the outer polygon's.
                    var holePoly = OCCPoly.PolygonFromWire(wire.Oriented(OCTopAbs_Orientation.TopAbs_FORWARD).AsWire(), deflection);
                    holePoly.reverse();
                    poly.InsertChild(holePoly);
                }
            }
            // A lone circular edge has the same outline at any angle, so rotation is switched off
            // for it; the 20-edge wires from CircleWire2D do not count as circular here.
            poly.AllowRotation = !IsSingleEdgeOfCurveType<OCGeom_Circle>(wires);
            return poly;
        }
        public static Polygon MakePolygonFromFace(OCTopoDS_Shape shape, bool useHoles)
        {
            if (shape.IsFace())
                return MakePolygonFromWires(OCUtils.SortWiresByMass(shape.Wires().ToList()), useHoles);

            // Shapes that are not faces are nested as their bounding-box rectangle.
            var rectOuterWire = shape.BoundingBox(true).MakeWire2D();
            return MakePolygonFromWires(new List<OCTopoDS_Wire>() { rectOuterWire }, useHoles);
        }   
    }
}
