/*
 * Keeps an ordered list of 3D points in a child FEXYZPointsList node, where each point is either a
 * definition point on the path or a reference point placed between its neighbouring definition
 * points. Most edits end in SolvePoints, which solves definition points in list order, each
 * against the previous definition point, then re-places reference points from their neighbours,
 * then rebuilds display names. The points field must be bound by New, a list constructor, Clone or
 * LoadFromArchive before other members use it. FEXYZSlaves works across frames, linking points
 * driven by a master point in another frame and refreshing names on both sides.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using GALRERIO.Cad.CCUtils;

using BELTETRA.OCDotNet;

using WindMill.Archive;
using SOLSAREL.Units;
using GALRERIO.Cad.Translator;
using SOLSAREL.AppFrameWork;


namespace SOLSAREL.Models
{
    public class FEXYZPoints : JD2Node
    {
        #region Member Variables (1)

        /// <summary>
        /// Child node holding every point in order, reference points included; stays null after the
        /// parameterless and copy constructors until something assigns it.
        /// </summary>
        private FEXYZPointsList points;

        #endregion Member Variables

        #region Properties (3)

        public int Count
        {
            get { return points.Count; }
        }

        public FEXYZPointsList PointList
        {
            get { return points; }
        }

        /// <summary>
        /// Yields every point in list order, so callers that want only the path must filter through
        /// GetDefPoints.
        /// </summary>
        public IEnumerable<FEXYZPoint> Points { get { return points.Points; } }

        #endregion Properties

        #region Constructors (5)

        /// <summary>
        /// Copies base node state only and leaves points unassigned; Clone attaches the cloned list
        /// right after this call.
        /// </summary>
        public FEXYZPoints(FEXYZPoints orginal)
            : base(orginal)
        { }

        /// <summary>
        /// Unlike the parameterless constructor, this factory attaches an empty list, so the result
        /// can be used straight away.
        /// </summary>
        public static FEXYZPoints New()
        {
            var item = new FEXYZPoints();
            item.points = item.AddChild(new FEXYZPointsList());
            return item;
        }

        public FEXYZPoints()
            : base()
        { }

        /// <summary>
        /// Solving is optional here, so points passed without solve keep their stored positions and
        /// names until a later solve or update.
        /// </summary>
        public FEXYZPoints(IEnumerable<FEXYZPoint> points, bool solve = false)
            : base()
        {
            this.points = AddChild(new FEXYZPointsList(points));
            if (solve) SolvePoints();
        }

        /// <summary>
        /// Non-null input is always converted and solved; null gives an empty list with nothing to
        /// solve.
        /// </summary>
        public FEXYZPoints(IEnumerable<OCgp_Pnt> occPoints)
        {
            if (occPoints != null)
            {
                List<FEXYZPoint> pnts = FEXYZ.FromOCCPoints(occPoints);
                points = AddChild(new FEXYZPointsList(pnts));
                SolvePoints();
            }
            else
            {
                points = AddChild(new FEXYZPointsList());
            }
        }

        #endregion Constructors

        /// <summary>
        /// Clears the InitialPoint flag that AddPoint, AddPointBefore and AddPointAfter set on new
        /// points and that HasInitials checks.
        /// </summary>
        public void UnInitAll()
        {
            foreach (FEXYZPoint p in this.Points)
            {
                p.InitialPoint = false;
            }
        }

        #region Methods (28)

        public FEXYZPoints Clone()
        {
            FEXYZPoints cloned = new FEXYZPoints(this);
            // The copy gets its own cloned list as a child.
            cloned.points = cloned.AddChild(this.points.Clone());
            return cloned;
        }

        /// <summary>
        /// Deferred iterator: the list is read on each enumeration, and reference points are
        /// skipped.
        /// </summary>
        public IEnumerable<FEXYZPoint> GetDefPoints()
        {
            foreach (FEXYZPoint p in this.Points)
            {
                if (!p.IsReferencePoint)
                {
                    yield return p;
                }
            }
        }

        public IEnumerable<FEXYZPoint> GetRefPoints()
        {
            foreach (FEXYZPoint p in this.Points)
            {
                if (p.IsReferencePoint)
                {
                    yield return p;
                }
            }
        }

        /// <summary>
        /// Builds each name from the list position, adding a driven-by part for slave points, a REF
        /// part for reference points, and a connection suffix for interior definition points. For
        /// example, the third entry, an interior bend point that is not a slave, becomes the
        /// translated "P" plus "3" plus " BEND".
        /// </summary>
        public void UpdatePointNames()
        {
            FEDocument doc = AncestorOfType<FEDocument>();
            int i = 0;
            foreach (FEXYZPoint p in this.Points)
            {
                // The counter advances for every point, reference points included, so numbers
                // follow the raw list position starting at 1.
                string n = TR.Translate("P") + (++i).ToString();
                if (p.IsSlave())
                {
                    string masterFrameName = "";
                    string masterName = "unknown";
                    if (doc != null)
                    {
                        // The master is looked up by ID across the whole document, so it may sit
                        // in another frame.
                        JD2Node masterPoint = (doc as JD2Node).ByIdDeep(p.MasterID).FirstOrDefault();
                        if (masterPoint != null)
                        {
                            masterName = masterPoint.Name;
                            FEFrame fr = masterPoint.AncestorOfType<FEFrame>();
                            if (fr != null)
                            {
                                masterFrameName = fr.Name;
                            }
                        }
                    }
                    // Without a document, or when the master is missing, this yields "-unknown".
                    n += TR.Translate("=DRIVEN BY: ") + String.Format("{0}-{1}", masterFrameName, masterName) ;
                }

                if (p.IsReferencePoint)
                {
                    if (p.RefPointData.OnBend)
                    {
                        n = n + TR.Translate(" REF ON BEND ");
                    }
                    else
                    {
                        // Ref-on-line points show their stored absolute distance in display units,
                        // which SetRefPointOnLine keeps current.
                        string refValue = GlobalUnitSystem.ToDisplayLengthStringWithUnits(p.RefPointData.AbsoluteValue, 1);
                        n = n + TR.Translate(" REF ") + refValue;
                    }
                }
                else
                {
                    switch (p.ConnectionType)
                    {
                        case ConnectionType.Bend:
                        {
                            // A connection suffix appears only when a definition point exists both
                            // before and after, so the end points never show one.
                            if (GetPreviousDefPoint(p) != null && Next(p) != null)
                            {
                                n += TR.Translate(" BEND");
                            }
                        }
                        break;
                        case ConnectionType.Wedge:
                        {
                            if (GetPreviousDefPoint(p) != null && Next(p) != null)
                            {
                                n += TR.Translate(" WEDGE");
                            }
                        }
                        break;
                        case ConnectionType.Mitter:
                        {
                            if (GetPreviousDefPoint(p) != null && Next(p) != null)
                            {
                                n += TR.Translate(" MITER");
                            }
                        }
                        break;
                    }
                }
                p.Name = n;
            }
        }

        public bool IsCut()
        {
            // True as soon as any point has a cut type other than None.
            return points.Children.Any(p => p.CutType != CutType.None);
        }

        public int PointCount
        {
            get { return points.Count; }
        }

        /// <summary>
        /// Only definition points are moved, each SetPoint given the previous already-transformed
        /// position. Reference points are not moved here; UpdatePoints re-places them from their
        /// transformed neighbours and refreshes names.
        /// </summary>
        public void TransForm(OCgp_Trsf trf)
        {
            OCgp_Pnt prev = null;
            foreach (FEXYZPoint p in GetDefPoints())
            {
                OCgp_Pnt pnt = p.GetPoint();
                pnt = pnt.Transformed(trf);
                p.SetPoint(pnt, prev);
                prev = pnt;
            }
            UpdatePoints();
        }

        /// <summary>
        /// Reads the raw list, so the result can be a reference point.
        /// </summary>
        public FEXYZPoint FirstPoint()
        {
            if (PointList.Count == 0) return null;
            return PointList[0];
        }

        public FEXYZPoint LastPoint()
        {
            if (PointList.Count == 0) return null;
            return PointList[PointList.Count - 1];
        }

        /// <summary>
        /// Order matters: reference points are positioned from definition point positions, and
        /// names read reference data that positioning rewrites.
        /// </summary>
        public void SolvePoints()
        {
            SolveDefPoints();
            UpdateRefPoints();
            UpdatePointNames();
        }

        /// <summary>
        /// Same sequence as SolvePoints, but definition points go through their own Update instead
        /// of the solver.
        /// </summary>
        public void UpdatePoints()
        {
            UpdateDefPoints();
            UpdateRefPoints();
            UpdatePointNames();
        }

        public void UpdateDefPoints()
        {
            OCgp_Pnt prev = null;
            // Snapshot taken before the loop, so the iteration runs over a fixed set of points.
            var defPoints = GetDefPoints().ToList();
            foreach (FEXYZPoint p in defPoints)
            {
                // The first definition point gets null; each later one gets the position the
                // previous one has just been given.
                p.Update(prev);
                prev = p.GetPoint();
            }
        }

        private void UpdateRefPoints()
        {
            foreach (FEXYZPoint p in GetRefPoints())
            {
                FEXYZPoint nextDef = Next(p);
                FEXYZPoint prevDef = GetPreviousDefPoint(p);
                // A reference point without definition points on both sides, or between two
                // coincident ones, keeps its old position, so no direction is taken between equal
                // points.
                if (nextDef != null && prevDef != null)
                {
                    OCgp_Pnt next = nextDef.GetPoint();
                    OCgp_Pnt prev = prevDef.GetPoint();
                    if (!prev.EqualPoint(next))
                    {
                        SetRefPoint(p, prevDef, nextDef);
                    }
                }
            }
        }

        private void SetRefPoint(FEXYZPoint refPoint, FEXYZPoint p1, FEXYZPoint p2)
        {
            if (refPoint.RefPointData.OnBend)
            {
                SetRefPointOnBend(refPoint, p1, p2);
            }
            else
            {
                SetRefPointOnLine(refPoint, p1, p2);
            }
        }

        /// <summary>
        /// Three definition points are needed, since the corner lies at p1; when p1 is first there
        /// is no corner and the point is left alone.
        /// </summary>
        private void SetRefPointOnBend(FEXYZPoint refPoint, FEXYZPoint p1, FEXYZPoint p2)
        {
            FEXYZPoint pPrev1 = GetPreviousDefPoint(p1);
            if (pPrev1 == null) return;

            OCgp_Pnt prev = pPrev1.GetPoint();
            OCgp_Pnt pnt1 = p1.GetPoint();
            OCgp_Pnt pnt2 = p2.GetPoint();
            double radius = p1.BendRadius;
            if (p1.IsTangentBent)
            {
                // Only TangBendCW counts as clockwise; every other tangent-bend type goes
                // counterclockwise.
                bool clockWise = p1.ConnectionType == ConnectionType.TangBendCW;
                RefPointOnBendCalc.SetRefPointTangentMethod(refPoint, prev, pnt1, pnt2, radius, clockWise);
            }
            else
            {
                RefPointOnBendCalc.SetRefPointArcMethod(refPoint, prev, pnt1, pnt2, radius);
            }
        }

        /// <summary>
        /// Measures along the segment from the previous to the next definition point, or the
        /// reverse when FromEnd is set. Example: prev (0,0,0), next (10,0,0), relative 0.25 gives
        /// dist 2.5 and the point (2.5,0,0); absolute 4 gives (4,0,0) and relative 0.4.
        /// </summary>
        private void SetRefPointOnLine(FEXYZPoint refPoint, FEXYZPoint p1, FEXYZPoint p2)
        {
            if (refPoint.RefPointData.FromEnd)
            {
                FEXYZPoint t = p1;
                p1 = p2;
                p2 = t;
            }

            OCgp_Pnt prev = p1.GetPoint();
            OCgp_Pnt next = p2.GetPoint();
            OCgp_Dir dir = prev.Direction(next);
            // Not zero here, because UpdateRefPoints only calls this for non-coincident
            // neighbours.
            double distNext = prev.Distance(next);
            double dist = 0.0;
            if (refPoint.RefPointData.IsRelative)
            {
                dist = refPoint.RefPointData.RelativeValue * distNext;
            }
            else
            {
                dist = refPoint.RefPointData.AbsoluteValue;
            }
            OCgp_Vec vec = dir.ToVec(dist);
            OCgp_Pnt newPoint = prev.Translated(vec);
            refPoint.SetPoint(newPoint, prev);
            // Both forms are written back, so either mode reproduces the same position on the next
            // solve.
            refPoint.RefPointData.AbsoluteValue = dist;
            refPoint.RefPointData.RelativeValue = dist / distNext;
        }
        #region Point Management (17)

        public FEXYZPoint GetPointById(string iD)
        {
            return PointList.GetFirstById(iD);
        }

        public int IndexOfPoint(FEXYZPoint point)
        {
            return points.IndexOf(point);
        }

        /// <summary>
        /// Enumerating in order means the previous definition point has already been solved in this
        /// pass when it serves as reference.
        /// </summary>
        private void SolveDefPoints()
        {
            foreach (FEXYZPoint p in GetDefPoints())
            {
                OCgp_Pnt prev = GetPreviousPointDef(p);
                FEXYZ.SolvePoint(p, prev);
            }
        }

        /// <summary>
        /// Returns the next definition point after p, skipping reference points, or null when p is
        /// the last one.
        /// </summary>
        public FEXYZPoint Next(FEXYZPoint p)
        {
            return Next(points.IndexOf(p));
        }

        public bool HasInitials()
        {
            return Points.Any(p => p.InitialPoint);
        }

        /// <summary>
        /// Example: for entries D0, R1, D2 (R a reference point), Next(0) returns D2.
        /// </summary>
        private FEXYZPoint Next(int index)
        {
            for (int i = index + 1; i < points.Count; i++)
            {
                if (points[i].IsReferencePoint == false)
                {
                    return points[i];
                }
            }
            return null;
        }

        public OCgp_Pnt GetPreviousPointDef(FEXYZPoint p)
        {
            FEXYZPoint prevDef = GetPreviousDefPoint(p);
            if (prevDef != null)
            {
                return prevDef.GetPoint();
            }
            return null;
        }

        public FEXYZPoint GetPreviousDefPoint(FEXYZPoint p)
        {
            return GetPreviousDefPoint(points.IndexOf(p));
        }

        /// <summary>
        /// Scans backward; index 0 always returns null.
        /// </summary>
        private FEXYZPoint GetPreviousDefPoint(int index)
        {
            for (int i = index - 1; i >= 0; i--)
            {
                if (points[i].IsReferencePoint == false)
                {
                    return points[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Solves first, then returns positions of every point, reference points included, in list
        /// order.
        /// </summary>
        public List<OCgp_Pnt> GetPoints()
        {
            SolvePoints();
            List<OCgp_Pnt> pts = new List<OCgp_Pnt>();
            foreach (FEXYZPoint p in Points)
            {
                pts.Add(p.GetPoint());
            }
            return pts;
        }

        public bool Contains(OCgp_Pnt point)
        {
            return FindIndex(point) != -1;
        }

        /// <summary>
        /// Returns the first match in the full list, so the index counts reference points too.
        /// </summary>
        public int FindIndex(OCgp_Pnt point)
        {
            if (point == null) return -1;
            if (points.Count == 0) return -1;

            int i = 0;
            foreach (FEXYZPoint pp in Points)
            {
                if (pp.GetPoint().EqualPoint(point)) return i;
                ++i;
            }
            return -1;
        }

        public FEXYZPoint FindPoint(OCgp_Pnt point)
        {
            if (point == null) return null;
            if (points.Count == 0) return null;

            foreach (FEXYZPoint pp in Points)
            {
                if (pp.GetPoint().EqualPoint(point)) return pp;
            }
            return null;
        }

        /// <summary>
        /// No bounds check, unlike GetPointByIndex, which returns null when out of range.
        /// </summary>
        public FEXYZPoint this[int index]
        {
            get { return points[index]; }
        }

        public FEXYZPoint PointAt(int index)
        {
            return points[index];
        }

        public void RemovePointAt(int index)
        {
            points.RemoveAt(index);
            SolvePoints();
        }

        /// <summary>
        /// The new point takes the given index and pushes the existing one back; it gets no
        /// position from a neighbour, unlike AddPointAfter.
        /// </summary>
        public FEXYZPoint AddPointBefore(int index)
        {
            FEXYZPoint pnt = FEXYZPoint.New();
            pnt.UncheckAll();
            pnt.InitialPoint = true;
            points.Insert(index, pnt);
            SolvePoints();
            return pnt;
        }

        public enum InsertType
        {
            Before,
            After
        }

        /// <summary>
        /// Every point gets Bend, then the first and last list entries are reset to None; nothing
        /// is solved here.
        /// </summary>
        internal void SetBendAll()
        {
            if (points.Count > 0)
            {
                foreach (FEXYZPoint p in Points)
                {
                    p.ConnectionType = ConnectionType.Bend;
                }
                Points.First().ConnectionType = ConnectionType.None;
                Points.Last().ConnectionType = ConnectionType.None;
            }
        }

        /// <summary>
        /// Converts a point into an absolute reference point measured from its previous definition
        /// point. The distance is read before conversion, so after solving the point lands on the
        /// segment toward the next definition point at that same distance.
        /// </summary>
        public void MakeRefPoint(int index)
        {
            if (index == 0) return;
            FEXYZPoint prev = GetPreviousDefPoint(index);
            if (prev == null) return;

            FEXYZPoint p = GetPointByIndex(index);
            double dist = prev.Distance(p);
            p.IsReferencePoint = true;
            p.RefPointData.FromEnd = false;
            p.RefPointData.IsRelative = false;
            p.RefPointData.AbsoluteValue = dist;
            SolvePoints();
        }

        /// <summary>
        /// Inserted right after index and started on the previous definition point's position, so
        /// it is coincident until edited.
        /// </summary>
        public FEXYZPoint AddPointAfter(int index)
        {
            FEXYZPoint pnt = FEXYZPoint.New();
            pnt.InitialPoint = true;

            points.Insert(index + 1, pnt);
            FEXYZPoint prev = GetPreviousDefPoint(pnt);
            if (prev != null)
            {
                pnt.SetPoint(prev.GetPoint(), prev.GetPoint());
            }
            SolvePoints();
            return pnt;
        }

        public FEXYZPoint GetPointByIndex(int index)
        {
            if (index < 0) return null;
            if (index >= points.Count) return null;
            return points[index];
        }

        /// <summary>
        /// Reference is the previous definition point; solve picks the solver path, otherwise the
        /// update path, and both return the changed point.
        /// </summary>
        public FEXYZPoint ChangePoint(int index, OCgp_Pnt point, bool solve)
        {
            OCgp_Pnt prev = null;
            FEXYZPoint prevDef = GetPreviousDefPoint(index);
            if (prevDef != null)
            {
                prev = prevDef.GetPoint();
            }
            FEXYZPoint p = points[index];
            p.SetPoint(point, prev);
            if (solve)
            {
                SolvePoints();
                return p;
            }
            UpdatePoints();
            return p;
        }

        public FEXYZPoint ChangePoint(FEXYZPoint pnt, OCgp_Pnt point, bool solve)
        {
            return ChangePoint(pnt.IndexOfMe(), point, solve);
        }

        /// <summary>
        /// False when the solved position collapses onto prev or differs from the expected
        /// position; always true without a previous point.
        /// </summary>
        private bool WellDefined(FEXYZPoint point, OCgp_Pnt expectedPont, OCgp_Pnt prev)
        {
            if (prev != null)
            {
                FEXYZSolver solver = new FEXYZSolver(point, prev);
                if (prev.EqualPoint(solver.SolvedPoint())) return false;
                if (!solver.SolvedPoint().EqualPoint(expectedPont)) return false;
            }
            return true;
        }

        /// <summary>
        /// Inserted right after index; it gets a position only if definition points lie on both
        /// sides of it.
        /// </summary>
        public FEXYZPoint AddRefPoint(int index)
        {
            FEXYZPoint pnt = FEXYZPoint.New();
            pnt.IsReferencePoint = true;
            pnt.UncheckAll();
            points.Insert(index + 1, pnt);
            SolvePoints();
            return pnt;
        }

        public void MakeRelative(int index)
        {
            // The first entry has no predecessor to be relative to, so index 0 is skipped.
            if (index > 0)
            {
                points[index].MakeRelativeAll();
                SolvePoints();
            }
        }

        public void AddPoint(FEXYZPoint newPoint)
        {
            points.Add(newPoint);
            SolvePoints();
        }

        /// <summary>
        /// On an empty list the new default point is not flagged initial; otherwise it copies the
        /// last entry's position, which may be a reference point, and is flagged initial.
        /// </summary>
        public FEXYZPoint AddPoint()
        {
            FEXYZPoint newPnt = null;
            if (points.Count == 0)
            {
                newPnt = FEXYZPoint.New();
                points.Add(newPnt);
                SolvePoints();
            }
            else
            {
                OCgp_Pnt pnt = points[points.Count - 1].GetPoint();
                if (pnt != null)
                {
                    newPnt = new FEXYZPoint(pnt, pnt);
                }
                else
                {
                    newPnt = FEXYZPoint.New();
                }
                newPnt.UncheckAll();
                points.Add(newPnt);
                newPnt.InitialPoint = true;
                SolvePoints();
            }
            return newPnt;
        }

        /// <summary>
        /// Skips points with no definition point after or before them, and leaves their existing
        /// connection types untouched.
        /// </summary>
        public void MakeBendAll()
        {
            foreach (FEXYZPoint p in Points)
            {
                if (IsLast(p)) continue;
                if (IsFirst(p)) continue;
                p.ConnectionType = ConnectionType.Bend;
            }
        }

        public bool IsLast(FEXYZPoint p)
        {
            return Next(p) == null;
        }

        public bool IsFirst(FEXYZPoint p)
        {
            return GetPreviousDefPoint(p) == null;
        }

        /// <summary>
        /// Applies to every entry, the ends and reference points included; nothing is solved.
        /// </summary>
        public void SetMitterAll()
        {
            foreach (FEXYZPoint p in Points)
            {
                p.ConnectionType = ConnectionType.Mitter;
            }
        }

        #endregion Point Management

        /// <summary>
        /// Sets a single cut type on all points without solving.
        /// </summary>
        public void SetCut(bool cut)
        {
            foreach (FEXYZPoint p in Points)
            {
                if (cut)
                {
                    p.CutType = CutType.CutThisWithOthers;
                }
                else
                {
                    p.CutType = CutType.None;
                }
            }
        }

        /// <summary>
        /// Places a new point half a segment beyond the first or last point, or at the midpoint
        /// between neighbours. Example: first (0,0,0), second (10,0,0), Before 0: p1=(10,0,0),
        /// p2=(0,0,0), 1.5 times 10 toward p2 gives (-5,0,0).
        /// </summary>
        private FEXYZPoint MakePoint(int index, FEXYZPointsList points, InsertType type)
        {
            // With fewer than two points there is no segment, so a default point is returned.
            if (points.Count < 2) return FEXYZPoint.New();

            double param = 0.5;
            OCgp_Pnt p1 = null;
            OCgp_Pnt p2 = null;
            if (index == 0 && type == InsertType.Before)
            {
                p1 = points[index + 1].GetPoint();
                p2 = points[index].GetPoint();
                param = 1.5;
            }
            else if (index == Count - 1 && type == InsertType.After)
            {
                p1 = points[index - 1].GetPoint();
                p2 = points[index].GetPoint();
                param = 1.5;
            }
            else if (type == InsertType.Before)
            {
                p1 = points[index - 1].GetPoint();
                p2 = points[index].GetPoint();
                param = 0.5;
            }
            else if (type == InsertType.After)
            {
                p1 = points[index].GetPoint();
                p2 = points[index + 1].GetPoint();
                param = 0.5;
            }

            FEXYZPoint newPoint = MakePoint(p1, p2, param);
            newPoint.UncheckAll();
            return newPoint;
        }

        public void ClearPoints()
        {
            // Empties the list without solving or renaming.
            points.Clear();
        }

        /// <summary>
        /// Coordinates are made absolute after reversing, since relative values would otherwise be
        /// read against the new predecessor.
        /// </summary>
        public void Reverse()
        {
            if (points.Count < 2) return;
            points.ReverseChildren();
            MakeAbsoluteAll();
            SolvePoints();
        }

        public void MakeAbsoluteAll()
        {
            foreach (FEXYZPoint p in Points)
            {
                p.MakeAbsoluteAll();
                // Polar input is turned off too, so every point keeps plain absolute coordinates.
                p.UsePolarCoordinates = false;
            }
            SolvePoints();
        }

        /// <summary>
        /// Shifts every point by the vector taking the chosen point to the origin; a point at
        /// (5,2,0) gives (-5,-2,0). Earlier points move first, so each prev read here is already
        /// shifted.
        /// </summary>
        public void ToOrigin(int index)
        {
            OCgp_Vec v = points[index].GetPoint().VecTo(OCgp.Origin());
            foreach (FEXYZPoint p in Points)
            {
                OCgp_Pnt prev = null;
                FEXYZPoint prevDef = GetPreviousDefPoint(p);
                if (prevDef != null)
                {
                    prev = prevDef.GetPoint();
                }
                p.Move(v, prev);
            }
            SolvePoints();
        }

        /// <summary>
        /// Puts the point on the immediately preceding entry, which may be a reference point; index
        /// 0 is only re-solved.
        /// </summary>
        public void ResetPoint(int index)
        {
            if (index > 0)
            {
                points[index].SetPoint(points[index - 1].GetPoint(), points[index - 1].GetPoint());
                points[index].UncheckAll();
            }
            SolvePoints();
        }

        /// <summary>
        /// The first point is set back to absolute because it has nothing before it; a single point
        /// is only re-solved.
        /// </summary>
        public void MakeRelativeAll()
        {
            if (points.Count > 1)
            {
                foreach (FEXYZPoint p in Points)
                {
                    p.MakeRelativeAll();
                }
                Points.First().MakeAbsoluteAll();
            }
            SolvePoints();
        }

        /// <summary>
        /// Places a point at p1 plus param times the p1-to-p2 distance along that direction;
        /// coincident inputs return p1, since no direction exists.
        /// </summary>
        private FEXYZPoint MakePoint(OCgp_Pnt p1, OCgp_Pnt p2, double param)
        {
            if (p1.EqualPoint(p2))
                return new FEXYZPoint(p1, (OCgp_Pnt)null);

            OCgp_Dir dir = p1.Direction(p2);
            double d = p1.Distance(p2);
            return new FEXYZPoint(p1.Translated(dir.ToVec(param * d)), (OCgp_Pnt)null);
        }

        public FEXYZPoint AddPoint(double x, double y, double z, ConnectionType type)
        {
            return AddPoint(new OCgp_Pnt(x, y, z), type);
        }

        public FEXYZPoint AddPoint(OCgp_Pnt newPoint, ConnectionType connectionType = ConnectionType.None)
        {
            // Created with no reference, so it is read as an absolute position before solving.
            FEXYZPoint p = new FEXYZPoint(newPoint, (OCgp_Pnt)null);
            p.ConnectionType = connectionType;
            points.Add(p);
            SolvePoints();
            return p;
        }

        /// <summary>
        /// Does nothing when the old point is not found; the reference is the immediately preceding
        /// entry, not the previous definition point.
        /// </summary>
        public void ReplacePoint(OCgp_Pnt oldPoint, OCgp_Pnt newPoint)
        {
            int index = FindIndex(oldPoint);
            if (index != -1)
            {
                OCgp_Pnt prev = null;
                if (index > 0)
                {
                    prev = points[index - 1].GetPoint();
                }
                points[index].SetPoint(newPoint, prev);
                SolvePoints();
            }
        }

        #region IArchivable Members

        public override void StoreToArchive(IFolder folder, ISerializeContext context)
        {
            base.StoreToArchive(folder, context);
        }

        public override void LoadFromArchive(IFolder folder, ISerializeContext context)
        {
            base.Clear();
            // Existing children are cleared first so loading does not add to them.
            base.LoadFromArchive(folder, context);
            // Re-binds points to the loaded list child; it is null when the archive holds none.
            points = FirstOfType<FEXYZPointsList>();
        }


        #endregion

        #endregion Methods
    }

    /// <summary>
    /// Holds a list of positions with one overall success flag.
    /// </summary>
    public class FEXYZPointsResult
    {
        public List<OCgp_Pnt> Points { get; private set; }
        public bool AllOk { get; private set; }
        public FEXYZPointsResult(List<OCgp_Pnt> points, bool ok)
        {
            Points = points;
            AllOk = ok;
        }
    }

    public static class FEXYZSlaves
    {
        /// <summary>
        /// Deferred iterator over slave points of all frames, in frame and list order.
        /// </summary>
        public static IEnumerable<FEXYZPoint> GetSlaves(IEnumerable<FEFrame> frames)
        {
            foreach (FEFrame fr in frames)
            {
                foreach (FEXYZPoint xyz in fr.XyzPoints.Points)
                {
                    if (xyz.IsSlave())
                    {
                        yield return xyz;
                    }
                }
            }
        }

        /// <summary>
        /// First point with a matching ID across the frames wins; null when none matches.
        /// </summary>
        public static FEXYZPoint FindMaster(IEnumerable<FEFrame> frames, string masterID)
        {
            foreach (FEFrame fr in frames)
            {
                foreach (FEXYZPoint xyz in fr.XyzPoints.Points)
                {
                    if (xyz.ID == masterID)
                    {
                        return xyz;
                    }
                }
            }
            return null;
        }

        public static void UpdateSlaves(IEnumerable<FEFrame> frames)
        {
            // Slaves are collected up front, so the loop runs over a fixed set while masters are
            // set.
            var slaves = GetSlaves(frames).ToList();
            foreach(FEXYZPoint xyzSlave in slaves)
            {
                FEXYZPoint master = FindMaster(frames, xyzSlave.MasterID);
                if (master != null)
                {
                    master.AncestorOfType<FEXYZPoints>().UpdatePointNames();
                }
                // Called even when no master was found, so the slave is given null in that case.
                xyzSlave.SetMaster(master);
            }
            // Every frame is renamed last so slave names show their master's current frame and
            // point names.
            foreach(FEFrame fr in frames)
            {
                fr.XyzPoints.UpdatePointNames();
            }
        }

        public static void SetMaster(FEXYZPoint xyzSlave, FEXYZPoint master)
        {
            // The slave must sit under an FEDocument, since doc is used without a null check.
            JD2Node doc = xyzSlave.AncestorOfType<FEDocument>();
            doc.BeginUpdate();
            {
                xyzSlave.SetMaster(master);
            }
            doc.EndUpdate();
        }

        /// <summary>
        /// Accepts only non-slave points from another frame that are not the slave and do not share
        /// its ID. The loop keeps overwriting, so the last qualifying candidate wins; null when
        /// none qualifies.
        /// </summary>
        public static FEXYZPoint FindMasterFromCandidates(IEnumerable<FEXYZPoint> candidatesPoints, FEXYZPoint xyzSlave)
        {
            FEFrame frSlave = xyzSlave.AncestorOfType<FEFrame>();
            FEXYZPoint master = null;
            foreach (FEXYZPoint p in candidatesPoints)
            {
                if ((p != xyzSlave) && (p.ID != xyzSlave.ID) && 
                    (p.IsSlave() == false) && (p.AncestorOfType<FEFrame>() != frSlave))
                {
                    master = p;
                }
            }
            return master;
        }
    }
}
