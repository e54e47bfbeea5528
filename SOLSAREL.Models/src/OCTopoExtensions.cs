/*
 * Small geometry helpers written as extension methods. They convert angles, build straight edges
 * from a point and an offset, and add two directions. They also pick the result nearest a
 * reference point from an intersection, projection or extrema algorithm. The picking helpers share
 * one pattern. They walk results with 1-based indices from 1 to the count and keep the first
 * result. A later result replaces it only when strictly closer, so ties go to the lowest index and
 * an empty result gives null.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.CoreLib;
using GALRERIO.Cad.Utils;
using System;

using CGmp = BELTETRA.OCDotNet.OCGeomAPI_ProjectPointOnCurve;
using CGInt = BELTETRA.OCDotNet.OCGeomAPI_IntCS;
using CGEx = BELTETRA.OCDotNet.OCExtrema_ExtPC;
using CGpp = BELTETRA.OCDotNet.OCgp_Pnt;
using Cgv = BELTETRA.OCDotNet.OCgp_Vec;
using Cgp2 = BELTETRA.OCDotNet.OCgp_Pnt2d;
using Cmk = BELTETRA.OCDotNet.OCBRepBuilderAPI_MakeWire;
using CcF = BELTETRA.OCDotNet.OCBRepClass_FaceClassifier;
using CEcc = BELTETRA.OCDotNet.OCExtrema_ECC;
using Crep = BELTETRA.OCDotNet.OCGProp_GProps;

namespace SOLSAREL.Models
{
    public static class OCTopoExtensions
    {
        public static double DegreesToRadians(this double deg)
        {
            // For example, 90 degrees becomes 90·π/180 ≈ 1.5708 radians.
            return deg * Math.PI / 180.0;
        }

        public static OCTopoDS_Edge EdgeTo(this OCgp_Pnt pnt, OCgp_Vec v)
        {
            // The edge runs from pnt to pnt translated by v, so its length is the length of v.
            return pnt.MakeEdgeTo(pnt.Translated(v));
        }

        public static OCTopoDS_Edge EdgeTo(this OCgp_Pnt pnt, OCgp_Dir d, double l)
        {
            var b = d.ToVec(l);
            return pnt.EdgeTo(b);
        }

        public static OCTopoDS_Edge EdgeTo(this OCgp_Pnt pnt, OCgp_Dir d, double l1, double l2)
        {
            // The edge starts l1 along d from pnt and extends a further l2; for example, l1=2 and
            // l2=5 give an edge from 2 to 7 units along d.
            return pnt.Translated(d.ToVec(l1)).EdgeTo(d.ToVec(l2));
        }

        public static OCgp_Dir AddDir(this OCgp_Dir d1, OCgp_Dir d2)
        {
            // The raw XYZ components are summed and then normalized by OCgp_Dir; for example,
            // (1,0,0)+(0,1,0) becomes about (0.7071,0.7071,0).
            return new OCgp_Dir(d1.XYZ().Added(d2.XYZ()));
        }

        public static OCgp_Pnt GetClosePoint(this OCGeomAPI_IntCS intersect, OCgp_Pnt near)
        {
            OCgp_Pnt pnt = null;
            double d = 0;
            var n = intersect.NbPoints();
            for (int i = 1; i <= n; i++)
            {
                var f = intersect.Point(i);
                var distance = near.Distance(f);
                if (pnt == null || distance < d)
                {
                    pnt = f;
                    d = distance;
                }
            }
            return pnt;
        }

        public static OCgp_Pnt GetClosePoint(this OCExtrema_ECC extrem, OCBRepAdaptor_CompCurve curve1, OCgp_Pnt nearPoint)
        {
            OCgp_Pnt pnt = null;
            double d = 0;
            var n = extrem.NbExt();
            for (int i = 1; i <= n; i++)
            {
                var p2 = new OCExtrema_POnCurv();
                var p1 = new OCExtrema_POnCurv();
                // Points fills its first argument with the extremum on the first curve of the
                // extrema. Only that one is used, and it is evaluated on curve1, so curve1 must be
                // the curve the extrema was built with as its first curve.
                extrem.Points(i, p2, p1);
                var p = curve1.Value(p2.Parameter());
                var distance = nearPoint.Distance(p);
                if (pnt == null || distance < d)
                {
                    pnt = p;
                    d = distance;
                }
            }
            return pnt;
        }


        public static OCgp_Pnt GetClosePoint(this OCExtrema_ExtPC pointOnCurve, OCgp_Pnt near)
        {
            // Delegates to GetClosePointOnCurve and evaluates the chosen result, passing null
            // through when there are no extrema.
            var closeProject = pointOnCurve.GetClosePointOnCurve(near);
            if (closeProject != null)
                return closeProject.Value();
            return null;
        }

        public static OCExtrema_POnCurv GetClosePointOnCurve(this OCExtrema_ExtPC pointOnCurve, OCgp_Pnt near)
        {
            double d = 0;
            OCExtrema_POnCurv retPointOnCurve = null;
            var n = pointOnCurve.NbExt();
            for (int i = 1; i <= n; i++)
            {
                // The whole result object is kept rather than just its point, so callers can also
                // read its curve parameter.
                var p = pointOnCurve.Point(i);
                var pnt = p.Value();
                var distance = near.Distance(pnt);
                if (retPointOnCurve == null || distance < d)
                {
                    retPointOnCurve = p;
                    d = distance;
                }
            }
            return retPointOnCurve;
        }

        public static OCgp_Pnt GetClosePoint(this OCGeomAPI_ProjectPointOnCurve pointOnCurve, OCgp_Pnt point)
        {
            OCgp_Pnt pnt = null;
            double d = 0;
            var n = pointOnCurve.NbPoints();
            for (int i = 1; i <= n; i++)
            {
                // Projection results are already 3D points, so distances are measured on them
                // directly.
                var f = pointOnCurve.Point(i);
                var distance = point.Distance(f);
                if (pnt == null || distance < d)
                {
                    pnt = f;
                    d = distance;
                }
            }
            return pnt;
        }

    }
}
