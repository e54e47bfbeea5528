/*
 * Mitres straight tube parts that meet at one common point. Calculate needs at least two tubes
 * whose center lines meet, with every tube's line passing through that point, or it returns Succes
 * false with an empty Result. For each tube a temporary profile prism is built at the end nearest
 * the point, and every pair of tubes then has these prisms cut back along the plane through their
 * bisector. Each tube mitred at least once finally has its uncut prism region removed from its
 * shape and the cut prism fused in.
 */
using GALRERIO.Cad.CCUtils;

using BELTETRA.OCDotNet;

using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using GALRERIO.Cad.CoreLib;
using System.Drawing;

namespace SOLSAREL.Models
{
    /// <summary>
    /// Het resultaat van het bereken van een buis
    /// </summary>
    public class MitterTubeResult
    {
        /// <summary>
        /// Tube shape with its end region replaced by the mitred prism; set only for tubes mitred
        /// at least once.
        /// </summary>
        public OCTopoDS_Shape ResultShape;
        public FETubeStraightPart Tube;
        public OCgp_Pnt CommonPoint;
    }

    public class MitterAlgoResult
    {
        public bool Succes;
        public List<MitterTubeResult> Result = new List<MitterTubeResult>();
    }

    /// <summary>
    /// Het algoritmen voor het mitteren van gegeven buizen
    /// </summary>
    public class MitterAlgo
    {
        #region Public functions

        public MitterAlgoResult Calculate(IEnumerable<FETubeStraightPart> tubes)
        {
            var resultaat = new MitterAlgoResult() { Succes = false };

            // Fewer than two tubes cannot form a joint, so an unsuccessful, empty result is
            // returned.
            if (tubes.Count() < 2)
                return resultaat;

            var mittersDatas = MakeMitterData(tubes.ToArray());
            if (mittersDatas == null) return resultaat;

            resultaat.Result = MakeMitterResult(mittersDatas);

            // Success means at least one tube received a mitre; pairs skipped in DoMitter leave
            // their counts at zero.
            resultaat.Succes = mittersDatas.Count(md => md.MitterCount > 0) > 0;
            return resultaat;
        }

        #endregion

        #region private

        /// <summary>
        /// Encapsuleer het algoritme
        /// </summary>
        private List<MitterTubeResult> MakeMitterResult(List<MitterData> mittersDatas)
        {
            List<MitterTubeResult> results = new List<MitterTubeResult>();
            for (int i = 0; i < mittersDatas.Count; i++)
            {
                var m1 = mittersDatas[i];

                // Each unordered pair is mitred once, so three tubes give the pairs (0,1), (0,2)
                // and (1,2), and one prism can be cut several times.
                for (int j = i + 1; j < mittersDatas.Count; ++j)
                {
                    var m2 = mittersDatas[j];
                    DoMitter(m1, m2);
                }
            }

            foreach (var minterData in mittersDatas)
            {
                if (minterData.MitterCount > 0)
                {
                    // CutShape is still the uncut prism, so removing it from the tube and fusing
                    // the cut TempShape back replaces only the end region.
                    var cut = OCUtils.CutShape(minterData.Result.Tube.Shape, minterData.CutShape);
                    minterData.Result.ResultShape = OCUtils.FuseShape(minterData.TempShape, cut);
                    results.Add(minterData.Result);
                    // Overwrites the point from MakeMitterData with the point used by this tube's
                    // last mitre.
                    minterData.Result.CommonPoint = minterData.CommonPoint;
                }
            }

            return results;
        }

