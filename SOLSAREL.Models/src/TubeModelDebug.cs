/*
 * Adds a MakeDebugShapes extension to BendedTubeModel that dumps the tube into a DebugShapes tree
 * for inspection. Each part gets a sub-entry named Part0, Part1 and so on, holding its shape and
 * both end axes drawn 110 long. Bends also get their center axis and labels showing tilt and bend
 * angle.
 */
namespace SOLSAREL.Models
{
    using GALRERIO.Cad.CCUtils;
    using System;

    public static class TubeModelDebug
    {
        public static DebugShapes MakeDebugShapes(this BendedTubeModel model)
        {
            DebugShapes dd = new DebugShapes("BendedTubeModel");
            int i = 0;
            double len = 110;
            foreach (FETubePart item in model.BendedTube.Parts)
            {
                DebugShapes ss = dd.AddSubShape("Part" + i.ToString());
                ss.AddShape("Shape", item.Shape);
                ss.AddAxis3("Axis(0)", item.GetAxis(0).To3D(), len);
                ss.AddAxis3("Axis(1)", item.GetAxis(1).To3D(), len);

                if (item.IsBend)
                {
                    var part = item as FETubeBendPart;
                    BendParameters p = part.BendParameters;
                    ss.AddAxis3("AxisOnCenter", part.AxisOnCenter.To3D(), len);
                    // Angles are stored in radians and shown in degrees rounded to two places,
                    // e.g. a tilt of π/2 shows as 90; each label is added with a null shape.
                    ss.AddShape($"TiltAngle: {Math.Round(p.TiltAngle * 180 / Math.PI, 2)}", null);
                    ss.AddShape($"BendAngle: {Math.Round(part.GetAngle() * 180 / Math.PI, 2)}", null);
                }
                i++;
            }
            return dd;
        }
    }
}
