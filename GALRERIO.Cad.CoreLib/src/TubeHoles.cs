/*
 * Builds and manages the set of holes found on a tube solid, and derives ordering, extents and
 * status across them. CreateHoles asks TubeShellDataDetect for hole shapes and wraps each one that
 * has an outer wire into a TubeHole. SortHoles then tags the hole with the largest XMax as start
 * contour and the hole with the smallest XMin as end contour, putting them first and last around
 * the other holes sorted by TubeHole.CompareByX. Later calls fill per-hole data: cutting points,
 * cut lengths, and inner wires matched to holes through their side-face edge maps. Extents and the
 * start and end contours are cached on first lookup, and archive methods write each hole to a
 * "Holes" subfolder and read them back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using BELTETRA.OCDotNet;
using StructuredStorage = WindMill.StructStorage;
using Archive = WindMill.Archive;
using GALRERIO.Cad.Utils;
using GALRERIO.Cad.Translator;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.CoreLib.TubeReconstruction;
using ICSharpCode.SharpZipLib.Zip;

namespace GALRERIO.Cad.CoreLib
{
    public class TubeHoles : HolesCollection<TubeHole>
    {
        /// <summary>
        /// Set through the Tube property, which also makes the tube the collection's Owner.
        /// </summary>
        private Tube _tube;
        /// <summary>
        /// Cached on the first successful StartContour lookup and not cleared by SortHoles, so it
        /// keeps pointing at the hole found first.
        /// </summary>
        private TubeHole _startContour = null;
        private TubeHole _endContour = null;
        /// <summary>
        /// Filled on first use from the tube's shape sorter and reused afterwards; OuterWires() and
        /// InnerWires() return null until then.
        /// </summary>
        private List<OCTopoDS_Wire> _outerWires;
        private List<OCTopoDS_Wire> _innerWires;
        protected object _threadLock = new object();
        /// <summary>
        /// NaN means not yet computed; CalcMaxMinX sets both bounds together, and they stay NaN
        /// while the collection is empty.
        /// </summary>
        private double _xmax = double.NaN;
        private double _xmin = double.NaN;
        /// <summary>
        /// Display objects collected by the AddErrShape and AddErrWire overloads and exposed
        /// through ErrShapes.
        /// </summary>
        List<AisObjCreator> _errShapes = new List<AisObjCreator>();
        public TubeHoles()
        {
         }


        /// <summary>
        /// Tube is assigned before CreateHoles runs because detection reads the tube's data and
        /// shape. Returns null unless at least two holes result.
        /// </summary>
        public static TubeHoles CreateHoles(Tube tube)
        {
            TubeHoles holes = new TubeHoles();
            holes.Tube = tube;
            if (holes.CreateHoles())
            {
                return holes;
            }
            else
            {
                return null;
            }
        }

        public Tube Tube
        {
            get
            {
                return _tube;
            }
            set
            {
                // Owner is only reassigned when a different tube is set.
                if (_tube != value)
                {
                    _tube = value;
                    Owner = _tube;
                }
            }
        }
        /// <summary>
        /// Lazily computed across all holes. For example, holes spanning X 0..10 and 5..40 give
        /// XMin 0 and XMax 40.
        /// </summary>
        public double XMax
        {

            get
            {
                if (double.IsNaN(_xmax))
                {
                    CalcMaxMinX();
                }
                return _xmax;
            }
        }
        public double XMin
        {

            get
            {
                if (double.IsNaN(_xmin))
                {
                    CalcMaxMinX();
                }
                return _xmin;
            }
        }

        private void CalcMaxMinX()
        {

            // The first hole seeds both bounds and later holes only widen them. After that the
            // cached values are not refreshed when holes are added.
            foreach (var item in this)
            {
                if (double.IsNaN(_xmin))
                {
                    _xmin = item.XMin;
                    _xmax = item.XMax;
                }
                else
                {
                    _xmin = item.XMin < _xmin ? item.XMin : _xmin;
                    _xmax = item.XMax > _xmax ? item.XMax : _xmax;
                }
            }

        }
        
        public void SelectOrDeselectAllHoles(bool select)
        {
            foreach (var item in this)
            {
                item.Selected = select;
            }
        }

        /// <summary>
        /// Returns false as soon as any hole is Failed or NotCalculated, and returns true for an
        /// empty collection.
        /// </summary>
        public bool AllHolesCalculated
        {
            get
            {
                foreach (var item in this)
                {
                    if (item.TubeHoleCalcualationStatus.HoleCutCalculationResult ==  HoleCutCalculationResult.Failed || item.TubeHoleCalcualationStatus.HoleCutCalculationResult == HoleCutCalculationResult.NotCalculated)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// Joins consecutive points with straight edges in the Z=0 plane, skipping any segment
        /// whose ends OCUtils.EqualPoint treats as equal. For example, (0,0),(1,0),(1,1) with
        /// closeWire set gives three edges, the last one running back to (0,0). Returns null when
        /// the builder reports it is not done.
        /// </summary>
        public static OCTopoDS_Wire MakeTo2DWireFromPointsList(IList<OCgp_Pnt2d> wirePoints2D, bool closeWire)
        {
            OCBRepBuilderAPI_MakeWire wireBuilder = new OCBRepBuilderAPI_MakeWire();
            OCgp_Pnt2d lastPoint = null;
            OCgp_Pnt2d firstPoint = null;
            int count = 0;
            foreach (OCgp_Pnt2d p2d in wirePoints2D)
            {
                count++;
                // The first point only seeds lastPoint and firstPoint. A single-point list
                // therefore never reaches the closing step and adds no edge.
                if (lastPoint == null)
                {
                    lastPoint = p2d;
                    firstPoint = p2d;
                    continue;
                }
                OCgp_Pnt from = new OCgp_Pnt(lastPoint.X(), lastPoint.Y(), 0);
                OCgp_Pnt to = new OCgp_Pnt(p2d.X(), p2d.Y(), 0);
                if (!OCUtils.EqualPoint(from, to))
                {
                    OCBRepBuilderAPI_MakeEdge edgeBuilder = new OCBRepBuilderAPI_MakeEdge(from, to);
                    OCTopoDS_Edge e = edgeBuilder.Edge();
                    wireBuilder.Add(e);
                    wireBuilder.Error();
                }
                // The closing edge is added in the same iteration as the last segment, starting
                // from that segment's end point.
                if (count == wirePoints2D.Count && closeWire)
                {//close the wire
                    from = to;
                    to = new OCgp_Pnt(firstPoint.X(), firstPoint.Y(), 0);
                    if (!OCUtils.EqualPoint(from, to))
                    {
                        OCBRepBuilderAPI_MakeEdge edgeBuilder = new OCBRepBuilderAPI_MakeEdge(from, to);
                        OCTopoDS_Edge e = edgeBuilder.Edge();
                        wireBuilder.Add(e);
                        wireBuilder.Error();
                    }
                }
                lastPoint = p2d;
            }
            if (wireBuilder.IsDone())
            {
                return wireBuilder.Wire();
            }
            return null;
        }

      
        /// <summary>
        /// The cut length is measured along each hole's outer wire and also logged into the hole's
        /// status messages.
        /// </summary>
        public void CalculateAreaAndLength()
        {
            foreach (var item in this)
            {
                item.CutLength = WindingCoordinates.LengthOfWire(item.OuterWire);
                item.TubeHoleCalcualationStatus.AddMessage(String.Format(TR.Translate("Length") + "={0}", item.CutLength));
            }
        }

        /// <summary>
        /// Holes are stored under keys TubeHole0, TubeHole1 and so on, in enumeration order.
        /// </summary>
        public void StoreToArchive(Archive.IFolder folder,ShapeSet shapeSet)
        {
            Archive.IFolder holesFolder = folder.SubFolderCreate("Holes");
            int index = 0;
            Archive.DataDictionary dict;
            foreach (var item in this)
            {
                dict = new Archive.DataDictionary();
                item.StoreToArchive(dict, shapeSet);
                holesFolder.StoreDataDictionary(String.Format("TubeHole{0}", index),dict);
                index++;
            }
        }

        /// <summary>
        /// Appends one hole for each file in the "Holes" subfolder, in the order Files() lists
        /// them. Existing items are kept, and the loaded holes are not re-sorted.
        /// </summary>
        public void LoadFromArchive(Archive.IFolder folder, ShapeSet shapeSet)
        {
            Archive.IFolder holesFolder = folder.SubFolder("Holes");
            Archive.DataDictionary dict;
            foreach (var item in holesFolder.ItemInfo.Files())
            {
                TubeHole hole = new TubeHole();
                dict = holesFolder.LoadDataDictionary(item.Name);
                hole.LoadFromArchive(dict, shapeSet);
                this.Add(hole);
                // The parent link is set after the hole is added to the collection.
                hole.Parent = this;
            }
        }

        /// <summary>
        /// A hole with no cutting points counts as invalid. An empty collection returns true.
        /// </summary>
        public bool AllHolesValidGeomtry()
        {
            foreach (var item in this)
            {
                if (item.CutttingPoints==null || item.CutttingPoints.AllEdgePointsValid() == false)
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// The result is only cached when a hole is found, so a null result leads to a fresh search
        /// on the next access.
        /// </summary>
        public TubeHole StartContour
        {
            get
            {
                if (_startContour == null)
                {
                    foreach (TubeHole item in this)
                    {
                        if (item.HoleType == HoleType.StartContour)
                        {
                            _startContour = item;
                            break;
                        }
                    }
                }
                return _startContour;
            }
        }

        public TubeHole EndContour
        {
            get
            {
                if (_endContour == null)
                {
                    foreach (TubeHole item in this)
                    {
                        if (item.HoleType == HoleType.EndContour)
                        {
                            _endContour = item;
                            break;
                        }
                    }
                }
                return _endContour;
            }
        }

        /// <summary>
        /// Start and end contours are excluded because their HoleType is not Hole.
        /// </summary>
        public List<TubeHole> GetHolesWithoutStartAndEndContour()
        {
            List<TubeHole> holes = new List<TubeHole>();
            foreach (TubeHole item in this)
            {
                if (item.HoleType == HoleType.Hole)
                {
                    holes.Add(item);
                }
            }
            return holes;
        }


        /// <summary>
        /// Maps every edge of the sorter's side-face compound to its adjacent faces, then collects
        /// each face touching one of the given edges exactly once. Edges not found in the map are
        /// ignored, so an empty or unmatched edge list gives an empty compound.
        /// </summary>
        public static OCTopoDS_Compound GetSideCompound(TubeShapeSorter sorter, List<OCTopoDS_Edge> edges)
        {
            OCTopTools_IndexedDataMapOfShapeListOfShape map = new OCTopTools_IndexedDataMapOfShapeListOfShape();
            OCTopExp.MapShapesAndAncestors(sorter.GetSideFacesCompound(), OCTopAbs_ShapeEnum.TopAbs_EDGE, OCTopAbs_ShapeEnum.TopAbs_FACE, map);
            OCBRep_Builder builder = new OCBRep_Builder();
            OCTopoDS_Compound newCompound = new OCTopoDS_Compound();
            builder.MakeCompound(newCompound);
            OCTopTools_MapOfShape facesAdded = new OCTopTools_MapOfShape();
            int faceCount = 0;
            foreach (var edge in edges)
            {
                if (map.Contains(edge))
                {
                    OCTopTools_ListOfShape lst = map.FindFromKey(edge);
                    OCTopTools_ListIteratorOfListOfShape it = new OCTopTools_ListIteratorOfListOfShape();
                    it.Initialize(lst);
                    while (it.More())
                    {
                        OCTopoDS_Face curFace = OCTopoDS.Face(it.Value());
                        if (!facesAdded.Contains(curFace))
                        {
                            builder.Add(newCompound, curFace);
                            facesAdded.Add(curFace);
                            faceCount++;
                        }
                        it.Next();
                    }

                }
            }
            return newCompound;
        }

        public void SetFailureForAllHoles()
        {
            foreach (var hole in this)
            {
                hole.TubeHoleCalcualationStatus.HoleCutCalculationResult = HoleCutCalculationResult.Failed;
            }
        }

        /// <summary>
        /// Each hole gets fresh edge points from CreateEdgePoints and is marked Succes. Whether
        /// those points are valid is checked separately by AllHolesValidGeomtry.
        /// </summary>
        public void CalcualteCuttingPoints()
        {
            foreach (var hole in this)
            {
                EdgePointsCollection edgePoints = CreateEdgePoints.CreateEdgePointsForHole(hole, this.Tube);
                hole.CutttingPoints = edgePoints;
                hole.TubeHoleCalcualationStatus.HoleCutCalculationResult = HoleCutCalculationResult.Succes;
            }
        }

        /// <summary>
        /// Edges are tried in the given order and holes in collection order. The first hole whose
        /// SideFacesEdgeMap contains an edge wins.
        /// </summary>
        private TubeHole LookupOuterHoleByEdge(IEnumerable< OCTopoDS_Edge> edges)
        {
            foreach (var edge in edges)
            {
                foreach (TubeHole item in this)
                {
                    if (item.SideFacesEdgeMap.Contains(edge))
                    {
                        return item;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Only inner wires are filled here, and nothing is done if every hole already has one.
        /// </summary>
        public void EnsureReadyForCuttingContourCalc()
        {
            CalculateInnerWires();
        }


        public bool CreateHoles()
        {
            // The returned shell data may be null, in which case no holes are added but the count
            // check still runs.
            TubeShellData shellData = TubeShellDataDetect.Detect(this.Tube.GetTubeData(), this.Tube.Shape, 0.5);
            if (shellData!= null)
            {
                foreach (var shellItem in shellData.HoleShapes)
                {
                    // Shell items without an outer wire are dropped.
                    if (shellItem.OuterWire != null)
                    {
                        TubeHole tubeHole = new TubeHole();
                        tubeHole.Parent = this;
                        tubeHole.HoleType = HoleType.Hole;
                        tubeHole.InnerWire = shellItem.InnerWire;
                        tubeHole.OuterWire = shellItem.OuterWire;
                        tubeHole.SideFacesCompound = OCCBuilder.CreateCompoundShape(OCIt.Faces(shellItem.SideShell, OCTopAbs_ShapeEnum.TopAbs_SHAPE));
                        this.Add(tubeHole);
                    }
                }
                // Sorting must come first so the start and end contour types are set before the
                // blind-hole marking. That marking, through the override below, also invalidates
                // the tube and raises a change event.
                SortHoles();
                MarkBlindHolesAsEngraved();
            }
           
            return Count >= 2;
        }

        public List<OCTopoDS_Wire> OuterWires()
        {
            return _outerWires;
        }
        public List<OCTopoDS_Wire> InnerWires()
        {
            return _innerWires;
        }

        /// <summary>
        /// The sorter's outer wires are cached, but every call adds a new hole for each wire.
        /// </summary>
        private void CalculateOuterHoles()
        {
            if (_outerWires == null)
            {
                _outerWires = this.Tube.TubeShapeSorter.GetBoundedWires(true);
                
            }
            CreateHolesFromOuterWires(_outerWires);
        }

        private bool AllHolesHasInnerWires()
        {
            foreach (var item in this)
            {
                if (item.InnerWire ==null)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// The sorter is asked for outer wires with true and for inner wires with false.
        /// </summary>
        private void CalculateInnerWires()
        {
            if (AllHolesHasInnerWires() == true)
            {
                return;
            }
            if (_innerWires == null)
            {
                _innerWires = this.Tube.TubeShapeSorter.GetBoundedWires(false);
                
            }
            AddInerWiresToHoles(_innerWires);
        }

        /// <summary>
        /// A wire that matches no hole's side faces is dropped.
        /// </summary>
        private void AddInerWiresToHoles(List<OCTopoDS_Wire> innerWires)
        {
            foreach (var item in innerWires)
            {
                LookupInnerWireAndAddToHole(item);
            }
            TubeHoles.GCCollect();
        }


        private void CreateHolesFromOuterWires(List<OCTopoDS_Wire> outerWires)
        {
            foreach (var item in outerWires)
            {
                TubeHole hole = CreateHoleFromOuterWire(item);
                this.Add(hole);
            }
            TubeHoles.GCCollect();
        }

        /// <summary>
        /// Worked case: hole A spans X 0..10 and hole B spans X 30..50. A has the smallest XMin and
        /// becomes the end contour, while B has the largest XMax and becomes the start contour. The
        /// result is the list [B, A]. Every hole in between is reset to HoleType.Hole.
        /// </summary>
        private void SortHoles()
        {
            if (this.Count > 0)
            {
                TubeHole start;
                TubeHole end;
                FindStartAndEndContour(out start, out end);
                if (start != null)
                {
                    start.HoleType = HoleType.StartContour;
                    _items.Remove(start);
                }
                // If one hole has both the largest XMax and the smallest XMin, it is tagged only
                // as start contour and added once, so EndContour later finds nothing.
                if (end != null && end != start)
                {
                    end.HoleType = HoleType.EndContour;
                    _items.Remove(end);
                }
                List<TubeHole> sortedHoles = new List<TubeHole>();

                for (int i = 0; i < _items.Count; i++)
                {
                    sortedHoles.Add(_items[i] as TubeHole);
                }
                sortedHoles.Sort(new Comparison<TubeHole>(TubeHole.CompareByX));
                // The new list replaces the inherited _items directly, so the start contour is
                // always first. When start and end differ, the end contour is last.
                List<ModelItem> newList = new List<ModelItem>();

                newList.Add(start);
                foreach (var item in sortedHoles)
                {
                    item.HoleType = HoleType.Hole;
                    newList.Add(item);
                }
                if (end != start)
                {
                    newList.Add(end);
                }
                _items = newList;
            }
            TubeHoles.GCCollect();
        }

        private void FindStartAndEndContour(out TubeHole start, out TubeHole end)
        {
            start = null;
            end = null;
            foreach (TubeHole item in this)
            {
                // The strict comparisons keep the first hole met on ties.
                if (end == null || item.XMin < end.XMin)
                {
                    end = item;
                }
                if (start == null || item.XMax > start.XMax)
                {
                    start = item;
                }
            }
        }


        /// <summary>
        /// The wire's edges locate the owning hole through LookupOuterHoleByEdge.
        /// </summary>
        private void LookupInnerWireAndAddToHole(OCTopoDS_Wire wire)
        {


            List<OCTopoDS_Edge> edges = new List<OCTopoDS_Edge>(OCIt.EdgesOfWire(wire));
            TubeHole hole = LookupOuterHoleByEdge(edges);
            if (hole != null)
            {
                if (hole.InnerWire == null)
                {
                    hole.InnerWire = wire;
                }
                else//ta den storste
                {
                    // Wire length decides between competing inner wires for the same hole.
                    double lengthCandidate = WindingCoordinates.LengthOfWire(wire);
                    double lengthHole = WindingCoordinates.LengthOfWire(hole.InnerWire);
                    if (lengthCandidate > lengthHole)
                    {
                        hole.InnerWire = wire;
                    }
                }
            }
            TubeHoles.GCCollect();
        }

        /// <summary>
        /// Collects the side faces adjacent to the wire's edges, then assigns the wire to a hole
        /// that has no inner wire yet and whose side-face edges include a partner, meaning an edge
        /// sharing the same underlying geometry. Returns true when a hole was assigned, and that
        /// hole is flagged as having non-uniform side faces.
        /// </summary>
        private bool LookupHoleByInnerwire(OCTopoDS_Wire wire, List<OCTopoDS_Edge> edges)
        {
            TubeHole hole = null;
            OCTopoDS_Compound sideCompound = GetSideCompound(this.Tube.TubeShapeSorter, edges);
            foreach (TubeHole item in _items)
            {
                foreach (OCTopoDS_Edge itemSideFaceEdge in OCIt.Edges(item.SideFacesCompound))
                {
                    foreach (OCTopoDS_Edge e in OCIt.Edges(sideCompound))
                    {
                        if (e.IsPartner(itemSideFaceEdge) && item.InnerWire == null)
                        {
                            item.InnerWire = wire;
                            hole = item;
                            // This break only leaves the innermost loop, so the scan continues
                            // with the next side-face edge.
                            break;
                        }
                        else if (hole != null)
                        {
                            break;
                        }
                    }
                }
            }
            if (hole != null)
            {//hole can have a partner edge
                hole.SideFacesAreUniform = false;
            }
            return hole != null;
        }

        /// <summary>
        /// Only the outer wire and type are set here; the inner wire and side faces stay empty.
        /// </summary>
        private TubeHole CreateHoleFromOuterWire(OCTopoDS_Wire wire)
        {

            TubeHole tubehole = new TubeHole();
            tubehole.Parent = this;
            tubehole.OuterWire = wire;
            tubehole.HoleType = HoleType.Hole;
            TubeHoles.GCCollect();
            return tubehole;


        }

        /// <summary>
        /// Forces a full collection and then blocks until pending finalizers have run. It is called
        /// after each bulk step and for every inner wire, so it adds time on tubes with many holes.
        /// </summary>
        public static void GCCollect()
        {
            System.GC.Collect();
            System.GC.WaitForPendingFinalizers();
        }

        public List<AisObjCreator> ErrShapes
        {
            get
            {
                return _errShapes;
            }
        }


        public void AddErrShape(OCTopoDS_Shape shape, Color color)
        {
            AisObjCreator aisErrShape = new AisObjCreator(shape);
            // Points are drawn as markers of size 6 and lines as solid lines of width 2, both in
            // the given color.
            aisErrShape.PointAspect = new OCPrs3d_PointAspect(OCAspect_TypeOfMarker.Aspect_TOM_POINT, OCColors.GetOCCColor(color), 6);
            aisErrShape.LineAspect = new OCPrs3d_LineAspect(OCColors.GetOCCColor(color), OCAspect_TypeOfLine.Aspect_TOL_SOLID, 2);
            aisErrShape.Color = color;
            _errShapes.Add(aisErrShape);
        }

        public void AddErrWire(OCTopoDS_Wire wire, Color color, double width)
        {
            AisObjCreator aisErrShape = new AisObjCreator(wire);
            aisErrShape.Color = color;
            aisErrShape.LineAspect = new OCPrs3d_LineAspect(OCColors.GetOCCColor(color), OCAspect_TypeOfLine.Aspect_TOL_SOLID, width);
            _errShapes.Add(aisErrShape);
        }

        /// <summary>
        /// Each shape gets its own random color.
        /// </summary>
        private void AddErrShape(OCTopoDS_Shape shape)
        {
            AddErrShape(shape, OCColors.GetColor(OCUtils.GetRandomColor()));
        }

        /// <summary>
        /// All the shapes go into a single display object.
        /// </summary>
        private void AddErrShape(IEnumerable<OCTopoDS_Shape> shapes)
        {

            _errShapes.Add(new AisObjCreator(shapes));
        }

        private void AddErrShape(IEnumerable<OCTopoDS_Wire> wires)
        {
            foreach (var item in wires)
            {
                AddErrShape(item);
            }
        }

        /// <summary>
        /// Holes without cutting points are skipped rather than treated as having a micro joint.
        /// </summary>
        internal bool HasMicroJoint()
        {
            foreach (TubeHole item in this)
            {
                if (item.CutttingPoints != null)
                {
                    if (item.CutttingPoints.HasMicroJoint())
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Sub-shapes are named hole0, hole1 and so on, in Items order.
        /// </summary>
        public DebugShapes CreateDebugShapes()
        {
            DebugShapes shape = DebugShapes.New("TubeHoles"); 
            int count = 0;
            foreach (TubeHole item in this.Items)
            {
                shape.AddSubShape(item.CreateDebugShapes("hole" + count++.ToString()));
            }
            return shape;
           
        }

        /// <summary>
        /// After the base marking, the tube's check result and reconstruction are invalidated and a
        /// "HoleCuttingAttributeChanged" change is raised. This requires Tube to be set, which also
        /// holds during CreateHoles.
        /// </summary>
        public override void MarkBlindHolesAsEngraved()
        {
            base.MarkBlindHolesAsEngraved();
            this.Tube.InvalidateItemCheckResult();
            this.Tube.InvalidateReconstruction();
            this.Tube.RaiseChanged("HoleCuttingAttributeChanged");
        }

        /// <summary>
        /// Same follow-up as the engraved case: the tube is invalidated and the change event is
        /// raised.
        /// </summary>
        public override void MarkBlindHolesAsIgnored()
        {
            base.MarkBlindHolesAsIgnored();
            this.Tube.InvalidateItemCheckResult();
            this.Tube.InvalidateReconstruction();
            this.Tube.RaiseChanged("HoleCuttingAttributeChanged");
        }

        public  override void MarkBlindHolesAsOuter()
        {
            base.MarkBlindHolesAsOuter();
            this.Tube.InvalidateItemCheckResult();
            this.Tube.InvalidateReconstruction();
            this.Tube.RaiseChanged("HoleCuttingAttributeChanged");
        }

        /// <summary>
        /// Clears each hole's reconstruction and cutting points. Afterwards AllHolesValidGeomtry is
        /// false for any non-empty collection until CalcualteCuttingPoints runs again.
        /// </summary>
        public  void InvalidateReconstruction()
        {
            foreach (var item in this)
            {
                item.ReconstructionResult = null;
                item.CutttingPoints = null;
            }
        }

        /// <summary>
        /// The start and end contours are included unless their own attribute is Ignore.
        /// </summary>
        internal List<TubeHole> GetNonIgnoredHoles()
        {
            List<TubeHole> list = new List<TubeHole>();
            foreach (var item in this)
            {
                if (item.CuttingAttribute != HoleCuttingAttribute.Ignore)
                {
                    list.Add(item);
                }
            }
            return list;
        }
    }
}