        /// <summary>
        /// Mit de twee origins
        /// </summary>
        private void DoMitter(MitterData i1, MitterData i2)
        {
            var l1 = new OCGeom_Line(new OCgp_Lin(i1.Axis.Location(), i1.Axis.Direction()));
            var l2 = new OCGeom_Line(new OCgp_Lin(i2.Axis.Location(), i2.Axis.Direction()));

            // Near-parallel axes, within 0.01, give no mitre plane and are skipped without
            // counting.
            if (l1.Lin().Direction().IsParallel(l2.Lin().Direction(), 0.01))
                return;

            bool b = OCUtils.IntersectLineLine(l1, l2,
                                               out double p1,
                                               out double p2);

            OCgp_Pnt intersectionPoint = null;

            if (b)
            {
                OCgp_Pnt point1 = l1.Value(p1);
                OCgp_Pnt p = l2.Value(p2);
                Debug.Assert(point1.EqualPoint(p));
                intersectionPoint = point1;
            }
            else
            {
                // When the axis lines do not meet, the midpoint of the two axis origins, the tube
                // ends nearest the common point, is used instead.
                intersectionPoint = OCUtils.MidPoint(i1.Axis.Location(), i2.Axis.Location());
            }

            if (intersectionPoint == null) return;

            OCgp_Dir dz;
            // The reversed directions point from each tube's near end away from its far end.
            var dirRev1 = i1.Axis.Direction().Reversed();
            var dirRev2 = i2.Axis.Direction().Reversed();

            if (dirRev1.EqualDir(dirRev2)) return;

            if (dirRev1.IsParallel(dirRev2))
            {
                // Opposite directions have no cross product, so the tube's Y direction serves as
                // the box Y axis and each box cuts straight across its tube.
                dz = i1.Axis.YDirection();
            }
            else
            {
                // The sum is the bisector and dz is normal to the plane of both tubes; dirSome
                // crossed with dz lies in that plane across the bisector, so the two boxes sit on
                // opposite sides of the plane holding the bisector and dz.
                OCgp_Dir dirSome = new OCgp_Dir(dirRev1.XYZ().Added(dirRev2.XYZ()));
                dz = dirRev1.Crossed(dirRev2);
                dirRev1 = dirSome.Crossed(dz);
                dirRev2 = dirSome.Crossed(dz).Reversed();
            }

            // With offset 0 each box face lies exactly on the mitre plane through the point.
            double boxSize = 10000;
            double offset = 0;

            OCTopoDS_Shape box1 = GetCuttingBox(boxSize, intersectionPoint,
                                                        dirRev1, dz, offset);
            OCTopoDS_Shape box2 = GetCuttingBox(boxSize, intersectionPoint,
                                                         dirRev2, dz, offset);

            // A failed cut returns null and keeps the previous temporary shape.
            var cuttingResut1 = OCUtils.CutShape(i1.TempShape, box1);
            if (cuttingResut1 != null)
                i1.TempShape = cuttingResut1;

            var cuttingResut2 = OCUtils.CutShape(i2.TempShape, box2);
            if (cuttingResut2 != null)
                i2.TempShape = cuttingResut2;

            i1.SetPoint(intersectionPoint);
            i2.SetPoint(intersectionPoint);
            i1.MitterCount++;
            i2.MitterCount++;
        }

        private static OCTopoDS_Shape GetCuttingBox(double boxSize,
                                                    OCgp_Pnt point,
                                                    OCgp_Dir dz, OCgp_Dir dy,
                                                    double offset)
        {
            // The box spans plus or minus half the size in X and Y and from -offset to size -
            // offset in Z; the transform moves the origin to the point and maps Z onto the third
            // argument and Y onto the fourth, so callers pass the cut direction first.
            OCBRepPrimAPI_MakeBox makeCuttingBox =
                new OCBRepPrimAPI_MakeBox(
                    new OCgp_Pnt(-boxSize / 2, -boxSize / 2, -offset),
                    new OCgp_Pnt(boxSize / 2, boxSize / 2, boxSize - offset));

            return OCUtils.TransformShape(makeCuttingBox.Shape(),
                OCgp.Origin(), point,
                OCgp.DZ(), dz,
                OCgp.DY(), dy);
        }

        /// <summary>
        /// Maak een nieuwe datastructuur voor gegeven buizen.
        /// Als de aansluitpunt van de twee buizen <paramref name="tubes"/> niet op het buis ligt
        /// wordt null terug gegeven
        /// </summary>
        private List<MitterData> MakeMitterData(FETubeStraightPart[] tubes)
        {
            List<MitterData> dataList = new List<MitterData>();

            // Only the first two tubes fix the common point; the rest are checked against it.
            OCgp_Pnt intersection = GetInterSection(tubes[0], tubes[1]);
            if (intersection == null) return null;

            foreach (var tube in tubes)
            {
                var d = MakeMitterData(tube, intersection);
                if (d == null) return null;

                dataList.Add(d);
            }

            return dataList;
        }

