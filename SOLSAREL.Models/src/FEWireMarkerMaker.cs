using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.CoreLib;
using SOLSAREL.Models;
using System.Collections.Generic;
using System.Linq;

namespace SOLSAREL.Models
{
    /// <summary>
    /// 管子标记生成
    /// </summary>
    public static class FEWireMarkerMaker
    {
        /// <summary>
        /// Only target parts that produce at least one marker wire appear in the result, each
        /// paired with its wires.
        /// </summary>
        public static List<WiresMarkerMakerResult> Make(IEnumerable<FETubePart> tragetParts,IEnumerable<FETubePart> parts, bool useOuter, bool useInner)
        {
            List<WiresMarkerMakerResult> res = new List<WiresMarkerMakerResult>();
            foreach (var p in tragetParts)
            {
                var wires = MakeMarkers(p, parts, useOuter, useInner);
                if (wires.Count > 0)
                {
                    var r = new WiresMarkerMakerResult(p, wires);
                    res.Add(r);
                }
            }
            return res;
        }

        /// <summary>
        /// Intersects the target's outer shell with the outer and/or inner shell of each part in
        /// parts, depending on the flags. All resulting wires are collected into one list.
        /// </summary>
        private static List<FEMarkerWire> MakeMarkers(FETubePart part, IEnumerable<FETubePart> parts, bool useOuter, bool useInner)
        {
          
            List<FEMarkerWire> wires = new List<FEMarkerWire>();
            var shell = MakeShell(part, true);
            foreach (var p in parts)
            {
                if (useOuter)
                {
                    var shell2 = MakeShell(p, true);
                    wires.AddRange(MakeMarkersFromWires(GetWires(shell, shell2)));
                }
                if (useInner)
                {
                    var shell2 = MakeShell(p, false);
                    wires.AddRange(MakeMarkersFromWires(GetWires(shell, shell2)));
                }
            }
            return wires;
        }

        private static IEnumerable<FEMarkerWire> MakeMarkersFromWires(IEnumerable<OCTopoDS_Wire> wires)
        {
            foreach (var wire in wires)
            {
                yield return new FEMarkerWire(wire);
            }
        }

        private static List<OCTopoDS_Wire> GetWires(OCTopoDS_Shape face1, OCTopoDS_Shape face2)
        {
            // The section is built with approximation and parameter curves on both shapes. Its
            // edges are joined into wires with a tolerance of 0.001, and a failed section yields
            // an empty list.
            var section = new OCBRepAlgoAPI_Section(face1, face2, false);
            List<OCTopoDS_Wire> resWires = new List<OCTopoDS_Wire>();
            section.Approximation(true);
            section.ComputePCurveOn1(true);
            section.ComputePCurveOn2(true);
            section.Build();
            if (section.IsDone())
            {
                resWires = section.SectionEdges().Edges().ToList().ConnectEdgesToWires(0.001, false);
            }
            return resWires;
        }

        private static OCTopoDS_Shape MakeShell(FETubePart part, bool outer)
        {
            var profile = part.GetProfile();
            var wire = profile.OuterContour;
            // A profile with no inner contour falls back to its outer contour, so the inner
            // request then produces the same shell as the outer one.
            if (!outer && profile.InnerContour != null)
            {
                wire = profile.InnerContour;
            }
            if (part.IsBend)
            {
                // A bent part's contour is placed at its start axis and swept around the bend's
                // center axis by the bend angle.
                var axis = part.GetAxis(0);
                var dir = part.UpDir;
                var w = wire.GetWireAt(axis.Location(), axis.Direction(),dir);
                var angle=part.AsBend.GetAngle();
                var center = part.AsBend.AxisOnCenter;
                var axis2 = center.Axis();
                var mkRevol = new OCBRepPrimAPI_MakeRevol(w, axis2,angle, true);
                var shape = mkRevol.Shape();
                return shape;
            }
            else
            {
                // A straight part's contour is placed at its start axis and extruded along the
                // axis direction by the part's length.
                var axis = part.GetAxis(0);
                var upDir=part.UpDir;
                return OCUtils.MakePrism(wire.GetWireAt(axis.Location(), axis.Direction(), upDir), axis.Direction(), 0, part.GetLength());
            }
        }

    }
}
