/*
 * Represents a hole cut in a tube, bounded by an outer wire and an inner wire, and derives
 * geometry from them on demand. The side faces compound, its edge map, the sampled outer points,
 * the outer wire length, the X extents and the cutting points are each computed on first read and
 * cached, with null or NaN meaning not yet computed. The X extents are signed distances of the
 * sampled outer points from the tube's PlaneOnMin and drive the comparisons used to order holes.
 * Static helpers turn 3D points into unwrapped winding coordinates and rotate a 2D coordinate list
 * so that it starts at Y zero. Changing the cutting attribute invalidates the owning tube's
 * reconstruction and check result.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.CoreLib.TubeReconstruction;
using System;
using System.Collections.Generic;
using WindMill.Archive;

namespace GALRERIO.Cad.CoreLib
{
    public class TubeHole : ItemHole
    {
        public HoleReconstructionResult ReconstructionResult { get; set; }
        private TubeHoleCalcualationStatus _tubeHoleCalcualationStatus = new TubeHoleCalcualationStatus();
        public TubeHoleCalcualationStatus TubeHoleCalcualationStatus
        {
            get { return _tubeHoleCalcualationStatus; }
        }

        private double _outerWireLength = double.NaN;

        public TubeHole()
        {
        }

        public OCTopoDS_Compound SideFacesCompound
        {
            get
            {
                if (_sideFacesCompound == null)
                {
                    // Built from the outer wire's edges, sorted against the tube's shapes; a value
                    // assigned through the setter replaces it.
                    var outerSideEdges = new List<OCTopoDS_Edge>(OCIt.EdgesOfWire(OuterWire));
                    _sideFacesCompound = TubeHoles.GetSideCompound(Tube.TubeShapeSorter, outerSideEdges);
                }

                return _sideFacesCompound;
            }
            set
            {
                _sideFacesCompound = value;
            }
        }

        /// <summary>
        /// True when any edge of the outer wire is a partner of any edge of the inner wire, meaning
        /// the two edges share the same underlying shape. The result is false if either wire is
        /// null.
        /// </summary>
        public bool IsInnerWireConnectedToOuterWire()
        {
            if (InnerWire == null || OuterWire == null)
            {
                return false;
            }

            foreach (var e1 in OCIt.Edges(OuterWire))
            {
                foreach (var e2 in OCIt.Edges(InnerWire))
                {
                    if (e1.IsPartner(e2))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        public OCTopTools_IndexedMapOfShape SideFacesEdgeMap
        {
            get
            {
                // Stays null while there is no side faces compound; once built, the map is never
                // rebuilt.
                if (_sideFacesEdgeMap == null && SideFacesCompound != null)
                {
                    _sideFacesEdgeMap = OCIt.MapEdges(SideFacesCompound);
                }

                return _sideFacesEdgeMap;
            }
        }

        public OCTopoDS_Wire CutWire
        {
            get
            {
                if (ReconstructionResult != null)
                {
                    // Available only after reconstruction; null before.
                    return ReconstructionResult.OuterWire;
                }

                return null;
            }
        }

        public void StoreToArchive(DataDictionary dd, ShapeSet shapeSet)
        {
            // The keys written here must match those read in LoadFromArchive. The wires are stored
            // as indexes into shapeSet.
            dd.AddValue("_outerWire.Index", shapeSet.Add(OuterWire));
            dd.AddValue("_innerWire.Index", shapeSet.Add(InnerWire));
            dd.AddValue("_holeType", HoleType);
            dd.AddValue("CutLength", CutLength);
            dd.AddValue("CuttingAttribute", CuttingAttribute.ToString());
        }

        public void LoadFromArchive(DataDictionary dd, ShapeSet shapeSet)
        {
            OuterWire = ShapeSet.Wire(shapeSet[dd.GetInt32("_outerWire.Index")]);
            InnerWire = ShapeSet.Wire(shapeSet[dd.GetInt32("_innerWire.Index")]);
            HoleType = (HoleType)dd.GetValue("_holeType");
            // Loading resets the calculation status; messages from earlier calculations are
            // dropped.
            _tubeHoleCalcualationStatus = new TubeHoleCalcualationStatus();

            if (dd.Contains("CuttingAttribute"))
            {
                var attribute = HoleCuttingAttribute.Combined;
                // If the stored string does not parse, CuttingAttribute keeps its current value;
                // only a missing key forces Combined.
                if (Enum.TryParse<HoleCuttingAttribute>(dd.GetString("CuttingAttribute"), out attribute))
                {
                    CuttingAttribute = attribute;
                }
            }
            else
            {
                CuttingAttribute = HoleCuttingAttribute.Combined;
            }

            if (dd.Contains("CutLength"))
            {
                // Writes the backing field directly. If the key is absent, the field keeps its
                // current value.
                _cutLength = dd.GetDouble("CutLength");
            }
        }

        /// <summary>
        /// Buckets holes by XMid into steps of TurnArroundLength: XMid 150 falls in bucket 0 and
        /// XMid 450 in bucket 2. A higher bucket returns -1, so it comes first in an ascending
        /// sort. Within the same bucket, holes are compared by the direction of the normal at the
        /// first vertex of their outer wire, and then by CompareByX.
        /// </summary>
        internal static int CompareByXAndRotation(TubeHole m1, TubeHole m2)
        {
            var hole1 = m1;
            var hole2 = m2;

            int turn1 = (int)Math.Floor(m1.XMid / TurnArroundLength);
            int turn2 = (int)Math.Floor(m2.XMid / TurnArroundLength);

            if (turn1 < turn2)
            {
                return 1;
            }

            if (turn1 > turn2)
            {
                return -1;
            }

            OCgp_Pnt pnt1 = null;
            foreach(var v in OCIt.Vertices(hole1.OuterWire))
            {
                pnt1 = v.ToPoint();
                break;
            }

            var d1 = m1.Tube.GetNormalToSurface(pnt1, outer: true);
            // The surface normal is aligned against the tube axis so that the directions of both
            // holes can be compared component by component.
            d1 = TubeReconstructionHelpers.GetNormalAxis(new OCgp_Ax1(pnt1, d1), m1.Tube.Axis3.Axis()).Direction();

            OCgp_Pnt pnt2 = null;
            foreach (var v in OCIt.Vertices(hole2.OuterWire))
            {
                pnt2 = v.ToPoint();
                break;
            }

            var d2 = m2.Tube.GetNormalToSurface(pnt2, outer: true);
            d2 = TubeReconstructionHelpers.GetNormalAxis(new OCgp_Ax1(pnt2, d2), m1.Tube.Axis3.Axis()).Direction();

            var result = CompareDir(d1, d2);

            if (result == 0)
            {
                result = CompareByX(m1, m2);
            }

            return result;
                        
        }

        /// <summary>
        /// Directions within 1e-2 of each other are treated as equal. Otherwise the larger X, then
        /// the larger Y, then the larger Z returns -1, which puts that direction first in an
        /// ascending sort.
        /// </summary>
        internal static int CompareDir(OCgp_Dir d1, OCgp_Dir d2)
        {
            if (d1.IsEqual(d2, 1e-2))
            {
                return 0;
            }

            if (d1.X() < d2.X())
                return 1;
            if (d1.X() > d2.X())
                return -1;

            if (d1.Y() < d2.Y())
                return 1;
            if (d1.Y() > d2.Y())
                return -1;

            if (d1.Z() < d2.Z())
                return 1;
            if (d1.Z() > d2.Z())
                return -1;
            return 0;
        }

        private static double TurnArroundLength = 200;

        /// <summary>
        /// Holes with matching XMin and XMax compare as equal. When both XMin values lie before the
        /// middle of the parent's X range, the hole with the smaller XMin returns 1 and so comes
        /// later: with a range of 0 to 1000 and XMin values 100 and 300, the hole at 300 sorts
        /// first. Otherwise the larger XMax sorts first.
        /// </summary>
        public new static int CompareByX(ModelItem m1, ModelItem m2)
        {
            var hole1 = m1 as TubeHole;
            var hole2 = m2 as TubeHole;

            if (hole1.XMax.EqualValue(hole2.XMax) && hole1.XMin.EqualValue(hole2.XMin))
            {
                return 0;
            }

            var xmidPipe = 0.5 * (hole1.Parent.XMax + hole1.Parent.XMin);

            if (hole1.XMin < xmidPipe && hole2.XMin < xmidPipe)
            {
                if (hole1.XMin < hole2.XMin)
                {
                    return 1;
                }
                else
                {
                    return -1;
                }
            }

            if (hole1.XMax > hole2.XMax)
                return -1;
            return 1;

        }

        public HoleType HoleType { get; set; }

        private EdgePointsCollection _cutttingPoints;

        public EdgePointsCollection CutttingPoints
        {
            get
            {
                if (_cutttingPoints == null && ReconstructionResult != null)
                {
                    // Created only after ReconstructionResult is set; until then, reads return
                    // null.
                    _cutttingPoints = CreateEdgePoints.CreateEdgePointsForHole(this, Tube);
                }

                return _cutttingPoints;
            }
            set
            {
                _cutttingPoints = value;
            }
        }

        List<OCgp_Pnt> _outerPoints;
        public List<OCgp_Pnt> OuterPoints
        {
            get
            {
                if (_outerPoints == null && OuterWire != null)
                {
                    // The wire is segmented into points with a deflection of 0.1, and these points
                    // are the input to the X extents.
                    var deflection = 0.1;
                    _outerPoints = OCUtils.SegmentWire(OuterWire, new SegmentationParams(), deflection);
                }

                return _outerPoints;
            }
            set
            {
                _outerPoints = value;
            }
        }


        public Tube Tube
        {
            get
            {
                return Parent.Tube;
            }
        }

        public double XDelta
        {
            get
            {
                return XMax - XMin;
            }
        }

        public double XMid
        {
            get
            {
                return 0.5 * (XMax + XMin);
            }
        }

        public double OuterWireLength
        {
            get
            {
                if (double.IsNaN(_outerWireLength) && OuterWire != null)
                {
                    // Stays NaN while OuterWire is null, so it is retried on each read.
                    _outerWireLength = OuterWire.LengthOfWire();
                }

                return _outerWireLength;
            }
            set { _outerWireLength = value; }
        }

        private double _xmax = double.NaN;
        public double XMax
        {
            get
            {
                if (double.IsNaN(_xmax))
                    CalcMaxMinX();
                return _xmax;
            }
        }

        private double _xmin = double.NaN;
        public double XMin
        {
            get
            {
                if (double.IsNaN(_xmin))
                    CalcMaxMinX();
                return _xmin;
            }
        }

        /// <summary>
        /// Leaves both bounds NaN when OuterPoints is null or empty; XMin and XMax then recompute
        /// on each read.
        /// </summary>
        private void CalcMaxMinX()
        {
            var plane = Tube.Extreme.PlaneOnMin;

            var points = OuterPoints;

            _xmax = double.NaN;
            _xmin = double.NaN;
            if (points == null)
                return;
            foreach (var p in points)
            {
                var distance = OCUtils.SignedDistance(p, plane);
                if (double.IsNaN(_xmax))
                {
                    _xmax = distance;
                    _xmin = distance;
                }
                else
                {
                    _xmax = _xmax > distance ? _xmax : distance;
                    _xmin = _xmin < distance ? _xmin : distance;
                }
            }
        }

        /// <summary>
        /// Returns the index of the first point with the smallest Y. An empty list gives 0.
        /// </summary>
        int GetIndexOfMinPoint(List<OCgp_Pnt2d> points)
        {
            var minY = double.MaxValue;
            var index = 0;
            var c = 0;
            foreach (var p in points)
            {
                if (p.Y() < minY)
                {
                    minY = p.Y();
                    index = c;
                }

                c++;
            }

            return index;
        }

        public static bool ExistCoord(List<OCgp_Pnt2d> coords, OCgp_Pnt2d p)
        {
            foreach (var q in coords)
            {
                if (p.EqualPoint(q))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// If the last Y is not above the first, the list is reversed so that Y increases. The
        /// start is the point whose Y equals 0, or the nearest one if none does; a start at index 0
        /// or none found returns the list unchanged. The list is then rotated to that start, and
        /// points after the wrap are raised by totL.
        /// </summary>
        public static List<OCgp_Pnt2d> ShiftToStartYcoordZero(List<OCgp_Pnt2d> coords, double totL)
        {
            var ymin = coords[0].Y();
            var ymax = coords[coords.Count - 1].Y();

            if (!(ymax > ymin))
            {
                var coordsReversed = new List<OCgp_Pnt2d>();
                for (var i = coords.Count - 1; i >= 0; i--)
                {
                    coordsReversed.Add(coords[i]);
                }

                coords = coordsReversed;
                ymin = coords[0].Y();
                ymax = coords[coords.Count - 1].Y();
            }

            var h = ymax - ymin;

            h.EqualValue(totL);

            double yFound = 0;
            var index = LookupIndexForY(coords, yFound);
            if (index == -1)
            {
                index = LookupIndexForYNear(coords, 0, out yFound);
            }

            if (index == -1 || index == 0)
                return coords;

            index--;

            var newCoords = new List<OCgp_Pnt2d>();

            double diff = 0;
            // The wrap sets index to 0, and the next iteration's increment moves it to 1, so
            // coords[0] is not copied and the output ends with the start point again, raised by
            // totL. Y values -6, 0, 3 with totL 10 give 0, 3, 10.
            for (var i = 0; i < coords.Count + 1; i++)
            {
                index++;
                if (index == coords.Count)
                {
                    index = 0;
                    diff += totL;
                    continue;
                }

                var pnt = new OCgp_Pnt2d(coords[index].XY());
                pnt.SetY(pnt.Y() + diff);
                newCoords.Add(pnt);
            }

            coords = newCoords;
            return coords;
        }

        /// <summary>
        /// Unwraps the circumferential Y across the profile seam. A step from at least 80% of the
        /// perimeter to under 20% adds one perimeter to J, and the reverse step subtracts one. With
        /// perimeter 100 and Y values 90, 95, 5, the last becomes 105.
        /// </summary>
        public static List<OCgp_Pnt2d> ConvertToWindingCoords(IEnumerable<OCgp_Pnt> points, Tube tube, bool closed)
        {
            var result = new List<OCgp_Pnt2d>();

            var perimeter = tube.Profile.OuterContour.Period;
            var yprevious = double.NaN;
            var J = 0;
            foreach (var p in points)
            {
                var v = tube.GetWindingCoordinate(p);

                if (!double.IsNaN(yprevious))
                {
                    var y = v.Y();
                    var flag1 = yprevious >= 0.8 * perimeter;
                    var flag2 = yprevious < 0.2 * perimeter;
                    var flag12 = y >= 0.8 * perimeter;
                    var flag22 = y < 0.2 * perimeter;
                    // yprevious keeps the raw Y, not the shifted Y, so the seam test always
                    // compares values within one period.
                    yprevious = y;
                    if (flag1 & flag22)
                    {
                        J++;
                    }
                    else if (flag2 & flag12)
                    {
                        J--;
                    }

                    var y1 = y + J * perimeter;
                    v = new OCgp_Pnt2d(v.X(), y1);
                }
                else
                {
                    yprevious = v.Y();
                }

                // Points equal to one already kept are skipped.
                if (!ExistCoord(result, v))
                {
                    result.Add(v);
                }
            }

            var ymax = double.NaN;
            foreach(var p in result)
            {
                if (double.IsNaN(ymax))
                {
                    ymax = p.Y();
                }
                else
                {
                    ymax = p.Y() > ymax ? p.Y() : ymax;
                }
            }

            // If any Y goes past one perimeter, every point is lowered by one perimeter: 90, 95,
            // 105 become -10, -5, 5. SetY changes the point objects in place.
            if (ymax > perimeter)
            {
                foreach (var p in result)
                {
                    p.SetY(p.Y() - perimeter);
                }
            }

            return result;
        }

        /// <summary>
        /// Returns the first index with the smallest distance from y, because ties do not replace
        /// it. An empty list gives -1 and a NaN yFound.
        /// </summary>
        static int LookupIndexForYNear(List<OCgp_Pnt2d> points, double y, out double yFound)
        {
            yFound = double.NaN;
            double distanceMin = double.NaN;
            var index = -1;

            for (var i = 0; i < points.Count; i++)
            {
                var d = Math.Abs(points[i].Y() - y);
                if (double.IsNaN(distanceMin) || d < distanceMin)
                {
                    index = i;
                    distanceMin = d;
                    yFound = points[i].Y();
                }
            }

            return index;
        }

        static int LookupIndexForY(List<OCgp_Pnt2d> points, double y)
        {
            for (var i = 0; i < points.Count; i++)
            {
                if (points[i].Y().EqualValue(y))
                    return i;
            }

            return -1;
        }

        public TubeHoles Parent { get; set; }
        private OCTopoDS_Compound _sideFacesCompound;
        private OCTopTools_IndexedMapOfShape _sideFacesEdgeMap;

        /// <summary>
        /// Keeps only outer wire edges whose curve is a line and whose length is strictly greater
        /// than criteriaLength.
        /// </summary>
        internal List<OCTopoDS_Edge> GetStraightEdges(double criteriaLength)
        {
            var lines = new List<OCTopoDS_Edge>();
            var outerWire = OuterWire;
            foreach (var e in OCIt.Edges(outerWire))
            {
                if (e.Curve() is OCGeom_Line && OCUtils.GetEdgeLength(e) > criteriaLength)
                {
                    lines.Add(e);
                }
            }

            return lines;
        }

        private bool _sideFacesAreUniform = true;

        public bool SideFacesAreUniform
        {
            get { return _sideFacesAreUniform; }
            set { _sideFacesAreUniform = value; }
        }

        public DebugShapes CreateDebugShapes(string name = "Hole")
        {
            var result = new DebugShapes(name);
            result.AddShape("Hole type = " + HoleType.ToString(), null);
            result.AddShape("OuterWire", OuterWire);
            result.AddShape("InnerWire", InnerWire);
            result.AddShape("SideFacesCompound", SideFacesCompound);
            result.AddShape("IsInnerWireConnectedToOuterWire=" + IsInnerWireConnectedToOuterWire().ToString(), null);

            if (ReconstructionResult != null)
            {
                result.AddShape("ReconstructionResult.HoleShape", ReconstructionResult.HoleShape);
                result.AddShape("ReconstructionResult.InnerWire", ReconstructionResult.InnerWire);
                result.AddShape("ReconstructionResult.OuterWire", ReconstructionResult.OuterWire);
                result.AddShape("ReconstructionResult.SideShell", ReconstructionResult.SideShell);
            }

            return result;
        }

        public bool IsOpenStartContour()
        {
            return 
                HoleType == HoleType.Hole
                && CheckTubeSide.GetEndType(this) == CheckTubeSide.EndType.StraightCut;
        }

        public bool IsStartOrEndContour()
        {
            return HoleType == HoleType.EndContour || HoleType == HoleType.StartContour;
        }

        /// <summary>
        /// An inner wire is required unless the hole is ignored, engraved or cut with the Outer
        /// attribute; only when it is required and missing is this true.
        /// </summary>
        public bool HasInnerWireError
        {
            get
            {
                if (InnerWire == null && !IsIgnored && !IsEngraved && CuttingAttribute != HoleCuttingAttribute.Outer)
                {
                    return true;
                }

                return false;
            }
        }

        public override void ChangeAttribute(HoleCuttingAttribute attribute)
        {
            // The tube is invalidated after the base class applies the attribute, so its
            // reconstruction and check result are recomputed, and listeners are notified
            // afterward.
            base.ChangeAttribute(attribute);
            Tube.InvalidateReconstruction();
            Tube.InvalidateItemCheckResult();
            Tube.RaiseChanged("HoleCuttingAttributeChanged");
        }
    }
}