        /// <summary>
        /// kijk of de gegeven <paramref name="p"/> op deze buis ligt
        /// maak gelijk een leemte deze buis over die dieper is dan de andere
        /// </summary>
        private MitterData MakeMitterData(FETubeStraightPart t, OCgp_Pnt p)
        {
            // Tested against the infinite center line, so a point beyond either end still counts
            // as on the tube.
            if (IsOnTube(t, p) == false) return null;

            var d1 = t.P1.Distance(p);
            var d2 = t.P2.Distance(p);

            OCgp_Ax2 originPont = null;
            var yDir = t.UpDir;
            yDir = yDir.Crossed(t.GetDir());

            // The axis starts at the end nearer the point and faces the other end: with P1 at
            // distance 2 and P2 at 100 from the point, it starts at P1.
            if (d1 < d2)
            {
                originPont = new OCgp_Ax2(t.P1,
                                          OCUtils.GetDir(t.P1, t.P2),
                                          yDir);
            }
            else
            {
                originPont = new OCgp_Ax2(t.P2,
                                          OCUtils.GetDir(t.P2, t.P1),
                                          yDir);
            }

            var lenght = t.P1.Distance(t.P2);

            // A tube 400 long gives a prism length of 400 and an offset of 200.
            double offset = lenght / 2;
            double len = lenght;

            var tempShape = MakeTempShape(originPont, t.Profile, offset, len);

            DebugShapes ds = new DebugShapes("test");
            ds.AddShape("tube", t.Shape, Color.Gray, 0.6);
            ds.AddShape("temp", tempShape, Color.Red);

            var mitterResult = new MitterTubeResult() { Tube = t, CommonPoint = p };

            // CutShape and TempShape start as the same prism; DoMitter only replaces TempShape, so
            // CutShape stays the uncut region removed later.
            return new MitterData()
            {
                Axis = originPont,
                TempShape = tempShape,
                Result = mitterResult,
                CutShape = tempShape
            };
        }

        private OCTopoDS_Shape MakeTempShape(OCgp_Ax2 ax,
                                             Profile2D profile,
                                             double offset, double length)
        {
            // The profile face is placed at the axis origin, oriented by the axis and Y
            // directions, and extruded along the reversed axis.
            var face = profile.GetFaceAt(ax.Location(), ax.Direction(), ax.YDirection());
            return OCUtils.MakePrism(face,
                                     ax.Direction().Reversed(),
                                    -offset, length);
        }

        /// <summary>
        /// kijk of het gegeven punt op de gegeven lijn ligt
        /// </summary>
        private bool IsOnTube(FETubeStraightPart t, OCgp_Pnt p)
        {
            var line = new OCgp_Lin(t.P1, OCUtils.GetDir(t.P1, t.P2));
            var d = line.Distance(p);
            return OCUtils.IsZero(d);
        }

        /// <summary>
        /// Geeft de aansluitpunt van de wgegeven tubes zo die bestaat
        /// Als deze niet bestaat wordt null teruggegeven
        /// </summary>
        private OCgp_Pnt GetInterSection(FETubeStraightPart t1,
                                         FETubeStraightPart t2)
        {
            OCgp_Pnt p1 = new OCgp_Pnt();
            OCgp_Pnt p2 = new OCgp_Pnt();

            // The nearest points of the two center lines coincide only when the lines actually
            // meet.
            OCUtils.ExtremaCurveCurve(t1.GetLine(), t2.GetLine(), out p1, out p2);
            if (p1.EqualPoint(p2))
            {
                return p1;
            }
            return null;
        }
        #endregion

        /// <summary>
        /// De data die we tijdens het algoritme nodig hebben
        /// </summary>
        private class MitterData
        {
            /// <summary>
            /// Number of pairs that mitred this tube; zero keeps the tube out of the result.
            /// </summary>
            public int MitterCount;
            public OCTopoDS_Shape CutShape;
            public OCTopoDS_Shape TempShape;
            public MitterTubeResult Result;
            public OCgp_Ax2 Axis;
            public OCgp_Pnt CommonPoint { get; private set; }

            internal void SetPoint(OCgp_Pnt commonPoint) => CommonPoint = commonPoint;
        }
    }
}
