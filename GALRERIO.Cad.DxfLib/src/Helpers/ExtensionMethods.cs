/*
 * Converts points, directions and axes between the geometry-kernel types and the CAD library's
 * point and vector types, in both directions. Conversions to 2D drop Z, and the conversions from
 * 2D set Z to zero. It also pulls edges out of entity lists and builds DXF 2D polylines from point
 * arrays, which is how the writer emits sampled curves.
 */
using BELTETRA.OCDotNet;
using WW.Math;
using WW.Math.Geometry;
using WW.Cad.Drawing;
using WW.Cad.Drawing.GDI;
using WW.Cad.Model.Entities;
using WW.Drawing;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace GALRERIO.Cad.DxfLib.Helpers
{
    public static class ExtensionMethods
    {
        public static OCgp_Pnt ToOccPnt(this Point2D point)
        {
            return new OCgp_Pnt(point.X, point.Y, 0);
        }

        public static OCgp_Pnt ToOccPnt(this Point3D point)
        {
            return new OCgp_Pnt(point.X, point.Y, point.Z);
        }

        public static OCgp_Dir ToOccDir(this Vector3D vector)
        {
            return new OCgp_Dir(vector.X, vector.Y, vector.Z);
        }

        public static Point2D ToCadLibPoint2D(this OCgp_Pnt point)
        {
            return new Point2D(point.X(), point.Y());
        }

        public static Point3D ToCadLibPoint3D(this OCgp_Pnt point)
        {
            return new Point3D(point.X(), point.Y(), point.Z());
        }

        public static Point3D ToCadLibPoint3D(this OCgp_Ax1 axis)
        {
            // An axis maps to its location point only; its direction is lost.
            return ToCadLibPoint3D(axis.Location());
        }

        public static Vector3D ToCadLibVector3D(this OCgp_Dir direction)
        {
            return new Vector3D(direction.X(), direction.Y(), direction.Z());
        }

        public static Vector3D ToCadLibVector3D(this OCgp_Ax1 axis)
        {
            // An axis maps to its direction only; its location is lost.
            return ToCadLibVector3D(axis.Direction());
        }

        public static Vector3D ToCadLibVector3D(this OCgp_Vec vector)
        {
            return new Vector3D(vector.X(), vector.Y(), vector.Z());
        }

        /// <summary>
        /// Returns edges of all dwgDxfLib edgeEntities in a given list of dwgDxfLibEntities
        /// </summary>
        /// <param name="entities">list of dwgDxfLibEntities</param>
        /// <returns>list of edges cut out of dwgDxfLibEntities</returns>
        public static List<OCTopoDS_Edge> GetEdges(this List<DwgDxfEntity> entities)
        {
            // Entities that are not edges are skipped, and the edges keep the list's order.
            return entities.OfType<DwgDxfEdge>().Select(edgeEntity => edgeEntity.Edge).ToList();
        }

        public static DxfPolyline2D ToDxfPolyline2D(this OCgp_Pnt[] points)
        {
            var resultingDxfPolyline = new DxfPolyline2D();
            foreach (var point in points)
            {
                // Each vertex drops Z, so points off the XY plane are projected onto it.
                resultingDxfPolyline.Vertices.Add(point.ToCadLibPoint2D());
            }

            return resultingDxfPolyline;
        }
    }
}
