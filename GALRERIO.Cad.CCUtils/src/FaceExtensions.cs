using System;
using BELTETRA.OCDotNet;

namespace GALRERIO.Cad.CCUtils
{
    public static class FaceExtensions
    {
        /// <summary>
        /// Gets the UV bounds of the face.
        /// </summary>
        /// <param name="face">The face.</param>
        /// <param name="UMin">Output UMin.</param>
        /// <param name="UMax">Output UMax.</param>
        /// <param name="VMin">Output VMin.</param>
        /// <param name="VMax">Output VMax.</param>
        public static void UVBounds(this OCTopoDS_Face face, ref double UMin, ref double UMax, ref double VMin, ref double VMax)
        {
            // Outputs are reset before the query, so whatever the caller passed in is never
            // returned.
            UMin = 0;
            UMax = 0;
            VMin = 0;
            VMax = 0;
            OCBRepTools.UVBounds(face, ref UMin, ref UMax, ref VMin, ref VMax);
        }

        /// <summary>
        /// Gets the point at the mid UV point of the face.
        /// </summary>
        /// <param name="face">The face at which the point should be calculated.</param>
        public static OCgp_Pnt MidUVPoint(this OCTopoDS_Face face)
        {
            var surface = face.Surface();
            var uv = face.MidUVPoint2d();
            return surface.Value(uv.X(), uv.Y());
        }

        public static System.Collections.Generic.List<OCgp_Pnt2d> GetBoundsUVPoints(this OCTopoDS_Face face)
        {
            double UMin = 0;
            double UMax = 0;
            double VMin = 0;
            double VMax = 0;
            face.UVBounds(ref UMin, ref UMax, ref VMin, ref VMax);

            // The corners run counter-clockwise in UV: (Umin,Vmin), (Umin,Vmax), (Umax,Vmax),
            // (Umax,Vmin).
            return new System.Collections.Generic.List<OCgp_Pnt2d>
            {
                new OCgp_Pnt2d(UMin, VMin),
                new OCgp_Pnt2d(UMin, VMax),
                new OCgp_Pnt2d(UMax, VMax),
                new OCgp_Pnt2d(UMax, VMin),
            };
        }

        public static System.Collections.Generic.List<OCgp_Pnt> GetBoundsPoints(this OCTopoDS_Face face)
        {
            var surface = face.Surface();
            var uvPnts = face.GetBoundsUVPoints();
            System.Collections.Generic.List<OCgp_Pnt> pnts = new System.Collections.Generic.List<OCgp_Pnt>();
            foreach (var p in uvPnts)
            {
                pnts.Add(surface.Value(p.X(), p.Y()));
            }

            return pnts;
        }

        /// <summary>
        /// Gets the mid UV point of the face.
        /// </summary>
        /// <param name="face">The face at which axis should be calculated.</param>
        public static OCgp_Pnt2d MidUVPoint2d(this OCTopoDS_Face face)
        {
            double UMin = 0;
            double UMax = 0;
            double VMin = 0;
            double VMax = 0;
            face.UVBounds(ref UMin, ref UMax, ref VMin, ref VMax);
            // This is the centre of the UV bounding box, which may lie outside a trimmed face.
            return new OCgp_Pnt2d((UMin + UMax) * 0.5, (VMin + VMax) * 0.5);
        }

        /// <summary>
        /// Gets the BRepAdaptor_Surface of the face.
        /// </summary>
        /// <param name="face">The face.</param>
        /// <param name="restriction">if set to <c>true</c> restriction.</param>
        public static OCBRepAdaptor_Surface GetBRepAdaptorSurface(this OCTopoDS_Face face, bool restriction = true)
        {
            return new OCBRepAdaptor_Surface(face, restriction);
        }

        /// <summary>
        /// Gets the axis of the face at the specified UV point.
        /// </summary>
        /// <param name="face">The face at which axis should be calculated.</param>
        /// <param name="u">The U parameter.</param>
        /// <param name="v">The V parameter.</param>
        public static OCgp_Ax1 GetAxis(this OCTopoDS_Face face, double u, double v)
        {
            // Any orientation other than FORWARD, including INTERNAL and EXTERNAL, flips the
            // surface normal so it follows the face's side.
            bool isNormalsReversed = face.Orientation() != OCTopAbs_Orientation.TopAbs_FORWARD;

            var props = face.GetBRepLProp(u, v);
            OCgp_Dir normal = props.Normal();
            if (isNormalsReversed)
                normal.Reverse();

            return new OCgp_Ax1(props.Value(), normal);
        }

