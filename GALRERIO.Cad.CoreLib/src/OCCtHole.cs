/*
 * Analyses hole geometry and gathers check results. SlotDetection compares every pair of edges in
 * a hole's wire and records pairs of parallel lines or concentric circles whose gap is below a
 * limit. These pairs go into an EqualDistDict grouped by gap, and the remaining edges are listed
 * separately. SmallHoleDetection flags a hole made of one circular edge whose radius is small
 * relative to the material thickness. ItemCheckError and ItemCheckResult hold messages with a
 * level and turn them into translated text, with errors written before warnings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using GALRERIO.Cad.CCUtils;
using BELTETRA.OCDotNet;
using GALRERIO.Cad.Translator;


namespace GALRERIO.Cad.CoreLib
{
    /// <summary>
    /// Groups edge pairs by their distance. The key comparer is built with 0.001 as its tolerance,
    /// so that comparer, not exact double equality, decides whether two nearly equal distances
    /// share a key.
    /// </summary>
    public class EqualDistDict : Dictionary<double, CurveDistList>
    {
        public EqualDistDict() : base(new DoubleComparer(0.001))
        {

        }

        /// <summary>
        /// Creates the list for a new distance on first use and then appends the pair, so several
        /// pairs with the same gap end up in one list.
        /// </summary>
        public void Add(OCTopoDS_Edge e1, OCTopoDS_Edge e2, double dist)
        {
            if (!this.ContainsKey(dist)) {
                base.Add(dist, new CurveDistList());
            }
            this[dist].Add(new CurveDist() { E1 = e1, E2 = e2, Dist = dist });
        }

        /// <summary>
        /// Checks every distance group in turn; GetSlotEdges uses it to find edges that took part
        /// in no slot pair.
        /// </summary>
        internal bool ContainsEdge(OCTopoDS_Edge edge)
        {
            foreach (var curveDist in this) {
                if (curveDist.Value.ContainsEdge(edge)) {
                    return true;
                }
            }
            return false;
        }
    }

    public static class SlotDetection
    {
        /// <summary>
        /// Returns an empty result when the hole has no wire or fewer than two edges.
        /// </summary>
        public static SlotData GetSlotEdges(ItemHole hole, ShellsDetection shells, double slotCreteria)
        {
            SlotData slotEdges = new SlotData();

            var wire = hole.GetOuterOrInnerWire();
            if (wire == null) {
                return slotEdges;
            }
            var edges = wire.Edges().ToList();
            if (edges.Count <= 1) {
                return slotEdges;
            }
            double dist = 0;

            #region Slot Erkennung Seite
            // Each unordered pair is tested once because j starts at i + 1, so n edges give
            // n(n-1)/2 tests. With slotCreteria 0.5, a pair 0.3 apart is kept and a pair 0.7 apart
            // is not.
            for (int i = 0; i < edges.Count; i++) {
                var e1 = edges[i];
                for (int j = i + 1; j < edges.Count; j++) {
                    var e2 = edges[j];
                    if (SlotDetection.AreSlotEdges(e1, e2, out dist)) {
                        if (dist < slotCreteria) {
                            slotEdges.SlotEdges.Add(e1, e2, dist);
                        }
                    }
                }
            }
            #endregion

            // Every edge outside all kept pairs goes to NonSlotEdges, so the two lists together
            // cover the whole wire.
            for (int i = 0; i < edges.Count; i++) {
                var e1 = edges[i];
                if (!slotEdges.SlotEdges.ContainsEdge(e1)) {
                    slotEdges.NonSlotEdges.Add(e1);
                }
            }

            return slotEdges;
        }

        public static bool IsSlot(ItemHole hole, ShellsDetection shells)
        {
            GetSlotEdges(hole, shells, 0.5);
            return false;
        }

        /// <summary>
        /// Two lines count as slot sides when they are parallel within 0.1, one end of e1 projects
        /// inside e2's range, and their gap is nonzero. Two circles count when their centres match;
        /// dist is then the absolute difference of the radii.
        /// </summary>
        public static bool AreSlotEdges(OCTopoDS_Edge e1, OCTopoDS_Edge e2, out double dist)
        {
            dist = 0;
            OCGeom_Curve c1 = e1.Curve();
            OCGeom_Curve c2 = e2.Curve();

            // Mixed line and circle pairs fall through to false.
            if (c1 is OCGeom_Line && c2 is OCGeom_Line) {
                var l1 = (c1 as OCGeom_Line);
                var l2 = (c2 as OCGeom_Line);
                if (SlotDetection.IsParallel(l1, l2, 0.1)) {
                    var p1 = e1.FirstVertex().ToPoint();
                    var p2 = e1.LastVertex().ToPoint();
                    // Either end of e1 lying inside e2's parameter span is enough, so partly
                    // overlapping sides are accepted.
                    if (IsInBetween(e2, l2, p1) || IsInBetween(e2, l2, p2)) {
                        // The gap is measured from e1's first vertex to the unbounded line of e2,
                        // even when only the last vertex passed the span test.
                        OCGeomAPI_ProjectPointOnCurve ppc = new OCGeomAPI_ProjectPointOnCurve(p1, l2);
                        dist = ppc.LowerDistance();
                        // Collinear lines give a zero gap and are rejected.
                        return !OCUtils.IsZero(dist);
                    }
                }
            } else if (c1 is OCGeom_Circle && c2 is OCGeom_Circle) {
                var l1 = (c1 as OCGeom_Circle);
                var l2 = (c2 as OCGeom_Circle);

                if (OCUtils.EqualPoint(l1.Position().Location(), l2.Position().Location())) {
                    // Concentric arcs of radius 5 and 3 give dist 2; equal radii give zero and are
                    // rejected.
                    dist = Math.Abs(l1.Radius() - l2.Radius());
                    return !OCUtils.IsZero(dist);
                }
            }
            return false;
        }

        private static bool IsInBetween(OCTopoDS_Edge edge, OCGeom_Line line, OCgp_Pnt point)
        {
            // The point is projected onto the unbounded line, and the parameter of its foot is
            // then checked against e2's own parameter range.
            OCGeomAPI_ProjectPointOnCurve ppc = new OCGeomAPI_ProjectPointOnCurve(point, line);
            double para = ppc.LowerDistanceParameter();
            return IsInRange(edge, para);
        }

        private static bool IsInRange(OCTopoDS_Edge e2, double param)
        {
            double p0;
            double p1;
            e2.Curve(out p0, out p1);
            // Min and max make the test independent of the order of the bounds; both ends are
            // inclusive.
            double min = Math.Min(p0, p1);
            double max = Math.Max(p0, p1);
            return param >= min && param <= max;
        }

        private static bool IsEndPoint(OCgp_Pnt pp, OCTopoDS_Edge e2)
        {
            //Is one edge endpoint the pp?
            if (OCUtils.EqualPoint(pp, e2.FirstVertex().ToPoint())) {
                return true;
            }
            if (OCUtils.EqualPoint(pp, e2.LastVertex().ToPoint())) {
                return true;
            }
            return false;
        }

        public static bool IsParallel(OCGeom_Line x, OCGeom_Line y, double angTolerance)
        {
            // Opposite directions also count as parallel, so the two sides of a slot are accepted
            // whichever way each edge runs.
            return x.Lin().Direction().IsParallel(y.Lin().Direction(), angTolerance);
        }
    }

    public static class SmallHoleDetection
    {
        public static bool IsSmallHole(ItemHole hole, double thickness, double ratioTolerance)
        {
            var wire = hole.GetOuterOrInnerWire();
            if (wire == null) {
                return false;
            }
            var edges = wire.Edges().ToList();
            // Only a wire made of a single edge can qualify; a circle built from two half arcs
            // returns false.
            if (edges.Count != 1) {
                return false;
            }
            var curveEdge = edges[0].Curve();
            if (!(curveEdge is OCGeom_Circle)) {
                return false;
            }
            var circle = curveEdge as OCGeom_Circle;
            // Radius 2 with thickness 5 gives 0.4, which passes a tolerance of 0.5. A thickness of
            // zero gives an infinite ratio for a positive radius and fails.
            return circle.Radius() / thickness <= ratioTolerance;
        }
    }

    public class ItemCheckError
    {
        public ErrorLevel ErrorLevel { get; set; }
        public string Message { get; set; }
        public string ShortMessage { get; set; }
        /// <summary>
        /// ShortMessage stays null here, so ToShortString falls back to Message.
        /// </summary>
        public ItemCheckError(string message, ErrorLevel errorLevel)
        {
            Message = message;
            ErrorLevel = errorLevel;
        }

        public ItemCheckError(string message, string shortMessage, ErrorLevel errorLevel)
        {
            Message = message;
            ShortMessage = shortMessage;
            ErrorLevel = errorLevel;
        }

        /// <summary>
        /// Message is stored untranslated and passed through TR.Translate on every call.
        /// </summary>
        public override string ToString()
        {
            return TR.Translate(Message);
        }

        public string ToShortString()
        {
            if (string.IsNullOrEmpty(ShortMessage)) {
                return TR.Translate(Message);
            }
            return TR.Translate(ShortMessage);
        }
    }



    public class ItemCheckResult
    {
        public List<ItemCheckError> ItemErrors = new List<ItemCheckError>();

        public bool HasWarning
        {
            get
            {
                return ItemErrors.Any(e => e.ErrorLevel == ErrorLevel.Warning);
            }
        }

        public bool HasError
        {
            get
            {
                return ItemErrors.Any(e => e.ErrorLevel == ErrorLevel.Error);
            }
        }

        public IEnumerable<ItemCheckError> Warnings
        {
            get
            {
                return ItemErrors.Where(e => e.ErrorLevel == ErrorLevel.Warning);
            }
        }

        public IEnumerable<ItemCheckError> Errors
        {
            get
            {
                return ItemErrors.Where(e => e.ErrorLevel == ErrorLevel.Error);
            }
        }

        /// <summary>
        /// Error outranks Warning, which outranks None, whatever order the entries were added in.
        /// </summary>
        public ErrorLevel GetErrorLevel()
        {
            if (HasError) {
                return ErrorLevel.Error;
            } else if (HasWarning) {
                return ErrorLevel.Warning;
            } else {
                return ErrorLevel.None;
            }
        }

        public override string ToString()
        {
            // Entries whose level is neither Error nor Warning never appear in the text.
            if (!this.HasError && !this.HasWarning) {
                return "No warnings or errors";
            }
            StringBuilder sb = new StringBuilder();
            foreach (var item in Errors) {
                // AppendLine after an added NewLine leaves a blank line after each entry; errors
                // are written before warnings.
                sb.AppendLine(item.ToString() + Environment.NewLine);
            }
            foreach (var item in Warnings) {
                sb.AppendLine(item.ToString() + Environment.NewLine);
            }

            return sb.ToString();
        }

        public string ToShortString()
        {
            if (!this.HasError && !this.HasWarning) {
                // Unlike ToString, an empty result here is an empty string rather than a message.
                return string.Empty;
            }
            StringBuilder sb = new StringBuilder();
            foreach (var item in Errors) {
                sb.AppendLine(item.ToShortString());
            }
            foreach (var item in Warnings) {
                sb.AppendLine(item.ToShortString());
            }

            return sb.ToString();
        }

        /// <summary>
        /// Tests the runtime type of each error object, so it can find subclasses of
        /// ItemCheckError; warnings are not searched.
        /// </summary>
        public bool ContainsError<ErrType>()
        {
            foreach (var error in Errors) {
                if (error is ErrType) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Null when there is no error; otherwise the first error in insertion order.
        /// </summary>
        public ItemCheckError FirstError
        {
            get
            {
                if (this.HasError) {
                    return Errors.First();
                }
                return null;
            }
        }

        public ItemCheckError FirstWarning
        {
            get
            {
                if (this.HasWarning) {
                    return Warnings.First();
                }
                return null;
            }
        }
    }
}
