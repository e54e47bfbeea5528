/*
 * Computes where a 2D wire shape is placed. GetTransformation measures the shape's bounding box
 * and builds a transformation from a translation to location and a uniform scale.
 * GetTransformedShape applies that transformation to the shape.
 */
using BELTETRA.OCDotNet;
using GALRERIO.Cad.CCUtils;
using GALRERIO.Cad.CoreLib;
using System.Linq;

namespace SOLSAREL.Models
{
    public static class WiresOnTubeCalculator
    {
        public static OCTopoDS_Shape GetTransformedShape(OCTopoDS_Shape wiresShape2D, double scale, OCgp_Pnt2d location)
        {
            ShapeBoundsInfo bounds = GetTransformation(wiresShape2D, scale, location);


            return wiresShape2D.Transformed(bounds.Transformation);
        }

        public static ShapeBoundsInfo GetTransformation(OCTopoDS_Shape wiresShape2D, double scale, OCgp_Pnt2d location)
        {

            var shape = wiresShape2D;
            OCgp_Trsf trsf = new OCgp_Trsf();
            var bounds = new OCBnd_Box();
            // Bounds come from the shape before transformation, including triangulation, and are
            // returned unchanged next to the transformation.
            OCBRepBndLib.Add(shape, bounds, true);
            var bnds = new BoundsXYZ();
            bnds.Join(bounds.CornerMax());
            bnds.Join(bounds.CornerMin());
            bnds.Min();
            bnds.Max();

            // The translation is added only when location is non-zero; otherwise trsf stays the
            // identity.
            if (!location.X().IsZero() || !location.Y().IsZero())
            {
                var moveToCurve = new OCgp_Trsf();
                OCgp_Vec vec = new OCgp_Vec(location.X(), location.Y(), 0);
                moveToCurve.SetTranslation(vec);
                trsf = trsf.Multiplied(moveToCurve);
            }

            if (!scale.EqualValue(1.0))
            {
                // Mapping location back through the inverse translation gives the origin, so the
                // scale is about the origin. With OCC's Multiplied, the scale acts before the
                // move: scale 2 with location (10,5) sends (1,1) to (12,7).
                var center = location.To3D().Transformed(trsf.Inverted());
                OCgp_Trsf scaleTransformation = new OCgp_Trsf();
                scaleTransformation.SetScale(center, scale);

                trsf = trsf.Multiplied(scaleTransformation);

            }

            return new ShapeBoundsInfo(trsf, bnds);
        }

    }
}