        /// <summary>
        /// Gets the axis of the face at the specified UV point.
        /// </summary>
        /// <param name="face">The face at which axis should be calculated.</param>
        /// <param name="u">The U parameter.</param>
        /// <param name="v">The V parameter.</param>
        public static OCgp_Ax3 GetAxis3(this OCTopoDS_Face face, double u, double v)
        {
            bool isNormalsReversed = face.Orientation() != OCTopAbs_Orientation.TopAbs_FORWARD;

            var props = face.GetBRepLProp(u, v);
            OCgp_Dir du = new OCgp_Dir();
            OCgp_Dir dv = new OCgp_Dir();
            props.TangentU(du);
            props.TangentV(dv);
            OCgp_Pnt point = props.Value();
            OCgp_Dir normal = props.Normal();
            if (isNormalsReversed)
                normal = normal.Reversed();

            // The X direction is the U tangent. The V tangent is computed but not passed on.
            return new OCgp_Ax3(point, normal, du);
        }

        public static OCgp_Ax3 GetAxis3Mid(this OCTopoDS_Face face)
        {
            var uv = face.MidUVPoint2d();
            return face.GetAxis3(uv.X(), uv.Y());
        }

        /// <summary>
        /// Gets the axis of the face at the specified UV point.
        /// </summary>
        /// <param name="face">The face at which axis should be calculated.</param>
        /// <param name="uv">The UV point.</param>
        public static OCgp_Ax1 GetAxis(this OCTopoDS_Face face, OCgp_Pnt2d uv)
        {
            return face.GetAxis(uv.X(), uv.Y());
        }

        /// <summary>
        /// Gets the axis at the UV mid point.
        /// </summary>
        /// <param name="face">The face at which axis should be calculated.</param>
        public static OCgp_Ax1 GetAxisAtUVMid(this OCTopoDS_Face face)
        {
            OCgp_Pnt2d uv = face.MidUVPoint2d();
            return face.GetAxis(uv);
        }

        /// <summary>
        /// Gets the BRepLProp_SLProps at the mid UV point of the face.
        /// </summary>
        /// <param name="face">The face in which props should be calculated</param>
        public static OCBRepLProp_SLProps GetBRepLPropAtMid(this OCTopoDS_Face face)
        {
            OCgp_Pnt2d uv = face.MidUVPoint2d();
            return face.GetBRepLProp(uv);
        }

        public static OCBRepLProp_SLProps GetBRepLProp(this OCTopoDS_Face face, double u, double v, bool restriction = true, int n = 1, double resolution = 0.01)
        {
            return new OCBRepLProp_SLProps(face.GetBRepAdaptorSurface(restriction), u, v, n, resolution);
        }

        public static OCBRepLProp_SLProps GetBRepLProp(this OCTopoDS_Face face, OCgp_Pnt2d uv, bool restriction = true, int n = 1, double resolution = 0.01)
        {
            return face.GetBRepLProp(uv.X(), uv.Y(), restriction, n, resolution);
        }

        public static OCgp_Dir GetNormal(this OCTopoDS_Face face, double u, double v)
        {
            return face.GetAxis(u, v).Direction();
        }
        /// <summary>
        /// Converts the specified face to surface.
        /// </summary>
        /// <param name="face">The OCC face.</param>
        public static OCGeom_Surface Surface(this OCTopoDS_Face face)
        {
            return OCBRep_Tool.Surface(face);
        }

        /// <summary>
        /// Converts the specified OCC face to surface.
        /// </summary>
        /// <param name="face">The OCC face.</param>
        /// <param name="L">The location.</param>
        public static OCGeom_Surface Surface(this OCTopoDS_Face face, OCTopLoc_Location L)
        {
            return OCBRep_Tool.Surface(face, L);
        }

        /// <summary>
        /// Makes an face from planar wire.
        /// </summary>
        /// <param name="wire">The planar OCC wire.</param>
        public static OCTopoDS_Face MakeFace(this OCTopoDS_Wire wire)
        {
            return new OCBRepBuilderAPI_MakeFace(wire).Face();
        }
    }
}
